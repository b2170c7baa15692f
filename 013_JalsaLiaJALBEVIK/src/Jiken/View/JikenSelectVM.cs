/*
 * View model for picking a case sheet. Every change to the folder status, case type, date range or
 * search box leads to onRefresh. onRefresh builds a QueryExpression list from SheetDA filters,
 * reloads the sheets, and clears the selection if the new list no longer holds it. IsAll, IsActive
 * and IsClosed are views over the single status string, and changing the status turns the date
 * range on for every status except active.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using JalsaLia.Database;
using JalsaLia.Util.Logging;
using JalsaLia.Util;
using JalsaLia.UI.Core.Util;
using JalsaLia.JALBEVIK.Jiken.Model;
using JalsaLia.UI.Core.Controls;
using JalsaLia.UI.Controls;

namespace JalsaLia.JALBEVIK.Jiken.View
{
    public class JikenSelectVM : VMBase
    {
        private SheetEntity _selectedItem = null;
        private RelayCommandSet _cmdSet = new RelayCommandSet();
        private IList<SheetEntity> _sheetList = new List<SheetEntity>();
        private string _folderStatus = "進行中案件";
        private string _folderType = "全て表示";
        OneLineSearchVM _searchVM = new OneLineSearchVM();
        DateRangePickerVM _dateRangeVM = new DateRangePickerVM();

        public JikenSelectVM()
        {
            _folderStatus = "進行中案件";
            // Ranged is set before the handlers below are attached, so any change notice it raises
            // cannot start a reload here.
            _dateRangeVM.Ranged = false;
            _searchVM.PropertyChanged += _searchVM_PropertyChanged;
            _dateRangeVM.PropertyChanged += _dateRangeVM_PropertyChanged;
        }

        /// <summary>
        /// Any date range property change reloads the list, whatever the property name.
        /// </summary>
        void _dateRangeVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            e.PropertyName.Cannonicate();
            onRefresh(null);
        }

        private void _searchVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the run and clear events reload the list; all other search property changes are
            // ignored.
            switch (e.PropertyName.Cannonicate())
            {
                case "searchexecution":
                    onRefresh(null);
                    break;
                case "searchcleared":
                    onRefresh(null);
                    break;
                default:
                    break;
            }
        }

        public string FolderStatus
        {
            get { return _folderStatus; }
            set
            {
                // The equality check stops a reload when the same status is set again.
                if (_folderStatus != value)
                {
                    _folderStatus = value;
                    // All three flags are raised because one status string backs all of them.
                    OnPropertyChanged("IsAll");
                    OnPropertyChanged("IsActive");
                    OnPropertyChanged("IsClosed");

                    // Rangedの初期化
                    _dateRangeVM.Ranged = !IsActive;

                    onRefresh(null);

                }
            }

        }

        /// <summary>
        /// Each of these setters ignores the bool it is given and selects its own status.
        /// </summary>
        public bool IsAll
        {
            get { return _folderStatus == "全て表示"; }
            set { FolderStatus = "全て表示"; }
        }

        public bool IsActive
        {
            get { return _folderStatus == "進行中案件"; }
            set { FolderStatus = "進行中案件"; }
        }

        public bool IsClosed
        {
            get { return _folderStatus == "終結案件"; }
            set { FolderStatus = "終結案件"; }
        }

        /// <summary>
        /// The first entry matches the case in onRefresh that adds no case-type filter.
        /// </summary>
        private String[] _folderTypeList = { "全て表示", "相談", "民事事件", "他事件", "裁判外業務" };

        public string[] FolderTypeList
        {
            get { return _folderTypeList; }
        }

        public string FolderType
        {
            get { return _folderType; }
            set
            {
                if (_folderType != value)
                {
                    _folderType = value;
                    onRefresh(null);
                }

            }

        }

        public IList<SheetEntity> List
        {
            get { return _sheetList; }
        }

        public SheetEntity SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public OneLineSearchVM SearchVM
        {
            get { return _searchVM; }
        }

        public DateRangePickerVM DateRangeVM
        {
            get { return _dateRangeVM; }
        }


        public ICommand RefreshCommand
        {
            // Looks up the command named "Refresh" in the command set and runs onRefresh;
            // onRefresh ignores the command parameter.
            get { return _cmdSet.GetCommand("Refresh", onRefresh); }
        }

        /// <summary>
        /// 再検索、再フィルタリング
        /// </summary>
        /// <param name="par"></param>
        public void onRefresh(object par)
        {
            SheetDA sheetDA = new SheetDA();

            IList<QueryExpression> conditionList = new List<QueryExpression>();

            //削除フラグ確認
            conditionList = QueryExpression.Merge(conditionList, sheetDA.NotDeletedCondition());

            // A keyword search also skips the date range, so only the not-deleted and keyword
            // filters apply.
            if (_searchVM.SearchText.IsBlank() != true)
            {
                //キーワード検索しているときはフォルダと分類は無視
                conditionList = QueryExpression.Merge(conditionList, sheetDA.GetKeywordCondition(_searchVM.SearchText));
            }
            else
            {
                //フォルダ確認
                switch (_folderStatus)
                {
                    case "進行中案件":
                        conditionList = QueryExpression.Merge(conditionList, sheetDA.GetActiveCondition());
                        break;
                    case "終結案件":
                        conditionList = QueryExpression.Merge(conditionList, sheetDA.GetClosedCondition());
                        break;
                    // "全て表示" lands here and adds no open or closed filter.
                    default:
                        break;
                }
                //分類確認
                switch (_folderType)
                {
                    case "全て表示":
                    // An empty type is treated like "全て表示" and adds no filter.
                    case "":
                        break;
                    default:
                        // Example: status 終結案件, type 相談 and Ranged true with no keyword give four
                        // filters: not deleted, closed, 相談, and the start-to-end date range.
                        conditionList = QueryExpression.Merge(conditionList, sheetDA.GetJikenKubunCondition(_folderType));
                        break;
                }

                //日付
                if (_dateRangeVM.Ranged == true)
                {
                    conditionList = QueryExpression.Merge(conditionList, sheetDA.GetDateRangedCondition(_dateRangeVM.Start, _dateRangeVM.End));
                }
            }

            //リストの取り込み
            _sheetList = sheetDA.GetList(conditionList);

            //選択を継続するか否か
            if (_sheetList.Contains(_selectedItem) == false)
            {
                // A null selection stays null, unless the loaded list itself contains null.
                _selectedItem = null;
            }
            // Both properties are raised because the list object is replaced and the selection may
            // have been cleared.
            OnPropertyChanged("List");
            OnPropertyChanged("SelectedItem");
        }

        private static readonly ILog _log = Logger.GetLog(typeof(JikenSelectVM));

    }
}
