/*
 * Drives a window for choosing a BOX record by reading rows from the "BOX" table and exposing them
 * as a WPF collection view with a current selection. A SelectDateVM holds the creation-date range,
 * and its DateRangeChanged callback, like a change to ToukiKubun, calls onRefreshEventHandler.
 * That handler runs the query, wraps each returned bag in a BoxSummary, rebuilds the view and
 * picks a selection. It then raises change notices for BoxList and SelectedItem. The last queried
 * range is kept so that a date notice for an unchanged range skips the database.
 */
using System;
using System.Windows.Data;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.Box.BoxSelect
{
    /// <summary>
    /// QUABEVIK:BOX選択ウィンドウの様々な状態を制御するViewModel
    /// </summary>
    public class BoxSelectVM : VMBase
    {
        #region Fields

        /// <summary>
        /// Box一覧用バインディングソース
        /// </summary>
        ListCollectionView _boxview;

        /// <summary>
        /// Backing list for the view: the same instance is cleared and refilled on every refresh,
        /// and each rebuilt ListCollectionView wraps it.
        /// </summary>
        System.Collections.Generic.List<IBoxSummary> _boxlist = new System.Collections.Generic.List<IBoxSummary>();
        /// <summary>
        /// Written directly by the refresh handler, which raises a single SelectedItem notice at
        /// the end, and through the SelectedItem setter when the view's current item moves.
        /// </summary>
        IBoxSummary _selectedItem;

        /// <summary>
        /// 登記区分
        /// </summary>
        ToukiKubunValue _toukiKubun = ToukiKubunValue.Unknown;
        /// <summary>
        /// Range used by the last query; both start at DateTime.MinValue, so the first refresh
        /// never matches this month's range and always queries.
        /// </summary>
        private DateTime lastStartDate;
        private DateTime lastEndDate;
        #endregion

        #region Constructor

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public BoxSelectVM()
        {
            // The callback is attached before the first load so that later moves of the date range
            // requery; the explicit call passes EventArgs.Empty, which only skips when the range
            // equals the stored one.
            this.SelectDate = new SelectDateVM();
            this.SelectDate.DateRangeChanged += new EventHandler(onRefreshEventHandler);
            this.onRefreshEventHandler(null, EventArgs.Empty);
        }
        #endregion

        #region Public-Body

        /// <summary>
        /// 対象BOX一覧を取得します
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

            // CurrentItem is null when the view is empty or positioned outside its items, and that
            // null is passed on as the selection.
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

        /// <summary>
        /// 登記区分
        /// </summary>
        public ToukiKubunValue ToukiKubun
        {
            get
            {
                return _toukiKubun;
            }
            set
            {
                _toukiKubun = value;
                // A RefreshEventArgs is never EventArgs.Empty, so this forces a requery even with
                // an unchanged date range; the ToukiKubun notice is raised only after the list is
                // rebuilt.
                this.onRefreshEventHandler(null, new RefreshEventArgs());
                this.OnPropertyChanged("ToukiKubun");
            }
        }

        #endregion

        #region event handler

        /// <summary>
        /// Boxテーブルから条件に該当するデータを取得、格納し、バインディングソースを再構築します
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onRefreshEventHandler(object sender, EventArgs e)
        {
            //同じ条件での再要求の場合は何もしない
            if (e.Equals(EventArgs.Empty) && this.lastStartDate == this.SelectDate.StartDate && this.lastEndDate == this.SelectDate.EndDate)
            {
                return;
            }

            //最終検索時の条件を記録
            this.lastStartDate = this.SelectDate.StartDate;
            // Recorded before the query runs, so a failing query still counts as done for this
            // range.
            this.lastEndDate = this.SelectDate.EndDate;

            // Builds the query on the "BOX" table: lngBoxID with the flag true, bytDelFlag equal
            // to 0, lngCreateDate bounded by both dates as yyyyMMdd text, and rows ordered by
            // lngBoxNo descending.
            IDBProvider dBProvider = G2ConnectionPool.Instance.GetProvider("TkrDB"); //情報取得 
            QueryCondition condition = new QueryCondition();
            condition.TableName = "BOX";
            condition.AddExpression("lngBoxID", QueryOperator.NumEqual, "0", true);
            //有効データのみ
            condition.AddExpression("bytDelFlag", QueryOperator.NumEqual, "0", false);
            //対象期間（開始）
            condition.AddExpression("lngCreateDate", QueryOperator.NumLargerThan, this.SelectDate.StartDate.ToString("yyyyMMdd"), false);
            //対象期間（終了）
            condition.AddExpression("lngCreateDate", QueryOperator.NumSmallerThan, this.SelectDate.EndDate.ToString("yyyyMMdd"), false);
            condition.AddOrder("lngBoxNo", SortDirection.Descending);
            // Unknown adds no registration filter; otherwise the enum's integer is used, so
            // Syougyou filters on bytToukiKubun "2".
            if (ToukiKubun != ToukiKubunValue.Unknown)
            {
                condition.AddExpression(QueryExpression.Create("bytToukiKubun", QueryOperator.NumEqual, ((int)ToukiKubun).ToString(), false));
            }

            // Each returned bag becomes one BoxSummary in query order, so index 0 holds the
            // highest lngBoxNo.
            IKVBagList retLst = dBProvider.Get(condition);
            _boxlist.Clear();
            foreach (IKVBag kv in retLst)
            {
                _boxlist.Add(BoxSummary.Attatch(kv));
            }

            // A fresh view is built each time, and the current-item handler is attached to it so
            // that selection changes in the new view reach SelectedItem.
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
                // With an empty result the selection stays null; otherwise it falls back to the
                // first row, the highest box number.
                if (_boxlist.Count == 0)
                {
                    _selectedItem = null;
                }
                else
                {
                    _selectedItem = _boxlist[0];
                }
            }

            // BoxList is announced before SelectedItem so that bound controls hold the new items
            // before the selection is applied.
            this.OnPropertyChanged("BoxList");
            this.OnPropertyChanged("SelectedItem");
        }
        #endregion

        /// <summary>
        /// 再検索要求用イベント引数
        /// </summary>
        public class RefreshEventArgs : EventArgs
        {
            /// <summary>
            /// Sent by the ToukiKubun setter; because this instance is not EventArgs.Empty,
            /// onRefreshEventHandler skips its same-range check.
            /// </summary>
            public RefreshEventArgs()
                : base()
            {
            }
        }

        /// <summary>
        /// 登記区分
        /// </summary>
        public enum ToukiKubunValue
        {
            /// <summary>
            /// Unknown (0) disables the bytToukiKubun filter; 登記識別情報ツール shares value 1 with
            /// Fudousan and so selects the same rows, and ETC filters on 99.
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// 不動産登記
            /// </summary>
            Fudousan = 1,

            /// <summary>
            /// 商業登記
            /// </summary>
            Syougyou = 2,

            /// <summary>
            /// 法人申請
            /// </summary>
            Houjin = 3,

            /// <summary>
            /// 裁判申請
            /// </summary>
            Saiban = 4,

            /// <summary>
            /// 登記識別情報ツール（登記識別情報は不動産登記で通知されるため不動産登記のBOXを選ぶ）
            /// </summary>
            登記識別情報ツール = Fudousan,

            /// <summary>
            /// ETC
            /// </summary>
            ETC = 99,
        };
    }
}
