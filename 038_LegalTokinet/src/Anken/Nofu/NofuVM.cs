/*
 * View models that show ShinseiAnkenNofuJoho records, one at a time or as a list. NofuVM exposes
 * one record's fields read-only. It renders them as a text block placed above the request's own
 * HTML, and its commands call WebPayment, print that page or open a print-option dialog.
 * NofuCollectionVM owns the NofuVM items and sets each item's Parent when it is added or removed.
 * It also exposes a sorted view with previous/next navigation. IsNofuCmd reads the parent's sorted
 * view, so an item must be in a NofuCollectionVM's Collection before that property is read.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using HtmlAgilityPack;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using Legal.Tokinet.Anken.HtmlPrint;
using Legal.UI.Util;
using Legal.UI.Util.Print.Html;
namespace Legal.Tokinet.Anken.Nofu
{
    public class NofuVM : VMBase
    {
        /// <summary>
        /// nofu supplies almost every displayed value and response supplies only ActionDate. nofu
        /// and trace together are what OnNofu hands to WebPayment.
        /// </summary>
        ShinseiAnkenNofuJoho nofu;
        ShinseiAnkenTrace trace;
        ShinseiAnkenNofuJohoResponse response;
        /// <summary>
        /// This is the order key given by the creator. The parent view sorts on it descending, and
        /// IsNofuCmd matches items by it, so distinct items should carry distinct numbers.
        /// </summary>
        int sort;
        public NofuVM(AnkenRequest request, ShinseiAnkenTrace trace, ShinseiAnkenNofuJohoResponse response, ShinseiAnkenNofuJoho nofu, int sort)
        {
            this.Anken = request;
            this.trace = trace;
            this.nofu = nofu;
            this.response = response;
            this.sort = sort;
        }
        /// <summary>
        /// NofuCollectionVM sets this when the item enters its Collection and clears it on removal.
        /// IsNofuCmd dereferences it without a null check.
        /// </summary>
        internal NofuCollectionVM Parent { get; set; }
        public int SortNumber
        {
            get { return this.sort; }
        }
        public DateTime? ActionDate
        {
            get { return response.ActionDate; }
        }
        public string KakuninBango
        {
            get { return nofu.KakuninBango; }
        }
        public string NofuBango
        {
            get { return nofu.NofuBango; }
        }
        public decimal? Nofugaku
        {
            get { return nofu.NofuGaku; }
        }
        public DateTime? NofuJohoHakkoNichiji
        {
            get { return nofu.NofuJohoHakkoNichiji; }
        }
        public int NofuJokyo
        {
            get { return nofu.NofuJokyo; }
        }
        public DateTime? NofuKikanSaishuNengappi
        {
            get { return nofu.NofuKikanSaishuNengappi; }
        }
        public DateTime? NofuNichiji
        {
            get { return nofu.NofuNichiji; }
        }
        public string ShunoKikanBango
        {
            get { return nofu.ShunoKikanBango; }
        }
        public AnkenRequest Anken
        {
            get;
            set;
        }
        /// <summary>
        /// Each read parses Anken.HtmlData afresh and returns new markup, so the prepended block is
        /// never stored and never stacks up across reads.
        /// </summary>
        public string HtmlData
        {
            get
            {

                HtmlAgilityPack.HtmlDocument hdoc = new HtmlAgilityPack.HtmlDocument();
                hdoc.LoadHtml(Anken.HtmlData);
                if (hdoc.DocumentNode != null)
                {
                    HtmlAgilityPack.HtmlNode node = hdoc.DocumentNode.SelectSingleNode("//body");
                    if (node != null)
                    {
                        string notice = string.Empty;

                        // The full-width spaces pad every label to nine characters so the colons
                        // line up. For example, 納付者 (3) gets 6 pads and 収納機関番号 (6) gets 3. A null
                        // Nofugaku concatenates as an empty string.
                        notice = "納付状況\u3000\u3000\u3000\u3000\u3000：" + SyoriJokyoUtility.GetNofuJokyoString(NofuJokyo) + "\r\n";
                        notice += "発行日時\u3000\u3000\u3000\u3000\u3000：" + DateTimeUtility.GetWarekiDateTimeString(NofuJohoHakkoNichiji) + "\r\n";
                        notice += "収納機関番号\u3000\u3000\u3000：" + ShunoKikanBango + "\r\n";
                        notice += "納付番号\u3000\u3000\u3000\u3000\u3000：" + NofuBango + "\r\n";
                        notice += "確認番号\u3000\u3000\u3000\u3000\u3000：" + KakuninBango + "\r\n";
                        notice += "納付者\u3000\u3000\u3000\u3000\u3000\u3000：" + Anken.Nofusya + "\r\n";
                        notice += "納付額\u3000\u3000\u3000\u3000\u3000\u3000：" + Nofugaku + "\r\n";
                        notice += "納付期間最終年月日：" + DateTimeUtility.GetWarekiDateString(NofuKikanSaishuNengappi) + "\r\n";
                        // The receipt-date line is added only when NofuJokyo is 2. For any other
                        // status the block ends at the last-date line.
                        if (NofuJokyo == 2)
                            notice += "領収年月日\u3000\u3000\u3000\u3000：" + DateTimeUtility.GetWarekiDateString(NofuNichiji) + "\r\n";

                        // A pre element keeps the \r\n breaks as written, so unlike the notice
                        // view no <br/> conversion is needed.
                        HtmlNode div = hdoc.CreateElement("pre");
                        div.SetAttributeValue("style", "font-size:" + this.Anken.FontSize.ToString() + "pt; font-family:'" + this.Anken.FontName + "';");
                        div.InnerHtml = notice;
                        // Each InsertBefore(FirstChild) puts its node at the very top. So hr, then
                        // pre, then the heading div end up in reverse order: heading, pre, hr,
                        // original body content.
                        node.InsertBefore(hdoc.CreateElement("hr"), node.FirstChild);
                        node.InsertBefore(div, node.FirstChild);

                        HtmlNode sub = hdoc.CreateElement("div");
                        // The heading is 2pt larger than the body text. For example, a FontSize of
                        // 10 gives 12pt.
                        sub.InnerHtml = "<h1 style=\"text-align: center; font-size:" + (Anken.FontSize + 2).ToString() + "pt; font-family:'" + this.Anken.FontName + "';\">電子納付情報</h1>";
                        node.InsertBefore(sub, node.FirstChild);
                        return hdoc.DocumentNode.OuterHtml;
                    }
                }
                // Without a body element, nothing is added and the reparsed source markup is
                // returned as is.
                return hdoc.DocumentNode.OuterHtml;
            }
        }
        #region Action - 納付する
        /// <summary>
        /// This is true only for an item whose NofuJokyo is 1 that is also first in the parent's
        /// sorted view. With SortNumbers 1, 2 and 3 the view order is 3, 2, 1, so only item 3 can
        /// qualify.
        /// </summary>
        public bool IsNofuCmd
        {
            get
            {
                if (NofuJokyo != 1)
                    return false;

                int i = 0;
                foreach (NofuVM vm in this.Parent.CollectionView)
                {
                    // The loop stops before looking at the second element, so only the view's
                    // first item is ever compared.
                    if (i++ > 0)
                        break;
                    if (vm.SortNumber == this.SortNumber)
                        return true;
                }
                return false;
            }
        }
        ICommand nofuCmd;
        /// <summary>
        /// The command is created on first read and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        public ICommand NofuCmd
        {
            get
            {
                if (nofuCmd == null)
                    nofuCmd = new RelayCommand(param => this.OnNofu(param));
                return nofuCmd;
            }
        }
        /// <summary>
        /// Any exception from WebPayment is shown to the user as a message box and goes no further.
        /// </summary>
        public void OnNofu(object parameter)
        {
            try
            {
                WebPayment.LaunchWebPaymentSite(this.trace, this.nofu);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "納付");
            }
        }
        #endregion

        #region Action - 印刷
        ICommand printCmd;
        public ICommand PrintCmd
        {
            get
            {
                if (printCmd == null)
                    printCmd = new RelayCommand(param => this.OnPrint(param));
                return printCmd;
            }
        }
        /// <summary>
        /// The page is sent as a single HtmlPrintItem with the request's header, footer and
        /// margins. The using block disposes the print view model whether or not printing happens.
        /// </summary>
        public void OnPrint(object parameter)
        {
            using (IkkatuPrintVM vm = new IkkatuPrintVM())
            {
                vm.PrintItems.Add(new HtmlPrintItem()
                {
                    DocumentText = this.HtmlData,
                    Header = this.Anken.Header,
                    Footer = this.Anken.Footer,
                    MarginLeft = this.Anken.MarginLeft,
                    MarginTop = this.Anken.MarginTop,
                    MarginRight = this.Anken.MarginRight,
                    MarginBottom = this.Anken.MarginBottom
                });

                IkkatuPrintDialog dialog = new IkkatuPrintDialog();
                dialog.Title = "印刷";
                dialog.DataContext = vm;

                dialog.ShowDialog();
                // ShowDialog is modal, so the result is already set here. Cancel or close leaves
                // it false or null and nothing prints.
                if (dialog.DialogResult == true)
                {
                    vm.Print();
                }
            }
        }
        #endregion

        #region Action - 印刷オプション
        ICommand editCmd;
        public ICommand EditCmd
        {
            get
            {
                if (editCmd == null)
                    editCmd = new RelayCommand(param => this.OnEdit(param));
                return editCmd;
            }
        }
        /// <summary>
        /// Init runs before the view model becomes the dialog's DataContext, so the dialog binds to
        /// prepared values.
        /// </summary>
        public void OnEdit(object parameter)
        {
            NofuPrintVM vm = new NofuPrintVM(this);
            vm.Init();
            NofuPrintEditDialog dialog = new NofuPrintEditDialog();
            dialog.DataContext = vm;
            dialog.ShowDialog();
        }
        #endregion
    }

    /// <summary>
    /// Holds NofuVM items and keeps each item's Parent link current. It exposes them through one
    /// lazily built, sorted view whose current position drives the numbering and the previous/next
    /// commands.
    /// </summary>
    public class NofuCollectionVM : VMBase
    {
        ObservableCollection<NofuVM> collection;
        CollectionViewSource collectionView;
        #region コレクション
        /// <summary>
        /// The CollectionChanged handler is hooked once, when the collection is first created, so
        /// every later Add or Remove passes through EventCollectionChanged.
        /// </summary>
        public ObservableCollection<NofuVM> Collection
        {
            get
            {
                if (collection == null)
                {
                    collection = new ObservableCollection<NofuVM>();
                    collection.CollectionChanged += new NotifyCollectionChangedEventHandler(this.EventCollectionChanged);
                }
                return collection;
            }
        }
        /// <summary>
        /// New items get this collection as Parent and removed items get null. A Replace event
        /// carries both lists, so the outgoing item is cleared and the incoming one set.
        /// </summary>
        void EventCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (NofuVM vm in e.NewItems)
                {
                    vm.Parent = this;
                }
            }
            if (e.OldItems != null)
            {
                foreach (NofuVM vm in e.OldItems)
                {
                    vm.Parent = null;
                }
            }
        }
        /// <summary>
        /// The view is built once and sorted by SortNumber, then ActionDate, then
        /// NofuJohoHakkoNichiji, all descending. Later dates only break ties between equal
        /// SortNumbers.
        /// </summary>
        public ICollectionView CollectionView
        {
            get
            {
                if (this.collectionView == null)
                {
                    this.collectionView = new CollectionViewSource();
                    this.collectionView.Source = this.collection;
                    this.collectionView.SortDescriptions.Add(
                        new SortDescription("SortNumber", ListSortDirection.Descending));
                    this.collectionView.SortDescriptions.Add(
                        new SortDescription("ActionDate", ListSortDirection.Descending));
                    this.collectionView.SortDescriptions.Add(
                        new SortDescription("NofuJohoHakkoNichiji", ListSortDirection.Descending));

                    // Selecting the first item and raising the three navigation properties makes
                    // bound controls reflect the new view straight away.
                    this.collectionView.View.MoveCurrentToFirst();
                    OnPropertyChanged("IsPrev");
                    OnPropertyChanged("IsNext");
                    OnPropertyChanged("CurrentNo");
                }
                return this.collectionView.View;
            }
        }
        #endregion

        #region ナビゲーション

        public int MaxNo
        {
            get
            {
                return this.Collection.Count;
            }
        }
        /// <summary>
        /// CurrentNo is one-based for display: position 0 shows as 1. An empty collection shows 0.
        /// </summary>
        public int CurrentNo
        {
            get
            {
                if (this.Collection.Count == 0)
                    return 0;
                return this.CollectionView.CurrentPosition + 1;
            }
        }
        public bool IsPrev
        {
            get
            {
                if (this.CollectionView.CurrentPosition == 0)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// With 3 items, position 2 is the last, so IsNext is false there. An empty collection also
        /// returns false.
        /// </summary>
        public bool IsNext
        {
            get
            {
                if (this.Collection.Count == 0 ||
                    this.CollectionView.CurrentPosition == this.Collection.Count - 1)
                    return false;
                return true;
            }
        }
        ICommand prevCmd;
        public ICommand PrevCmd
        {
            get
            {
                if (prevCmd == null)
                    prevCmd = new RelayCommand(param => this.OnPrev(param));
                return prevCmd;
            }
        }
        /// <summary>
        /// Moving first and then raising the three properties lets the buttons and the counter
        /// re-read the new position.
        /// </summary>
        public void OnPrev(object parameter)
        {
            this.CollectionView.MoveCurrentToPrevious();
            OnPropertyChanged("IsPrev");
            OnPropertyChanged("IsNext");
            OnPropertyChanged("CurrentNo");
        }
        ICommand nextCmd;
        public ICommand NextCmd
        {
            get
            {
                if (nextCmd == null)
                    nextCmd = new RelayCommand(param => this.OnNext(param));
                return nextCmd;
            }
        }
        public void OnNext(object parameter)
        {
            this.CollectionView.MoveCurrentToNext();
            OnPropertyChanged("IsPrev");
            OnPropertyChanged("IsNext");
            OnPropertyChanged("CurrentNo");
        }
        #endregion
    }

}
