/*
 * Wraps the record iterator COM object that G2Database.OpenRecordset returns, and exposes reading,
 * writing, navigation and column names over it. InitObj casts the object to the editable or the
 * read-only iterator interface according to the editable flag. Every later member branches on that
 * flag to reach the interface that was set. Writes on a read-only recordset return false without
 * calling COM. Column names are read lazily and cached, and Dispose or the finalizer releases
 * whichever iterator is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LglCmnIfLib;
using JalsaLia.Util.Logging;
using System.Runtime.InteropServices;

namespace Legal.G2Bridge.G2Storage.Provider.G2
{
    public class G2Recordset : IG2Recordset, IDisposable
    {
        /// <summary>
        /// InitObj sets only the field that matches _isEditable; the other stays null.
        /// </summary>
        private ILegalEditableNVBagIterator _editableIterator = null;
        private ILegalConstNVBagIterator _constIterator = null;
        private bool _isEditable = false;
        private List<string> _fields = null;
        private bool disposed = false;
        protected static ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(G2Recordset));

        public bool InitObj(object iterator, bool editable)
        {
            try
            {
                _isEditable = editable;
                if (_isEditable)
                {
                    // A cast to the wrong interface throws InvalidCastException, which is logged
                    // and returned as false, and OpenRecordset then releases the object.
                    _editableIterator = (ILegalEditableNVBagIterator)iterator;
                }
                else
                {
                    _constIterator = (ILegalConstNVBagIterator)iterator;
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return false;
            }
        }

        ~G2Recordset()
        {
            Dispose(false);
        }

        public bool IsEditable { get { return _isEditable; } }

        public bool GetValue(string name, out string value)
        {
            // value starts empty and is passed by ref to the COM getter. The bool result, not the
            // string, shows whether the read succeeded.
            value = string.Empty;
            if (_isEditable)
            {
                if (_editableIterator.getValueStr(name, ref value) != SystemClass.S_OK)
                {
                    return false;
                }
            }
            else
            {
                if (_constIterator.getValueStr(name, ref value) != SystemClass.S_OK)
                {
                    return false;
                }
            }
            return true;
        }

        public string GetValue(string name)
        {
            string value;
            // Through this overload, a failed read and a field whose value is empty both come back
            // as an empty string.
            if (GetValue(name, out value))
            {
                return value;
            }
            else
            {
                return string.Empty;
            }
        }

        public bool SetValue(string name, string value)
        {
            // A read-only recordset refuses writes without calling COM; CreateNewElement and
            // RemoveCurrentElement use the same guard.
            if (_isEditable)
            {
                if (_editableIterator.setValueStr(name, value) != SystemClass.S_OK)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public bool IsEnd
        {
            get
            {
                if (_isEditable)
                {
                    return _editableIterator.isEnd();
                }
                else
                {
                    return _constIterator.isEnd();
                }
            }
        }

        public bool NextElement()
        {
            // Only an S_OK result from the COM iterator counts as success.
            if(_isEditable)
            {
                if (_editableIterator.nextElement() != SystemClass.S_OK)
                {
                    return false;
                }
                return true;
            }
            else
            {
                if (_constIterator.nextElement() != SystemClass.S_OK)
                {
                    return false;
                }
                return true;
            }
        }

        public bool CreateNewElement()
        {
            if (_isEditable)
            {
                if (_editableIterator.createNewElement() != SystemClass.S_OK)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public bool RemoveCurrentElement()
        {
            if (_isEditable)
            {
                if (_editableIterator.removeCurrentElement() != SystemClass.S_OK)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public long ColumnCount
        {
            get
            {
                // The count comes from the cached name list, so only the first access makes a pass
                // over the named-value iterator.
                InitFields();
                return _fields.Count();
            }
        }

        public string GetColumnName(long index)
        {
            InitFields();
            // index is narrowed to int, and a value outside 0 to ColumnCount - 1 makes the List
            // indexer throw ArgumentOutOfRangeException.
            return _fields[(int)index];
        }

        private void InitFields()
        {
            // The list is created before enumeration starts. If the walk throws partway, the names
            // gathered so far stay cached, and later calls do not retry.
            if(_fields == null)
            {
                _fields = new List<string>();
                ILegalNamedValueIterator nvIterator = null;
                try
                {
                    if (_isEditable)
                    {
                        nvIterator = _editableIterator.getNamedValueIterator();
                    }
                    else
                    {
                        nvIterator = _constIterator.getNamedValueIterator();
                    }
                    // Names are added in the order the named-value iterator yields them, and that
                    // order sets the indexes used by GetColumnName.
                    while(!nvIterator.isEnd())
                    {
                        _fields.Add(nvIterator.getName());
                        nvIterator.nextElement();
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
                finally
                {
                    // The temporary iterator is released on every path, including after an
                    // exception.
                    if (nvIterator != null)
                    {
                        Marshal.ReleaseComObject(nvIterator);
                        nvIterator = null;
                    }
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Both fields are checked because either one may hold the iterator. Release also
                // happens on the finalizer path, and the disposed flag turns repeat calls into
                // no-ops.
                if (_editableIterator != null)
                {
                    Marshal.ReleaseComObject(_editableIterator);
                    _editableIterator = null;
                }

                if (_constIterator != null)
                {
                    Marshal.ReleaseComObject(_constIterator);
                    _constIterator = null;
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
