/*
 * Keeps the scanned AnalyzedDiscriminfo entries for the QR scan screen, shows them to bindings
 * through a collection view, and forwards web-camera state to the parent QRListScanVM. Entries
 * come in through Add, which rejects duplicates unless OverWrite is set, and go out through Remove
 * or RemoveCmd. Each change rebuilds the view and raises a property change so the UI rebinds.
 * GetResult returns the entries still marked Available, in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using JalsaLia.UI.Core.Util;
using System.Windows.Data;
using System.Windows.Documents;
using System.Xml.Linq;
using System.Windows.Input;
using System.Windows;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan
{
    /// <summary>
    /// QRListScanVM用ビューモデル
    /// </summary>
    internal class AnalyzedDiscriminfoCollectionVM : VMBase
    {
        /// <summary>
        /// Backing store in insertion order; the collection view wraps this same list, so it
        /// changes only through Add and Remove, which refresh the view.
        /// </summary>
        private List<AnalyzedDiscriminfoVM> _list = new List<AnalyzedDiscriminfoVM>();

        private QRListScanVM _parentvm;

        private bool _overwrite = false;

        public AnalyzedDiscriminfoCollectionVM(QRListScanVM parentvm)
        {
            _parentvm = parentvm;
        }

        public bool OverWrite
        {
            get { return this._overwrite; }
            set
            {
                _overwrite = value;
                this.OnPropertyChanged("OverWrite");
            }
        }

        public bool CanUsableWebCam
        {
            get
            {
                return _parentvm !=null && _parentvm.CanUsableWebCam;
            }
        }
        public bool IsShowWebCam
        {
            get { return _parentvm != null && _parentvm.IsShowWebCam; }
            // Toggling the camera first clears OverWrite, so duplicate checking is back on after
            // any toggle; the change is announced even when there is no parent.
            set
            {
                if (_parentvm != null)
                {
                    if (this.OverWrite)
                    {
                        this.OverWrite = false;
                    }
                    _parentvm.IsShowWebCam = value;
                }
                this.OnPropertyChanged("IsShowWebCam");
            }
        }

        public void Add(AnalyzedDiscriminfoVM vm)
        {
            bool hasDuplicate = false;
            // With OverWrite set, the duplicate check is skipped and the entry is appended even if
            // an equal one exists; no existing entry is replaced.
            if (_overwrite)
            {
                hasDuplicate = false;
            }
            else
            {
                foreach (AnalyzedDiscriminfoVM exist in _list)
                {
                    // Entries count as equal when FudosanBango, YoshiKubunJP and the unmasked
                    // BaseTokiShikibetsuJoho all match; the masked display text is not compared.
                    if (exist.FudosanBango.Equals(vm.FudosanBango)
                        && exist.YoshiKubunJP.Equals(vm.YoshiKubunJP)
                        && exist.BaseTokiShikibetsuJoho.Equals(vm.BaseTokiShikibetsuJoho)
                        )
                    {
                        hasDuplicate = true;
                        break;
                    }
                }
            }

            if (!hasDuplicate)
            {
                _list.Add(vm);
                ViewRefresh();

                //最後に追加したデータを表示に反映する
                if (this.CollectionView.Contains(vm))
                {
                    // A freshly built ListCollectionView starts at its first item, so without this
                    // the entry just added would not become current.
                    this.CollectionView.MoveCurrentTo(vm);
                }
            }
        }

        public void Add(AnalyzedDiscriminfo info)
        {
            this.Add(new AnalyzedDiscriminfoVM(info));
        }

        public void Remove(AnalyzedDiscriminfoVM vm)
        {
            if (_list.Contains(vm))
            {
                _list.Remove(vm);
                ViewRefresh();
            }
        }

        public AnalyzedDiscriminfo[] GetResult()
        {
            var result = new List<AnalyzedDiscriminfo>();
            foreach (AnalyzedDiscriminfoVM vm in _list)
            {
                // Entries whose Available flag was cleared stay in the list and view but are left
                // out of the result.
                if (vm.Available)
                {
                    result.Add(vm.GetAnalyzedDiscriminfo());
                }
            }
            return result.ToArray();
        }

        private ListCollectionView _collectionview;
        public ICollectionView CollectionView
        {
            get
            {
                if (_collectionview == null)
                {
                    _collectionview = new ListCollectionView(_list);
                }
                return _collectionview;
            }
        }


        private void ViewRefresh()
        {
            try
            {
                //ビューの強制更新
                _collectionview = null;
                // Bindings re-read CollectionView on this notification and get a new view over the
                // current list.
                this.OnPropertyChanged("CollectionView");
            }
            catch
            {
            }
        }

        private ICommand _removeCmd;
        public ICommand RemoveCmd
        {
            get
            {
                if (_removeCmd == null)
                {
                    _removeCmd = new RelayCommand(this.OnRemoveCmd);
                }
                return _removeCmd;
            }
        }

        public void OnRemoveCmd(object parameter)
        {
            AnalyzedDiscriminfoVM vm = parameter as AnalyzedDiscriminfoVM;
            // Null, or a parameter of any other type, is ignored.
            if (vm != null)
            {
                this.Remove(vm);
            }
        }


    }
}
