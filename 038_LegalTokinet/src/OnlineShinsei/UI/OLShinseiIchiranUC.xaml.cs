/*
 * A WPF user control that shows one list of online applications in a DataGrid whose columns come
 * from a fixed table chosen by ListType. Assigning ListType once, while it is still Unknown,
 * builds the columns and prunes the function menu, and LoadInfo needs those columns to exist so it
 * can match its saved entries to them. Column width, order and sort are written to "col" XML
 * elements by SaveInfo and read back by LoadInfo. The current sort key and direction live in
 * _propName and _order: user sorting and LoadInfo update them, and each data refresh
 * (TargetUpdated) reapplies them. Edit, re-register and remake actions are passed to the
 * OLShinseiIchiranVM found in DataContext.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Windows.Controls;
using System.Xml;
using System.Xml.Linq;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using DataGrid = Microsoft.Windows.Controls.DataGrid;
using DataGridColumn = Microsoft.Windows.Controls.DataGridColumn;
using DataGridTextColumn = Microsoft.Windows.Controls.DataGridTextColumn;
using DataGridSortingEventArgs = Microsoft.Windows.Controls.DataGridSortingEventArgs;

namespace Legal.Tokinet.OnlineShinsei.UI
{
    /// <summary>
    /// OLShinseiIchiranUC.xaml の相互作用ロジック
    /// </summary>
    public partial class OLShinseiIchiranUC : UserControl
    {
        /// <summary>
        /// Sort member path of the column to sort by; while it is empty, DoSortEx does not sort.
        /// </summary>
        private string _propName = string.Empty;

        private OLShinseiType _ListType;
        /// <summary>
        /// Direction that goes with _propName.
        /// </summary>
        private ListSortDirection _order;

        public OLShinseiIchiranUC()
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return titleLine.Text; }
            set { titleLine.Text = value; }
        }

        public OLShinseiType ListType
        {
            get { return _ListType; }
            set
            {
                // Only the first assignment made while the type is still Unknown is used, so later
                // assignments cannot add the columns a second time.
                if (_ListType == OLShinseiType.Unknown)
                {
                    _ListType = value;
                    InitColumns();
                    InitMenu();
                }
            }
        }

        /// <summary>
        /// Expects the element that SaveInfo filled, with "col" children; call it after ListType is
        /// set so there are columns to match.
        /// </summary>
        public void LoadInfo(System.Xml.Linq.XElement xeleLoad)
        {
            this.loadColnmnInfo(this.ichiran, xeleLoad);
        }

        /// <summary>
        /// For each saved "col" entry, finds the grid column with the same SortMemberPath and
        /// restores its width, display position and sort direction.
        /// </summary>
        private void loadColnmnInfo(DataGrid grid, XElement xeleLoad)
        {
            if (xeleLoad != null)
            {
                string s;
                double w;
                int d;
                string ss;
                ListSortDirection o;
                foreach (XElement xele in xeleLoad.Elements("col"))
                {
                    s = null;
                    // An entry whose SortMemberPath is empty is skipped.
                    if (!string.IsNullOrEmpty(s = xele.Attribute("SortMemberPath").Value))
                    {
                        foreach (DataGridColumn col in grid.Columns)
                        {
                            if (string.Equals(col.SortMemberPath, s))
                            {
                                try
                                {
                                    // A Width that does not parse leaves the width set by
                                    // InitColumns.
                                    if (double.TryParse(xele.Attribute("Width").Value, out w))
                                    {
                                        col.Width = w;
                                    }
                                }
                                catch
                                {
                                }
                                try
                                {
                                    if (int.TryParse(xele.Attribute("DisplayIndex").Value, out d))
                                    {
                                        // An index outside 0..Count-1 is ignored; for example, a
                                        // saved 7 on a six-column grid is ignored.
                                        if (0 <= d && d < grid.Columns.Count)
                                        {
                                            col.DisplayIndex = d;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                try
                                {
                                    ss = null;
                                    // An empty SortDirection, which saveColnmnInfo writes for
                                    // unsorted columns, leaves the sort unchanged.
                                    if (!string.IsNullOrEmpty(ss = xele.Attribute("SortDirection").Value))
                                    {
                                        // Expects an enum name such as "Ascending", as written by
                                        // saveColnmnInfo; any other text throws, and the catch
                                        // below ends the search for this entry.
                                        o = (ListSortDirection)Enum.Parse(typeof(ListSortDirection), ss);
                                        col.SortDirection = o;
                                        // This adds to the existing sort descriptions, while
                                        // _propName/_order keep only the last sorted entry read;
                                        // the next DoSortEx clears the list down to that one key.
                                        grid.Items.SortDescriptions.Add(new SortDescription(s, o));
                                        _propName = s;
                                        _order = o;
                                    }
                                    // Stops scanning columns once the matching column has been
                                    // handled, on both the normal and the failing path.
                                    break;
                                }
                                catch
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Writes a Filter element holding MisoushinOnly, which OLShinseiIchiransVM reads back from
        /// the user profile, followed by one "col" element per column.
        /// </summary>
        public void SaveInfo(XElement xeleSave)
        {
            if (xeleSave != null)
            {
                OLShinseiIchiranVM vm = this.DataContext as OLShinseiIchiranVM;
                if (vm != null)
                {
                    xeleSave.Add(new XElement("Filter", new XAttribute("MisoushinOnly", vm.MisoushinOnly.ToString())));
                }
                this.saveColnmnInfo(this.ichiran, xeleSave);
            }
        }

        /// <summary>
        /// Saves ActualWidth, the rendered width, rather than the Width setting; each column has
        /// its own try, so a failure on one column does not stop the others.
        /// </summary>
        private void saveColnmnInfo(DataGrid grid, System.Xml.Linq.XElement xeleSave)
        {
            foreach (DataGridColumn col in grid.Columns)
            {
                try
                {
                    XElement xele = new XElement("col",
                        new XAttribute("SortDirection", col.SortDirection.HasValue ? col.SortDirection.Value.ToString() : string.Empty),
                        new XAttribute("SortMemberPath", col.SortMemberPath ?? string.Empty),
                        new XAttribute("Width", col.ActualWidth.ToString()),
                        new XAttribute("DisplayIndex", col.DisplayIndex.ToString()));
                    xeleSave.Add(xele);
                }
                catch
                {
                }
            }
        }

        private void InitMenu()
        {
            // Only the Otsugou list drops the menu entries tagged "no_otsu".
            if (this.ListType == OLShinseiType.Otsugou)
            {
                // Walks backwards so that RemoveAt does not shift the indexes still to be visited.
                for (int i = funcMenu.Items.Count - 1; i >= 0; i--)
                {
                    Control ctrl = funcMenu.Items[i] as Control;
                    if (ctrl != null)
                    {
                        string s = ctrl.Tag as string;
                        if (!string.IsNullOrEmpty(s) && string.Equals(s, "no_otsu"))
                        {
                            funcMenu.Items.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the column table for ListType, falling back to the Otsugou table, and appends one
        /// text column per entry, bound to its path, with a 30-pixel minimum width.
        /// </summary>
        private void InitColumns()
        {
            ObservableCollection<DataGridColumn> col = this.ichiran.Columns;
            colInf[] colInfs;
            switch (ListType)
            {
                case OLShinseiType.Otsugou:
                    colInfs = OtsugouColInfs;
                    break;
                case OLShinseiType.Kyoutaku:
                    colInfs = KyoutakuOolInfs;
                    break;
                case OLShinseiType.SKouken:
                    colInfs = SKoukenOolInfs;
                    break;
                default:
                    colInfs = OtsugouColInfs;
                    break;
            }
            DataGridColumn dgCol;
            foreach (colInf coli in colInfs)
            {
                dgCol = new DataGridTextColumn();
                ((DataGridTextColumn)dgCol).Binding = new Binding(coli.BindingPath);
                dgCol.Header = coli.Header;
                dgCol.MinWidth = 30;
                dgCol.Width = coli.Width;
                col.Add(dgCol);
            }
        }

        /// <summary>
        /// Runs when bound data reaches the grid: reapplies the remembered sort, selects the first
        /// row if the view model has no current unit, then scrolls to the current row.
        /// </summary>
        private void ichiran_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            DoSortEx(this.ichiran, this._propName, this._order);

            OLShinseiIchiranVM vm = this.DataContext as OLShinseiIchiranVM;
            if (vm != null)
            {
                try
                {
                    if (vm.CurrentUnit == null && this.ichiran.Items.Count > 0)
                    {
                        this.ichiran.SelectedIndex = 0;
                    }
                    // CurrentPosition is -1 when there is no current item, and then no scrolling
                    // is done.
                    int indexSel = this.ichiran.Items.CurrentPosition;
                    if (indexSel >= 0)
                    {
                        //最初の項目にスクロールしてから、選択中の項目へスクロールする
                        this.ichiran.UpdateLayout();
                        this.ichiran.ScrollIntoView(this.ichiran.Items[0]);
                        this.ichiran.UpdateLayout();
                        this.ichiran.ScrollIntoView(this.ichiran.Items[indexSel]);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Finds the column whose SortMemberPath matches, shows the sort arrow on it and replaces
        /// the grid's sorting with that single key; nothing happens if no column matches.
        /// </summary>
        private void DoSortEx(DataGrid grid, string propName, ListSortDirection order)
        {
            if (!string.IsNullOrEmpty(propName))
            {
                foreach (DataGridColumn col in grid.Columns)
                {
                    if (string.Equals(col.SortMemberPath, propName))
                    {
                        col.SortDirection = order;
                        DoSort(grid.Items, propName, order);
                        break;
                    }
                }
            }
        }

        private void DoSort(System.Windows.Controls.ItemCollection items, string propName, ListSortDirection order)
        {
            // Clearing first leaves exactly one sort key.
            items.SortDescriptions.Clear();
            items.SortDescriptions.Add(new SortDescription(propName, order));
        }

        /// <summary>
        /// Records the direction the grid is about to apply by flipping the column's current
        /// direction: null or Descending becomes Ascending, and Ascending becomes Descending. The
        /// event is not marked handled, so the grid still sorts, and TargetUpdated later reapplies
        /// these values.
        /// </summary>
        private void ichiran_Sorting(object sender, DataGridSortingEventArgs e)
        {
            try
            {
                DataGridColumn col = e.Column;
                if (col != null)
                {
                    this._propName = col.SortMemberPath;
                    this._order = col.SortDirection.HasValue && col.SortDirection.Value == ListSortDirection.Ascending
                        ? ListSortDirection.Descending : ListSortDirection.Ascending;
                }
            }
            catch
            {
            }
        }

        // 編集ハイパーリンククリックイベント
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            OLShinseiIchiranVM vm = this.DataContext as OLShinseiIchiranVM;
            if (vm != null)
            {
                // The DataGrid itself is passed as the command parameter.
                ICommand cmd = vm.EditCmd;
                if (cmd != null)
                {
                    cmd.Execute(this.ichiran);
                }
            }
        }

        /// <summary>
        /// Counts right-button releases across calls and resets only when it reaches 3, so any
        /// three right-clicks trigger an action, not just three in a row.
        /// </summary>
        private int mouseClickCounter = 0;
        private void TourokuBi_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //右クリック
            if (e.ChangedButton == MouseButton.Right)
            {
                mouseClickCounter++;
                if (mouseClickCounter >= 3)
                {
                    mouseClickCounter = 0;
                    OLShinseiIchiranVM vm = this.DataContext as OLShinseiIchiranVM;
                    TextBlock title = sender as TextBlock;
                    // The sender's name chooses the action: the TextBlock named titleLine
                    // re-registers, and any other TextBlock remakes the list; both run only after
                    // the user answers Yes.
                    if (vm != null && title != null)
                    {
                        //再登録
                        if (string.Equals(title.Name, "titleLine"))
                        {
                            if (System.Windows.MessageBox.Show("選択している送信済み案件を、処理状況一覧に再登録します。" + Environment.NewLine
                                + "注意：ネットワークでご使用の場合、他の端末はアプリケーションを終了してください。"
                                + Environment.NewLine + Environment.NewLine
                                + "再登録を開始してよろしいですか？", "送信済案件再登録確認", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                            {
                                vm.ReRegistAnken(this.ichiran);
                            }
                        }
                        //再作成
                        else
                        {
                            if (System.Windows.MessageBox.Show("表示している登録日の範囲で、リストの再作成を行います。" + Environment.NewLine
                                + "注意：ネットワークでご使用の場合、他の端末はアプリケーションを終了してください。"
                                + Environment.NewLine + Environment.NewLine
                                + "再作成を開始してよろしいですか？", "リスト再作成確認", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                            {
                                vm.RemakeListData();
                            }

                        }
                    }
                }
            }

        }

        /// <summary>
        /// One column definition: header text, binding path and starting width.
        /// </summary>
        private struct colInf
        {
            internal string Header;
            internal string BindingPath;
            internal double Width;

            public colInf(string header, string bindingPath, double width)
            {
                this.Header = header;
                this.BindingPath = bindingPath;
                this.Width = width;
            }
        }

        /// <summary>
        /// Column tables; their order sets the initial column order, which a saved DisplayIndex can
        /// later change.
        /// </summary>
        private static colInf[] OtsugouColInfs = new colInf[]
        {
            new colInf("分類"	,"TetsudukiShurui"	, 45)
            ,new colInf("件名"	,"Kenmei"			, 180)
            ,new colInf("宛先登記所"	,"Toukisyo"	, 180)
            ,new colInf("登録日"	,"TourokuBiV"	, 90)
            ,new colInf("更新日"	,"KoushinBiV"		, 90)
            ,new colInf("メモ"	,"Memo"		, 180)
        };

        private static colInf[] KyoutakuOolInfs = new colInf[]
        {
            new colInf("件名"	,"Kenmei"		, 180)
            ,new colInf("手続"	,"Tetsudukimei"	, 45)
            ,new colInf("供託者"	,"KyoutakushaV"	, 180)
            ,new colInf("供託所"	,"Toukisyo"	, 180)
            ,new colInf("登録日"	,"TourokuBiV"	, 90)
            ,new colInf("更新日"	,"KoushinBiV"	, 90)
            ,new colInf("メモ"	,"Memo"		, 180)
        };

        private static colInf[] SKoukenOolInfs = new colInf[]
        {
            new colInf("件名"	,"Kenmei"		, 180)
            ,new colInf("手続"	,"Tetsudukimei"	, 45)
            ,new colInf("申請人"	,"Shinseinin"	, 180)
            ,new colInf("本人"	,"Honnin"		, 180)
            ,new colInf("登録日"	,"TourokuBiV"	, 90)
            ,new colInf("更新日"	,"KoushinBiV"	, 90)
            ,new colInf("メモ"	,"Memo"		, 180)
        };
    }
}
