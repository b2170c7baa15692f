/*
 * Opens a database through a COM accessor found by ProgID and forwards SQL queries, commands and
 * transaction calls to it by late-bound reflection. InitObjDAO must run first, because it stores
 * the COM type and instance that every other method invokes on. Each operation turns the COM
 * HRESULT into a bool, and any exception is logged and becomes false or null. OpenRecordset wraps
 * the iterator returned by createRecord in a G2Recordset. The COM instance is released by Dispose
 * or by the finalizer.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2ENV;
using JalsaLia.Util;

namespace Legal.G2Bridge.G2Storage.Provider.G2
{
    public class G2Database : IG2Database, IDisposable
    {
        private const string G2ServiceName = "DaoJet36";
        /// <summary>
        /// InitObjDAO sets _database and _type together, and every other method invokes members of
        /// _type on _database. Calling those methods first throws a NullReferenceException, which
        /// is caught and logged, so they return false or null.
        /// </summary>
        private object _database = null;
        private Type _type = null;
        private bool _isDAO = false;
        private bool disposed = false;
        protected static ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(G2Database));

        ~G2Database()
        {
            Dispose(false);
        }

        public bool InitObjDAO(string databasePath)
        {
            try
            {
                // The flag is set before any step that can fail, so IsDAO reports true after any
                // call to this method, whether or not the call succeeded.
                _isDAO = true;
                string IniFile = SymbolMap.Instance.GetEvalString("$(SystemSettingDir)ServiceContexts.ini");
                IKVBag kvBagTo = new KVBag();
                ProfileUtil.LoadProfile(IniFile, G2ServiceName, kvBagTo);
                string progID = kvBagTo["progid"];
                const string dbAccessorPart = ".NextDBAccessor";
                // Only the text before the first dot is kept, so "Foo.Service.1" becomes
                // "Foo.NextDBAccessor". A value with no dot, or one that starts with a dot (i is
                // 0), gets the suffix appended to the whole string, so "Foo" becomes
                // "Foo.NextDBAccessor".
                int i = progID.IndexOf('.');
                if(i > 0)
                {
                    progID = progID.Substring(0, i) + dbAccessorPart;
                }
                else
                {
                    progID = progID + dbAccessorPart;
                }

                _type = Type.GetTypeFromProgID(progID);
                _database = Activator.CreateInstance(_type);

                // Any HRESULT other than S_OK releases the new instance and clears _database, so
                // Dispose has nothing left to release.
                int hr = (Int32)_type.InvokeMember("initObj", BindingFlags.InvokeMethod, null, _database, new object[] { "", "", databasePath, false });
                if (hr != SystemClass.S_OK)
                {
                    Marshal.ReleaseComObject(_database);
                    _database = null;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                if (_database != null)
                {
                    Marshal.ReleaseComObject(_database);
                    _database = null;
                }
                return false;
            }
        }

        public bool IsDAO { get { return _isDAO; } }


        public IG2Recordset OpenRecordset(string sqlString, bool editable)
        {
            const int OPENMODE_READ_ONLY = -1;
            try
            {
                // The editable flag goes both to createRecord and to G2Recordset, which uses it to
                // choose the iterator interface it casts to.
                object iterator = _type.InvokeMember("createRecord", BindingFlags.InvokeMethod, null, _database, new object[] { sqlString, editable, OPENMODE_READ_ONLY });
                if (iterator != null)
                {
                    G2Recordset recordset = new G2Recordset();
                    if (recordset.InitObj(iterator, editable))
                    {
                        return recordset;
                    }
                    // No wrapper took ownership of the iterator, so it is released here.
                    Marshal.ReleaseComObject(iterator);
                    iterator = null;
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
            return null;
        }

        public bool Execute(string sqlString)
        {
            try
            {
                int hr = (Int32)_type.InvokeMember("doCmd", BindingFlags.InvokeMethod, null, _database, new object[] { sqlString });
                // Only an exact S_OK counts as success; every other code becomes false.
                return (hr != SystemClass.S_OK) ? false : true;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return false;
            }
        }

        public bool StartTransaction()
        {
            try
            {
                int hr = (Int32)_type.InvokeMember("startTransaction", BindingFlags.InvokeMethod, null, _database, new object[0]);
                return (hr != SystemClass.S_OK) ? false : true;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return false;
            }
        }
        public bool CommitTransaction()
        {
            try
            {
                int hr = (Int32)_type.InvokeMember("commitTransaction", BindingFlags.InvokeMethod, null, _database, new object[0]);
                return (hr != SystemClass.S_OK) ? false : true;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return false;
            }
        }
        public bool RollbackTransaction()
        {
            try
            {
                int hr = (Int32)_type.InvokeMember("rollbackTransaction", BindingFlags.InvokeMethod, null, _database, new object[0]);
                return (hr != SystemClass.S_OK) ? false : true;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return false;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (_database != null)
                {
                    Marshal.ReleaseComObject(_database);
                    _database = null;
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
