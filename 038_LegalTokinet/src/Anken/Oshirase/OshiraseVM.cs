/*
 * View models for ShinseiAnkenOshirase notices and their attachments. OshiraseVM exposes one
 * notice's fields and lists attachment file paths obtained through the trace. It renders the
 * notice text, attachment names and issue time above the request's HTML, with a heading chosen by
 * OshiraseKubun. Its commands print that page or open an attachment. OshiraseCollectionVM holds
 * the notices and shows a date-sorted view filtered by its own OshiraseKubun, and its navigation
 * counts only the items that pass the filter.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using HtmlAgilityPack;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using Legal.Tokinet.Anken.HtmlPrint;
using Legal.UI.Util;
using Legal.UI.Util.Print.Html;
namespace Legal.Tokinet.Anken.Oshirase
{
    public class OshiraseVM : VMBase
    {
        /// <summary>
        /// trace is only used to ask whether this notice's OshiraseTsuban has an attachment and
        /// where the expanded files are.
        /// </summary>
        ShinseiAnkenTrace trace;

        ShinseiAnkenOshirase oshirase;


        public OshiraseVM(AnkenRequest request, ShinseiAnkenTrace trace, ShinseiAnkenOshirase oshirase)
        {
            this.Anken = request;
            this.trace = trace;
            this.oshirase = oshirase;
        }

        public int OshiraseKubun
        {
            get
            {
                return oshirase.OshiraseKubun;
            }
        }
        public string OshiraseNaiyo
        {
            get
            {
                return oshirase.OshiraseNaiyo;
            }
        }
        public DateTime? OshiraseNichiji
        {
            get
            {
                return oshirase.OshiraseNichiji;
            }
        }
        /// <summary>
        /// Each read asks the trace again; the answer is not cached here.
        /// </summary>
        public bool IsTempuFileUmu
        {
            get
            {
                return this.trace.HasOshiraseTempu(this.oshirase.OshiraseTsuban);
            }
        }
        ObservableCollection<string> tempuFiles = null;
        /// <summary>
        /// The path list is filled on first read and kept afterwards, so files added to the folder
        /// later do not appear until a new OshiraseVM is made.
        /// </summary>
        public ObservableCollection<string> TempuFiles
        {
            get
            {
                if (tempuFiles == null)
                {
                    tempuFiles = new ObservableCollection<string>();
                    // A notice without an attachment has no OshiraseTempu_N folder to read.
                    if (this.IsTempuFileUmu)
                    {
                        SdsSubmitFolderInfo folder = this.trace.GetOshiraseTempuExpandDirInfo(this.oshirase.OshiraseTsuban);
                        foreach (SdsSubmitFileInfo fileInfo in folder.GetAllFileInfo())
                        {
                            tempuFiles.Add(fileInfo.FullPath);
                        }
                    }
                }
                return tempuFiles;
            }
        }
        public AnkenRequest Anken
        {
            get;
            set;
        }
        /// <summary>
        /// Like the other HTML views, this parses Anken.HtmlData on every read and puts a heading,
        /// the notice paragraph and a rule at the top of the body.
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
                        string tempu = string.Empty;
                        foreach (string file in TempuFiles)
                        {
                            if (string.IsNullOrEmpty(tempu))
                                tempu = "　　" + Path.GetFileName(file);
                            else
                                tempu += "\r\n" + "　　" + Path.GetFileName(file);
                        }
                        if (!string.IsNullOrEmpty(tempu))
                        {
                            // The label line and the trailing blank line are added only when at
                            // least one attachment exists, so a notice without files shows no
                            // attachment section.
                            tempu = "お知らせ添付ファイル：\r\n" + tempu + "\r\n\r\n";
                        }

                        // The Wareki date-time text is converted to full-width characters before
                        // 発行 is appended.
                        string notice = OshiraseNaiyo + "\r\n\r\n" +
                            tempu +
                            StringUtility.HankakuToZenkaku(DateTimeUtility.GetWarekiDateTimeString(OshiraseNichiji)) + "発行";

                        // \r\n is replaced first so each Windows line break becomes one <br/>. The
                        // second Replace then catches lone \n breaks.
                        notice = notice.Replace("\r\n", "<br/>").Replace("\n", "<br/>");

                        // A p element collapses raw line breaks, which is why the text was
                        // converted to <br/> tags just above.
                        HtmlNode div = hdoc.CreateElement("p");
                        div.SetAttributeValue("style", "font-size:" + this.Anken.FontSize.ToString() + "pt; font-family:'" + this.Anken.FontName + "';");
                        div.InnerHtml = notice;
                        node.InsertBefore(hdoc.CreateElement("hr"), node.FirstChild);
                        node.InsertBefore(div, node.FirstChild);

                        HtmlNode sub = hdoc.CreateElement("div");
                        // OshiraseKubun 2 gets a different heading suffix. Every other value,
                        // including 1 and 3, gets the general one.
                        if (OshiraseKubun == 2)
                        {
                            sub.InnerHtml = "<h1 style=\"text-align: center; font-size:" + (Anken.FontSize + 2).ToString() + "pt; font-family:'" + this.Anken.FontName + "';\">" + this.Anken.AnkenMei + "に関する補正のお知らせ</h1>";
                        }
                        else
                        {
                            sub.InnerHtml = "<h1 style=\"text-align: center; font-size:" + (Anken.FontSize + 2).ToString() + "pt; font-family:'" + this.Anken.FontName + "';\">" + this.Anken.AnkenMei + "に関するお知らせ</h1>";
                        }

                        node.InsertBefore(sub, node.FirstChild);
                        return hdoc.DocumentNode.OuterHtml;
                    }
                }
                // If the markup has no body element, the reparsed source is returned without the
                // notice block.
                return hdoc.DocumentNode.OuterHtml;
            }
        }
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
        /// This prints only this notice's page, with the request's header, footer and margins.
        /// Nothing prints unless the dialog returns true.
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
                if (dialog.DialogResult == true)
                {
                    vm.Print();
                }
            }
        }
        #endregion

        #region Action -添付ファイルを開く
        ICommand tempuCmd;
        public ICommand TempuCmd
        {
            get
            {
                if (tempuCmd == null)
                    tempuCmd = new RelayCommand(param => this.OnTempu(param));
                return tempuCmd;
            }
        }
        /// <summary>
        /// The parameter is expected to be one of the TempuFiles paths. Process.Start opens it with
        /// the shell's default handler.
        /// </summary>
        public void OnTempu(object parameter)
        {
            try
            {
                string filepath = parameter as string;
                // A null or non-string parameter, or a failed launch, ends in the empty catch, so
                // the command silently does nothing.
                Process.Start(filepath);
            }
            catch
            {
            }
        }
        #endregion
    }

    /// <summary>
    /// Unlike NofuCollectionVM, this collection sets no Parent on its items. It adds a filter on
    /// OshiraseKubun, so its numbering follows the filtered view rather than the raw collection.
    /// </summary>
    public class OshiraseCollectionVM : VMBase
    {
        ObservableCollection<OshiraseVM> collection;
        CollectionViewSource collectionView;

        /// <summary>
        /// The filter reads this value each time it tests an item. Set it before CollectionView is
        /// first read so that the first filtering uses it.
        /// </summary>
        public int OshiraseKubun { get; set; }
        #region コレクション
        public ObservableCollection<OshiraseVM> Collection
        {
            get
            {
                if (collection == null)
                {
                    collection = new ObservableCollection<OshiraseVM>();
                }
                return collection;
            }
        }
        /// <summary>
        /// The view is built on first read, sorted by OshiraseNichiji newest first, and filtered
        /// through ViewFilter before the first item is selected.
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
                        new SortDescription("OshiraseNichiji", ListSortDirection.Descending));
                    this.collectionView.View.Filter += new Predicate<object>(this.ViewFilter);
                    this.collectionView.View.MoveCurrentToFirst();
                    OnPropertyChanged("IsPrev");
                    OnPropertyChanged("IsNext");
                    OnPropertyChanged("CurrentNo");
                }
                return this.collectionView.View;
            }
        }
        /// <summary>
        /// An item passes when its OshiraseKubun equals the collection's, with one extra case: a
        /// kubun-1 collection also shows kubun-3 items. So a kubun-1 collection shows 1 and 3, a
        /// kubun-2 collection shows only 2, and a kubun-3 collection shows only 3.
        /// </summary>
        private bool ViewFilter(object value)
        {
            try
            {
                OshiraseVM vm = value as OshiraseVM;
                if (vm == null)
                    return false;
                if (vm.OshiraseKubun == 3 && this.OshiraseKubun == 1)
                    return true;
                if (vm.OshiraseKubun != this.OshiraseKubun)
                    return false;
            }
            catch
            {
            }
            return true;
        }
        #endregion

        #region ナビゲーション

        /// <summary>
        /// The view is enumerated to count only filtered items. With 5 notices of which 2 pass,
        /// MaxNo is 2.
        /// </summary>
        public int MaxNo
        {
            get
            {
                return this.CollectionView.OfType<object>().Count();
            }
        }
        /// <summary>
        /// This is one-based for display and uses the filtered count, so it reads 0 when every item
        /// is filtered out.
        /// </summary>
        public int CurrentNo
        {
            get
            {
                if (this.MaxNo == 0)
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
        /// Both checks use the filtered count, so the last visible item disables Next even when
        /// hidden items remain in Collection.
        /// </summary>
        public bool IsNext
        {
            get
            {
                if (this.MaxNo == 0 ||
                    this.CollectionView.CurrentPosition == this.MaxNo - 1)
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
        /// The three properties are raised after moving so bound controls re-read the position.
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
