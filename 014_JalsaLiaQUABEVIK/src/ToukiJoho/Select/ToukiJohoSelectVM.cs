/*
 * Drives the property register list window. It holds the filter inputs and turns them into query
 * expressions for the record manager, wrapping each result in a row view model. In normal mode the
 * filter comes from the date range, applied to the registration date column, the acquisition date
 * column, or both. In search mode it comes from the two text fields. A state condition is added in
 * either mode. Each change to a filter input drops the cached view source and raises a change for
 * ToukiboCollection, so the query runs only when a binding next reads that property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;

using JalsaLia.Database;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using JalsaLia.UI.Core.Util;
using System.Windows;

namespace JalsaLia.QUABEVIK.ToukiJoho.Select
{
    public class ToukiJohoSelectVM : VMBase
    {
        /// <summary>
        /// Supplies the records. It is queried again each time the collection is rebuilt.
        /// </summary>
        private ToukiJohoFudousanManager toukijohovm;
        /// <summary>
        /// Cached view over the last query result. Null means the list must be rebuilt on the next
        /// read.
        /// </summary>
        private CollectionViewSource toukiboViewSource;

        public ToukiJohoSelectVM(ToukiJohoFudousanManager toukijohovm)
        {
            this.toukijohovm = toukijohovm;
            this.IsSearchMode = false;
            // The date setters called here only clear the cache, so no query runs during
            // construction.
            this.InitDateView();

            // This literal is matched by the switch in GetFudousanVMList to pick the state
            // condition.
            ToukiJohoState = "取得済";
            OnPropertyChanged("ToukiJohoState");

            // Runs the clear logic directly so both search fields start empty and their change
            // notifications are raised.
            this.ClearCommand.Execute(null);
        }

        /// <summary>
        /// Each call creates a separate window bound to this same instance.
        /// </summary>
        public Window CreateWindow()
        {
            Window win = new ToukiboListWindow();
            win.DataContext = this;
            return win;
        }

        public List<ToukiJohoFudousanVM> SelectedItems { get; set; }

        /// <summary>
        /// Clears the cached view so the bound ToukiboCollection getter rebuilds it, which runs the
        /// query again.
        /// </summary>
        public void UpdateToukiboCollection()
        {
            this.toukiboViewSource = null;
            OnPropertyChanged("ToukiboCollection");
        }

        /** 登記簿コレクション   登記簿ビュー中のコレクションにアクセスするとき（データバインド時）に初めてコレクションが更新される */
        public ICollectionView ToukiboCollection
        {
            get { 
                // The view source is built lazily with a read-only snapshot as its Source. Its
                // filter accepts every item, so the query alone decides which rows are shown.
                if (this.toukiboViewSource == null)
                {
                    this.toukiboViewSource = new CollectionViewSource();
                    this.toukiboViewSource.Source = this.GetFudousanVMList();
                    this.toukiboViewSource.Filter += new FilterEventHandler(this.ToukiboViewFilter);
                }
                return this.toukiboViewSource.View;
            }
        }

        /// <summary>
        /// Collects the expressions, passes them to the manager, and wraps each returned record in
        /// a ToukiJohoFudousanVM. The search text is ignored in normal mode, and the date range is
        /// ignored in search mode. Both date columns are filtered when both flags are true.
        /// </summary>
        private ReadOnlyObservableCollection<ToukiJohoFudousanVM> GetFudousanVMList()
        {
            ObservableCollection<ToukiJohoFudousanVM> fudousanVMList = new ObservableCollection<ToukiJohoFudousanVM>();

            string state = string.Empty;
            state = this.ToukiJohoState;

            List<QueryExpression> exprs = new List<QueryExpression>();
            if (this.IsSearchMode == false)
            {
                if (this.IsTourokuDate == true)
                {
                    foreach (QueryExpression expr in this.SelectDate.GetExpressions("Credate"))
                    {
                        exprs.Add(expr);
                    }
                }
                if (this.IsShutokuDate == true)
                {
                    foreach (QueryExpression expr in this.SelectDate.GetExpressions("AcqDate"))
                    {
                        exprs.Add(expr);
                        // This is inside the loop, so filtering by acquisition date forces the
                        // acquired-state condition only when the range yields at least one bound.
                        state = "取得済";
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(this.Syozai) == false)
                {
                    QueryExpression syozaiQuery = new QueryExpression() { TargetProp = "Syozai", Operator = QueryOperator.StringContains, Literal = this.Syozai };
                    exprs.Add(syozaiQuery);
                }
                if (string.IsNullOrEmpty(this.Chiban) == false)
                {
                    QueryExpression chibanQuery = new QueryExpression() { TargetProp = "ChibanOrKaoku", Operator = QueryOperator.StringContains, Literal = this.Chiban };
                    exprs.Add(chibanQuery);
                }
            }
            // "未取得" adds two negated equality tests, excluding both listed states. "取得済" adds a
            // single entry with the second test chained through AddTrailer. Any other value adds
            // no state condition.
            switch (state)
            {
                case "未取得":
                    QueryExpression notshutokuQuery1 = new QueryExpression() { TargetProp = "State", Operator = QueryOperator.StringEqual, Literal = "取得済", Not = true };
                    exprs.Add(notshutokuQuery1);
                    QueryExpression notshutokuQuery2 = new QueryExpression() { TargetProp = "State", Operator = QueryOperator.StringEqual, Literal = "PDF取込", Not = true };
                    exprs.Add(notshutokuQuery2);
                    break;
                case "取得済":
                    QueryExpression shutokuQuery1 = new QueryExpression() { TargetProp = "State", Operator = QueryOperator.StringEqual, Literal = "取得済", Not = false };
                    QueryExpression shutokuQuery2 = new QueryExpression() { TargetProp = "State", Operator = QueryOperator.StringEqual, Literal = "PDF取込", Not = false };
                    shutokuQuery1.AddTrailer(shutokuQuery2);
                    exprs.Add(shutokuQuery1);
                    break;
            }

            var floList = this.toukijohovm.GetToukiJohoFudousanList(exprs);
            foreach (ToukiJohoFudousan flo in floList)
            {
                fudousanVMList.Add(new ToukiJohoFudousanVM(flo));
            }
            // The read-only wrapper keeps the view from adding or removing rows from the snapshot.
            return new ReadOnlyObservableCollection<ToukiJohoFudousanVM>(fudousanVMList);
        }

        /// <summary>
        /// Accepts every item, because all filtering is done in the query.
        /// </summary>
        private void ToukiboViewFilter(object sender, FilterEventArgs e)
        {
            e.Accepted = true;
        }

        /// <summary>
        /// Resets to the registration-date filter over the current calendar month. For example, any
        /// day in a 30-day month gives the 1st as the start and the 30th as the end.
        /// </summary>
        private void InitDateView()
        {
            this.IsTourokuDate = true;
            this.IsShutokuDate = false;
            OnPropertyChanged("IsTourokuDate");
            OnPropertyChanged("IsShutokuDate");

            DateTime contextDate = DateTime.Today;
            DateTime start = new DateTime(contextDate.Year, contextDate.Month, 1, 0, 0, 0);
            DateTime end = start.AddMonths(1).AddDays(-1);

            if (this.SelectDate == null)
            {
                // The initializer sets StartDate and then EndDate, and each setter calls back into
                // UpdateToukiboCollection before SelectDate is assigned. That call only clears the
                // cache and does not read SelectDate.
                this.SelectDate = new ToukiJohoSelectDateTime(this) { StartDate = start, EndDate = end };
            }
            else
            {
                this.SelectDate.StartDate = start;
                this.SelectDate.EndDate = end;
            }
        }

        /// <summary>
        /// Picks the date-range branch when false and the text-search branch when true. Setting it
        /// directly does not rebuild the list; the search and normal-mode commands do.
        /// </summary>
        public bool IsSearchMode { get; set; }

        /// <summary>
        /// Plain auto-properties: editing Syozai or Chiban does not rebuild the list until
        /// SearchCommand runs.
        /// </summary>
        public string Syozai { get; set; }

        public string Chiban { get; set; }

        public ToukiJohoSelectDateTime SelectDate { get; private set; }

        private bool _isTourokuDate;
        /// <summary>
        /// Adds the date range on the "Credate" column when true. Each set rebuilds the list.
        /// </summary>
        public bool IsTourokuDate
        {
            get
            {
                return _isTourokuDate;
            }
            set
            {
                _isTourokuDate = value;
                OnPropertyChanged("IsTourokuDate");
                this.UpdateToukiboCollection();
            }
        }

        private bool _isShutokuDate;
        /// <summary>
        /// Adds the date range on the "AcqDate" column when true. This also forces the
        /// acquired-state condition.
        /// </summary>
        public bool IsShutokuDate
        {
            get
            {
                return _isShutokuDate;
            }
            set
            {
                _isShutokuDate = value;
                OnPropertyChanged("IsShutokuDate");
                this.UpdateToukiboCollection();
            }
        }

        /// <summary>
        /// Text matched by the state switch. Setting it does not rebuild the list.
        /// </summary>
        public string ToukiJohoState { get; set; }

        /// <summary>
        /// Switches to text-search mode, notifies, and rebuilds the list from the current Syozai
        /// and Chiban values.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand((parameter) =>
                {
                    try
                    {
                        this.IsSearchMode = true;
                        OnPropertyChanged("IsSearchMode");
                        this.UpdateToukiboCollection();
                    }
                    catch { }
                });
            }
        }

        /// <summary>
        /// Empties both search fields and notifies. It neither changes the mode nor rebuilds the
        /// list.
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                return new RelayCommand((parameter) =>
                {
                    try
                    {
                        this.Syozai = string.Empty;
                        OnPropertyChanged("Syozai");

                        this.Chiban = string.Empty;
                        OnPropertyChanged("Chiban");
                    }
                    catch { }
                });
            }
        }

        /// <summary>
        /// Returns to date-range mode and rebuilds the list, ignoring the search text.
        /// </summary>
        public ICommand MoveNormalModeCommand
        {
            get
            {
                return new RelayCommand((parameter) =>
                {
                    try
                    {
                        this.IsSearchMode = false;
                        OnPropertyChanged("IsSearchMode");
                        this.UpdateToukiboCollection();
                    }
                    catch { }
                });
            }
        }

    }
}
