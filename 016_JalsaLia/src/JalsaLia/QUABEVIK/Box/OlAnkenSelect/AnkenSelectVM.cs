/*
 * Drives a window that lists online cases from the "QryOLAnkenJokyo" view for a chosen
 * creation-date range, and optionally for one box number and only rows with the 甲Ｆ notice flag. An
 * AnkenSelectVMCtx supplies the starting options: its dates and flag are copied in at
 * construction, while BoxNo and EnableBoxSelect are read again on each refresh or get. Changes to
 * the date range or to IsKobunsyoTuchi call onRefreshEventHandler, which queries with no check for
 * a repeated request, wraps the rows in BoxSummary objects, rebuilds the view and picks a
 * selection. DoBoxSelectCmd closes the window passed as its parameter and sets RetBoxSelect.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.Box.OlAnkenSelect
{
    /// <summary>
    /// QUABEVIK:オンライン案件選択ウィンドウの様々な状態を制御するViewModel
    /// </summary>
    public class AnkenSelectVM : VMBase
    {
        /// <summary>
        /// Passed by the IsKobunsyoTuchi setter to request a refresh; the handler only rejects a
        /// null argument, so the type itself does not change what is queried.
        /// </summary>
        class RefreshEventArgs : EventArgs
        {
            public List<string> Args { get; private set; }

            public RefreshEventArgs()
                : base()
            {
                this.Args = new List<string>();
            }
        }

        #region Fields

        /// <summary>
        /// BOX一覧用バインディングソース
        /// </summary>
        ListCollectionView _boxview;

        List<IBoxSummary> _boxlist = new List<IBoxSummary>();
        IBoxSummary _selectedItem;
        /// <summary>
        /// Kept for the lifetime of the view model; BoxNo and EnableBoxSelect are read from it on
        /// every refresh and every visibility check.
        /// </summary>
        AnkenSelectVMCtx _ctx;
        /// <summary>
        /// Starts from the context's KobunshoTuchi flag and afterwards follows only the
        /// IsKobunsyoTuchi setter.
        /// </summary>
        bool _hasKobunsyoTuchi;
        RelayCommand _doBoxSelectCmd;
        #endregion

        #region Constructor

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public AnkenSelectVM(AnkenSelectVMCtx ctx)
        {

            _ctx = ctx;
            _hasKobunsyoTuchi = ctx.KobunshoTuchi;
            this.SelectDate = new SelectDateVM();
            // The dates are applied before the callback is attached, so these setters raise
            // nothing and the single load below uses the final range. When only one date is given,
            // the other keeps its current-month value.
            if (_ctx.StartDate.HasValue)
            {
                this.SelectDate.StartDate = _ctx.StartDate.Value;
            }
            if (_ctx.EndDate.HasValue)
            {
                this.SelectDate.EndDate = _ctx.EndDate.Value;
            }

            this.SelectDate.DateRangeChanged += new EventHandler(onRefreshEventHandler);

            // Loads the list once. From here on, every date setter call and every command move
            // queries again, even when the range does not change.
            this.onRefreshEventHandler(null, EventArgs.Empty);
        }
        #endregion

        #region Public-Body

        /// <summary>
        /// 対象案件一覧を取得します
        /// </summary>
        public System.ComponentModel.ICollectionView BoxList
        {
            get
            {
                return _boxview;
            }
        }

        /// <summary>
        /// 対象期間の設定
        /// </summary>
        public SelectDateVM SelectDate { get; private set; }

        /// <summary>
        /// view_CurrentChanged　イベントハンドラ
        /// </summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">イベント引数</param>
        void view_CurrentChanged(object sender, EventArgs e)
        {
            if (_boxview == null)
            {
                return;
            }

            IBoxSummary selectedItem = _boxview.CurrentItem as IBoxSummary;

            this.SelectedItem = selectedItem;
        }

        /// <summary>
        /// 現在選択中のアイテムを取得・設定します
        /// </summary>
        public IBoxSummary SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public bool IsKobunsyoTuchi
        {
            get
            {
                return _hasKobunsyoTuchi;
            }
            set
            {
                _hasKobunsyoTuchi = value;
                this.OnPropertyChanged("IsKobunsyoTuchi");
                RefreshEventArgs arg = new RefreshEventArgs();

                // The setting is stored and announced before the requery, so the query reads the
                // new value; the sender argument is not used by the handler.
                this.onRefreshEventHandler(SelectedItem, arg);
            }
        }


        #endregion

        #region event handler

        /// <summary>
        /// 案件テーブルから条件に該当するデータを取得、格納し、バインディングソースを再構築します
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onRefreshEventHandler(object sender, EventArgs e)
        {
            // Only a null argument stops the refresh; unlike the BOX picker, there is no
            // comparison with the previous range.
            if (e == null)
            {
                return;
            }

            IDBProvider dBProvider = G2ConnectionPool.Instance.GetProvider("TkrDB"); //情報取得 
            QueryCondition condition = new QueryCondition();
            condition.TableName = "QryOLAnkenJokyo"; //情報取得テーブル
            // A positive BoxNo limits rows to that box; zero or a negative number instead adds the
            // BoxNo expression with "0" and the flag true.
            if (_ctx.BoxNo > 0)
            {
                condition.AddExpression("BoxNo", QueryOperator.NumEqual, _ctx.BoxNo.ToString(), false);
            }
            else
            {
                condition.AddExpression("BoxNo", QueryOperator.NumEqual, "0", true);
            }
            condition.AddExpression("DelFlag", QueryOperator.NumEqual, "0", false);
            // When set, rows must also pass a larger-than comparison of KobunsyoTuchi against 1.
            if (this.IsKobunsyoTuchi)
            {
                //甲Ｆ通知ありのみ
                condition.AddExpression("KobunsyoTuchi", QueryOperator.NumLargerThan, "1", false);
            }
            //対象期間（開始）
            condition.AddExpression("lngCreateDate", QueryOperator.NumLargerThan, this.SelectDate.StartDate.ToString("yyyyMMdd"), false);
            //対象期間（終了）
            condition.AddExpression("lngCreateDate", QueryOperator.NumSmallerThan, this.SelectDate.EndDate.ToString("yyyyMMdd"), false);
            // Rows come back newest AnkenID first, so the fallback selection below is the highest
            // AnkenID.
            condition.AddOrder("AnkenID", SortDirection.Descending);

            IKVBagList retLst = dBProvider.Get(condition);
            _boxlist.Clear();
            foreach (IKVBag kv in retLst)
            {
                _boxlist.Add(BoxSummary.Attatch(kv));
            }

            // A new view is built on each refresh and the current-item handler is attached to it
            // so that its selection changes reach SelectedItem.
            _boxview = new ListCollectionView(_boxlist);
            _boxview.CurrentChanged += new EventHandler(view_CurrentChanged);

            //現在一覧にない選択肢をさしていたらクリア
            if (_selectedItem != null && !_boxlist.Contains(_selectedItem))
            {
                _selectedItem = null;
            }

            //未選択なら０番目を設定
            if (_selectedItem == null)
            {
                // An empty result leaves the selection null; otherwise the first row is chosen.
                if (_boxlist.Count == 0)
                {
                    _selectedItem = null;
                }
                else
                {
                    _selectedItem = _boxlist[0];
                }
            }

            this.OnPropertyChanged("BoxList");
            this.OnPropertyChanged("SelectedItem");
        }

        public Visibility BoxSelectBtnVisibility
        {
            get
            {
                // Collapsed, not Hidden, so the button takes no layout space when box selection is
                // turned off.
                if (_ctx.EnableBoxSelect)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public ICommand DoBoxSelectCmd
        {
            get
            {
                if (_doBoxSelectCmd == null)
                {
                    _doBoxSelectCmd = new RelayCommand(OnDoBoxSelectCmd);
                }

                return _doBoxSelectCmd;
            }
        }

        void OnDoBoxSelectCmd(object sender)
        {
            // The command parameter must be the window itself; with any other parameter, or none,
            // nothing happens and RetBoxSelect stays false.
            if (sender is System.Windows.Window)
            {
                this.RetBoxSelect = true;
                (sender as System.Windows.Window).Close();
            }
        }

        /// <summary>
        /// False until DoBoxSelectCmd closes the window, and never set back, so it can be read
        /// after the window has closed.
        /// </summary>
        public bool RetBoxSelect
        {
            get;
            private set;
        }
        #endregion
    }

    /// <summary>
    /// 要求時の条件を記録しておくDTO
    /// </summary>
    public class AnkenSelectVMCtx
    {
        /// <summary>
        /// Read on every get of BoxSelectBtnVisibility to show or collapse the box-select button.
        /// </summary>
        public bool EnableBoxSelect { get; set; }

        /// <summary>
        /// BOX番号
        /// </summary>
        /// <remarks>
        /// 指定 &gt; 0　この番号の物だけを表示
        /// 指定 ==0　新規だろうと何だろうとすべて表示
        /// </remarks>
        public int BoxNo { get; set; }

        /// <summary>
        /// 検索下限日
        /// </summary>
        public Nullable<DateTime> StartDate { get; set; }

        /// <summary>
        /// 検索上限日
        /// </summary>
        public Nullable<DateTime> EndDate { get; set; }

        /// <summary>
        /// 甲Ｆ通知ありのみ表示するか
        /// </summary>
        public bool KobunshoTuchi {get;set;}
    }
}
