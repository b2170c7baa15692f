/*
 * View models that present a list of related persons for WPF binding, each item wrapping one
 * person proxy. A collection view model builds its ObservableCollection lazily from the source it
 * was given. Its CollectionChanged handler sets itself as each item's Parent and registers the
 * item as a child, so items and owner stay linked both ways. Item commands do no work of their
 * own: they forward add and delete to the Parent's commands, and the owner asks for confirmation
 * before removing the item from Collection. There are two owners: one over a person collection,
 * and one over an owner table that also carries a summary.
 */
using Legal.ToukiJouhouBox.Bukken;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Collections.ObjectModel;
using JalsaLia.UI.Core.Util;
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan
{
    /// <summary>
    /// Wraps one person proxy. The owning collection sets Parent when the item is added to its
    /// Collection and clears it when the item is removed.
    /// </summary>
    public class KanyosyaVM : BaseDataVM
    {
        private ITkrHitoProxy _hito;

        public KanyosyaVM(ITkrHitoProxy hito)
        {
            this._hito = hito;
        }

        public ITkrHitoProxy Contents
        {
            get { return _hito; }
        }

        /// <summary>
        /// For an owner of type TkrSyoyuusya the share comes from MochibunString. Any other person
        /// falls back to the proxy's own Mochibun.
        /// </summary>
        public string Mochibun
        {
            get
            {
                var syoyuusya = _hito as TkrSyoyuusya;
                if (syoyuusya != null)
                    return syoyuusya.MochibunString;
                return _hito.Mochibun;

            }
            // The value is written to the proxy's Mochibun even for owners. The setter then raises
            // a change for RelationToukis, so bindings re-read the related entries.
            set
            {
                _hito.Mochibun = value;
                OnPropertyChanged("RelationToukis");
            }
        }

        public ISyoyuusyaCollectionVM Parent { get; set; }

        /// <summary>
        /// Returns entries only when Parent is a SyoyuusyaCollectionVM whose Summary is set. Under
        /// KanyosyaCollectionVM, or with no parent, the result is null.
        /// </summary>
        public TkrToukiSummaryCollection RelationToukis
        {
            get
            {
                var parentSyoyuusya = Parent as SyoyuusyaCollectionVM;
                if (parentSyoyuusya != null && parentSyoyuusya.Summary != null)
                    return parentSyoyuusya.Summary.GetSyoyuusyaToukiSummary(_hito);
                return null;
            }
        }
        ICommand deleteCmd;
        public ICommand DeleteCmd
        {
            get
            {
                // The command is created on first read and then reused, so every binding gets the
                // same instance.
                if (deleteCmd == null)
                    deleteCmd = new RelayCommand(OnDelete);
                return deleteCmd;
            }
        }

        /// <summary>
        /// CanExecute is checked with the incoming parameter, but Execute is called with this item.
        /// That way the owner's OnDelete receives the KanyosyaVM it has to remove.
        /// </summary>
        private void OnDelete(object parameter)
        {
            if (Parent.DeleteCmd.CanExecute(parameter))
                Parent.DeleteCmd.Execute(this);
        }

        ICommand _addCmd;
        public ICommand AddCmd
        {
            get
            {
                if (_addCmd == null)
                    _addCmd = new RelayCommand(OnAdd);
                return _addCmd;
            }
        }

        /// <summary>
        /// Passes the parameter on unchanged. With no Parent, the click does nothing.
        /// </summary>
        private void OnAdd(object parameter)
        {
            if (Parent != null && Parent.AddCmd.CanExecute(parameter))
                Parent.AddCmd.Execute(parameter);
        }
    }

    /// <summary>
    /// Owner over a person collection. It has no summary, so RelationToukis of its items is always
    /// null.
    /// </summary>
    public class KanyosyaCollectionVM : BaseDataVM, ISyoyuusyaCollectionVM
    {
        TkrHitoProxyCollection _hitoCollection;

        public KanyosyaCollectionVM(TkrHitoProxyCollection hitoCollection)
        {
            this._hitoCollection = hitoCollection;
        }

        ObservableCollection<KanyosyaVM> _collection;
        public ObservableCollection<KanyosyaVM> Collection
        {
            get
            {
                // Built on first access only. The handler is attached before the loop, so every
                // initial item also goes through CollectionChanged and gets its Parent and child
                // link.
                if (_collection == null)
                {
                    _collection = new ObservableCollection<KanyosyaVM>();
                    _collection.CollectionChanged += CollectionChanged;
                    // The foreach casts each element to TkrHitoProxy, so an element of any other
                    // type throws InvalidCastException here.
                    foreach (TkrHitoProxy hito in _hitoCollection)
                    {
                        _collection.Add(new KanyosyaVM(hito));
                    }
                }
                return _collection;
            }
        }

        /// <summary>
        /// Added items are bound to this owner and registered as children. Removed items lose both
        /// links, so an item taken out of Collection has a null Parent.
        /// </summary>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (KanyosyaVM item in e.NewItems)
                {
                    item.Parent = this;
                    AddChild(item);
                }
            if (e.OldItems != null)
                foreach (KanyosyaVM item in e.OldItems)
                {
                    item.Parent = null;
                    RemoveChild(item);
                }
        }

        protected ICommand _addCmd;
        public ICommand AddCmd
        {
            get
            {
                if (_addCmd == null)
                    _addCmd = new RelayCommand(OnAdd);
                return _addCmd;
            }
        }

        private void OnAdd(object parameter)
        {
            MessageBox.Show("TkrHitoProxyCollectionで未実装");
        }

        ICommand deleteCmd;
        public ICommand DeleteCmd
        {
            get
            {
                if (deleteCmd == null)
                    deleteCmd = new RelayCommand(OnDelete);
                return deleteCmd;
            }
        }

        /// <summary>
        /// Acts only when the parameter is a KanyosyaVM and Collection has already been built. A No
        /// answer changes nothing. Remove raises CollectionChanged, which clears the item's Parent
        /// and its child link.
        /// </summary>
        private void OnDelete(object parameter)
        {
            KanyosyaVM removeVM = parameter as KanyosyaVM;
            if (removeVM != null)
            {
                if (_collection != null)
                {
                    if (MessageBox.Show("削除します。よろしいですか？", "削除", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        MessageBox.Show("TkrHitoProxyCollectionで未実装");
                        Collection.Remove(removeVM);
                    }
                }                
            }
        }

    }

    /// <summary>
    /// Follows the same pattern as KanyosyaCollectionVM, but over an owner table. It adds a Summary
    /// that items read through RelationToukis.
    /// </summary>
    public class SyoyuusyaCollectionVM : BaseDataVM, ISyoyuusyaCollectionVM
    {
        TkrBukkenSyoyuusyaTable _syoyuusyaTable;

        public SyoyuusyaCollectionVM(TkrBukkenSyoyuusyaTable syoyuusyaTable)
        {
            this._syoyuusyaTable = syoyuusyaTable;
        }

        /// <summary>
        /// Assigned from outside. While it is null, RelationToukis returns null for every item.
        /// </summary>
        public TkrKoukuSummary Summary { get; set; }

        ObservableCollection<KanyosyaVM> _collection;
        public ObservableCollection<KanyosyaVM> Collection
        {
            get
            {
                if (_collection == null)
                {
                    _collection = new ObservableCollection<KanyosyaVM>();
                    _collection.CollectionChanged += CollectionChanged;
                    // Each row is cast to TkrSyoyuusya, so the Mochibun getter of these items
                    // reads MochibunString.
                    foreach (TkrSyoyuusya hito in _syoyuusyaTable)
                    {
                        _collection.Add(new KanyosyaVM(hito));
                    }
                }
                return _collection;
            }
        }

        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (KanyosyaVM item in e.NewItems)
                {
                    item.Parent = this;
                    AddChild(item);
                }
            if (e.OldItems != null)
                foreach (KanyosyaVM item in e.OldItems)
                {
                    item.Parent = null;
                    RemoveChild(item);
                }
        }

        protected ICommand _addCmd;
        public ICommand AddCmd
        {
            get
            {
                if (_addCmd == null)
                    _addCmd = new RelayCommand(OnAdd);
                return _addCmd;
            }
        }

        private void OnAdd(object parameter)
        {
            MessageBox.Show("TkrBukkenSyoyuusyaTableで未実装");
        }

        ICommand deleteCmd;
        public ICommand DeleteCmd
        {
            get
            {
                if (deleteCmd == null)
                    deleteCmd = new RelayCommand(OnDelete);
                return deleteCmd;
            }
        }

        /// <summary>
        /// Same confirmation and removal flow as the person collection, except that the message
        /// names the table type.
        /// </summary>
        private void OnDelete(object parameter)
        {
            KanyosyaVM removeVM = parameter as KanyosyaVM;
            if (removeVM != null)
            {
                if (_collection != null)
                {
                    if (MessageBox.Show("削除します。よろしいですか？", "削除", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        MessageBox.Show("TkrBukkenSyoyuusyaTableで未実装");
                        Collection.Remove(removeVM);
                    }
                }
            }
        }
    }
}
