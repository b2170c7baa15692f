/*
 * View model for the list of received cases. AnkenListView wraps each case once in an
 * ExportAnkenVM and exposes WPF's default collection view over that list, whose current item
 * serves as the selection. ValidateCmd checks that a case is selected and has signatures, then
 * asks it to show its validation result, using the command parameter as the owner window.
 */
using Legal.Tokinet.Exchanger;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Legal.XDsigValidator.UI
{
    internal class ExportAnkenListVM : JalsaLia.UI.Core.Util.VMBase
    {
        private AnalyzedResult _result;
        private List<ExportAnkenVM> _ankenList;
        private ICommand _editCmd;

        public ExportAnkenListVM(AnalyzedResult result, string userID, string userPassword)
        {
            _result = result;
            this.UserID = userID;
            this.UserPassword = userPassword;
        }
        private string UserID { get; set; }
        private string UserPassword { get; set; }

        /// <summary>
        /// 案件リストをView形式で取得します。
        /// </summary>
        /// <returns>案件リスト</returns>
        public ICollectionView AnkenListView
        {
            get
            {
                // The list is built once and kept, because GetDefaultView returns the same view
                // for the same list object; a new list on each read would lose the current item
                // and the validator each ExportAnkenVM keeps.
                if (_ankenList == null)
                {
                    _ankenList = new List<ExportAnkenVM>();
                    foreach(var item in _result.Ankens)
                    {
                        _ankenList.Add(new ExportAnkenVM(item));
                    }
                }
                return CollectionViewSource.GetDefaultView(_ankenList);
            }
        }

        private ExportAnkenVM SelectedAnken
        {
            get
            {
                var collectionView = this.AnkenListView;
                if (collectionView != null)
                    return collectionView.CurrentItem as ExportAnkenVM;
                return null;
            }
        }

        #region "コマンド処理"
        /// <summary>
        /// 検証コマンド
        /// </summary>
        public ICommand ValidateCmd
        {
            get
            {
                if (_editCmd == null)
                {
                    // Created once so every binding and caller gets the same command instance.
                    _editCmd = new JalsaLia.UI.Core.Util.RelayCommand(new Action<object>(OnValidateCmd));
                }

                return _editCmd;
            }
        }


        private void OnValidateCmd(object parameter)
        {
            var ankenvm = SelectedAnken;
            if(ankenvm == null)
            {
                System.Windows.MessageBox.Show("案件を選択してください", "署名検証");
                return;
            }
            if(ankenvm.Anken.ShomeiSuu == 0)
            {
                System.Windows.MessageBox.Show("署名はありません", "署名検証");
                return;
            }

            // A parameter that is not a Window gives a null owner; DoValidate passes its owner
            // window through this parameter.
            Window owner = parameter as Window;
            ankenvm.ShowValidResult(owner, this.UserID, this.UserPassword);
        }
        #endregion
    }
}
