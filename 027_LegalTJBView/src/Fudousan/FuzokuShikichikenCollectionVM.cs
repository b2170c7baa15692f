/*
 * Presents a TkrShikichikenCollection model list as an ObservableCollection of FuzokuShikichikenVM
 * items for a WPF view to bind to, with add and delete commands. The view-model list is built from
 * the model on the first read of Collection. The add and delete commands change both lists so they
 * stay in step. A change handler sets each item's Parent and registers it as a child with the base
 * class, or undoes both on removal.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Windows;
using JalsaLia.UI.Core.Util;
using Legal.ToukiJouhouBox.Bukken;

namespace Legal.TJBView.Fudousan
{
    public class FuzokuShikichikenCollectionVM : BaseDataVM
    {
        /// <summary>
        /// Held by reference, so adds and removals made here show up in the caller's model
        /// collection.
        /// </summary>
        private TkrFuzokuShikichikenCollection _fcollection;

        private ObservableCollection<FuzokuShikichikenVM> _collection;
        public FuzokuShikichikenCollectionVM(TkrFuzokuShikichikenCollection fcollection)
        {
            _fcollection = fcollection;
        }
        public ObservableCollection<FuzokuShikichikenVM> Collection
        {
            get
            {
                if (_collection == null)
                {
                    _collection = new ObservableCollection<FuzokuShikichikenVM>();
                    // Subscribed before the loop, so each initial item also passes through
                    // CollectionChanged and gets its Parent and child registration.
                    _collection.CollectionChanged += new NotifyCollectionChangedEventHandler(CollectionChanged);

                    foreach (var value in _fcollection)
                    {
                        _collection.Add(new FuzokuShikichikenVM(value));
                    }
                }

                return _collection;
            }
        }
        /// <summary>
        /// Keeps the base class's children matching the observable list: added items gain this as
        /// Parent, and removed items lose it.
        /// </summary>
        void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (FuzokuShikichikenVM vm in e.NewItems)
                {
                    vm.Parent = this;
                    AddChild(vm);
                }
            }
            if (e.OldItems != null)
            {
                foreach (FuzokuShikichikenVM vm in e.OldItems)
                {
                    vm.Parent = null;
                    this.RemoveChild(vm);
                }
            }
           
        }

        #region コマンド

        protected ICommand _addCmd;
        /// <summary>
        /// Created on first read and reused after that.
        /// </summary>
        public virtual ICommand AddCmd
        {
            get
            {
                if (_addCmd == null)
                {
                    _addCmd = new RelayCommand(param => OnAdd(param));
                }
                return _addCmd;
            }
        }
        /// <summary>
        /// Read-only mode shows a message and stops. Otherwise the blank model is added before its
        /// view model, so every new row has a model entry. Nothing is added if there is no model
        /// list.
        /// </summary>
        private void OnAdd(object parameter)
        {
            if (IsReadOnly)
            {
                MessageBox.Show("読み取り専用で起動しています。この機能は使用できません。", "追加");
                return;
            }
            if (_fcollection != null)
            {
                var newModel = new TkrFuzokuShikichiken();
                _fcollection.Add(newModel);
                Collection.Add(new FuzokuShikichikenVM(newModel));
             }
        }
        private ICommand deleteCmd;
        public ICommand DeleteCmd
        {
            get
            {
                if (deleteCmd == null)
                {
                    deleteCmd = new RelayCommand(param => OnDelete(param));
                }
                return deleteCmd;
            }
        }
        private void OnDelete(object parameter)
        {
            if (IsReadOnly)
            {
                MessageBox.Show("読み取り専用で起動しています。この機能は使用できません。", "削除");
                return;
            }
            var targetVm = parameter as FuzokuShikichikenVM;
            // Deletes only for a FuzokuShikichikenVM parameter, a Collection already built by a
            // read, and a Yes answer. Anything else leaves both lists unchanged.
            if (targetVm != null && _collection != null && MessageBox.Show("削除します。よろしいですか？", "削除", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Removes the wrapped model by its Contents reference, then the view model.
                // Removing the view model raises CollectionChanged, which detaches it.
                _fcollection.Remove(targetVm.Contents);
                Collection.Remove(targetVm);
            }
        }
        #endregion
    }
}
