/*
 * Loads an XML file of Syoukai entries and wraps each in a SyoukaiBangouVM that edits the same
 * element. Save writes the whole tree back to the file. CollectionView shows entries newest
 * StartDate first and hides used ones while IsVisibleNoUse is true; entries call back into it
 * after their Used value changes.
 */
using System;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.ComponentModel;
using System.Collections.Specialized;

namespace Legal.TJBView.SyoukaiBangou
{
   public class SyoukaiBangouCollectionVM : BaseDataVM
    {
        private XElement _root;
        private string _path = string.Empty;
        private System.Windows.Data.CollectionViewSource collectionView;
        internal bool _isVisibleNoUse = true;

        private ObservableCollection<SyoukaiBangouVM> _collection = null;

        /// <summary>
        /// A missing or malformed file is ignored and leaves _root null, after which Collection
        /// returns null and Save does nothing.
        /// </summary>
        public SyoukaiBangouCollectionVM(string path)
        {
            try
            {
                _path = path;
                _root = XElement.Load(path);
            }
            catch
            {
            }
        }

        public void Save()
        {
            try
            {
                // Overwrites the source file with the in-memory tree, including Used values set
                // through the entries; failures are logged and shown in a message box.
                if(_root != null) _root.Save(_path);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        public ObservableCollection<SyoukaiBangouVM> Collection
        {
            get
            {
                // Built once from the root's Syoukai children; the handler is attached before the
                // adds, so each initial entry also gets Parent set and is registered as a child.
                if (_collection == null && _root != null)
                {
                    _collection = new ObservableCollection<SyoukaiBangouVM>();
                    _collection.CollectionChanged += new NotifyCollectionChangedEventHandler(EventCollectionChanged);
                    foreach (var element in _root.Elements("Syoukai"))
                    {
                        _collection.Add(new SyoukaiBangouVM(element));
                    }
                }
                return _collection;
            }
        }

        /// <summary>
        /// Collection‚ÌEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added entries get this as Parent, which their Used setter needs to refresh the view,
            // and removed ones lose it.
            if (e.NewItems != null)
            {
                foreach (SyoukaiBangouVM data in e.NewItems)
                {
                    data.Parent = this;
                    AddChild(data);
                }
            }
            if (e.OldItems != null)
            {
                foreach (SyoukaiBangouVM data in e.OldItems)
                {
                    data.Parent = null;
                    RemoveChild(data);
                }
            }
        }

        public ICollectionView CollectionView
        {
            get
            {
                if (this.collectionView == null)
                {
                    collectionView = new System.Windows.Data.CollectionViewSource();
                    collectionView.Source = this.Collection;
                    collectionView.SortDescriptions.Add(new SortDescription("StartDate", ListSortDirection.Descending));

                    var view = collectionView.View;
                    // A new view has no filter, so combining with it leaves ViewFilter as the only
                    // test.
                    view.Filter = view.Filter + ViewFilter;
                }
                return collectionView.View;
            }
        }

        private bool ViewFilter(object value)
        {
            try
            {
                SyoukaiBangouVM data = value as SyoukaiBangouVM;
                if (data == null) return false;

                // Items that are not SyoukaiBangouVM are hidden; used entries are hidden only
                // while IsVisibleNoUse is true, and an exception shows the item.
                if (this.IsVisibleNoUse && data.Used) return false;
            }
            catch { }
            return true;
        }

        public bool IsVisibleNoUse
        {
            get
            {
                return _isVisibleNoUse;
            }
            set
            {
                // Refreshes only on an actual change; reading CollectionView here also creates the
                // view if it did not exist yet.
                if (value != _isVisibleNoUse)
                {
                    _isVisibleNoUse = value;
                    if (CollectionView != null) CollectionView.Refresh();
                }
            }
        }

    }
}
