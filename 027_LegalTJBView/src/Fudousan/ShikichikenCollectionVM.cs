/*
 * Wraps a TkrShikichikenCollection in an ObservableCollection of ShikichikenVM items for binding,
 * with add and delete commands. The view-model list is filled from the model when Collection is
 * first read. The commands then edit the model and view-model lists together. A CollectionChanged
 * handler keeps each item's Parent and the base class's child registrations in step with the
 * observable list.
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
    public class ShikichikenCollectionVM : BaseDataVM
    {
        /// <summary>
        /// The model collection is held by reference, so edits made by the commands reach the
        /// caller's model.
        /// </summary>
        private TkrShikichikenCollection _fcollection;

        private ObservableCollection<ShikichikenVM> _collection;
        public ShikichikenCollectionVM(TkrShikichikenCollection fcollection)
        {
            _fcollection = fcollection;
        }
        public ObservableCollection<ShikichikenVM> Collection
        {
            get
            {
                if (_collection == null)
                {
                    _collection = new ObservableCollection<ShikichikenVM>();
                    // The handler is hooked up before filling, so initial items get their Parent
                    // and child registration the same way later additions do.
                    _collection.CollectionChanged += new NotifyCollectionChangedEventHandler(CollectionChanged);

                    foreach (var value in _fcollection)
                    {
                        _collection.Add(new ShikichikenVM(value));
                    }
                }

                return _collection;
            }
        }
        /// <summary>
        /// Added view models get this as Parent and are registered as children. Removed ones are
        /// cleared and unregistered.
        /// </summary>
        void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ShikichikenVM vm in e.NewItems)
                {
                    vm.Parent = this;
                    AddChild(vm);
                }
            }
            if (e.OldItems != null)
            {
                foreach (ShikichikenVM vm in e.OldItems)
                {
                    vm.Parent = null;
                    this.RemoveChild(vm);
                }
            }
           
        }

        
        #region コマンド

        protected ICommand _addCmd;
        /// <summary>
        /// Built lazily once and cached. It is virtual, so a subclass can supply another add
        /// command.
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
        /// When read-only, the user sees a message and nothing changes. Otherwise a blank
        /// TkrShikichiken joins the model first, then its wrapper joins Collection. A null model
        /// list skips both.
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
                var newModel = new TkrShikichiken();
                _fcollection.Add(newModel);
                Collection.Add(new ShikichikenVM(newModel));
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
            var targetVm = parameter as ShikichikenVM;
            // All three conditions must hold: a ShikichikenVM parameter, an already-read
            // Collection, and the user answering Yes. Otherwise nothing is removed.
            if (targetVm != null && _collection !=null && MessageBox.Show("削除します。よろしいですか？", "削除", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // The model entry goes first, found through Contents. The view model's removal
                // then fires the handler that detaches it.
                _fcollection.Remove(targetVm.Contents);
                Collection.Remove(targetVm);
            }
        }
        #endregion
    }
}
