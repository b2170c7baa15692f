/*
 * Builds printable receipt-notice pages for cases. Each JuryoVM reads the receipt information from
 * the trace file in a case folder and appends its notice text below the case's own HTML.
 * JuryoCollectionVM gathers these items, exposes them through a collection view and sends every
 * item in the view to the batch print dialog. Font, margins, header and footer come from each
 * item's AnkenRequest.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using HtmlAgilityPack;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.UI.Core.Util;
using Legal.Tokinet.Anken.HtmlPrint;
using Legal.UI.Util.Print.Html;
namespace Legal.Tokinet.Anken.Juryo
{
    /// <summary>
    /// 受領通知（案件フォルダの申請案件トレースの受領情報）
    /// </summary>
    public class JuryoVM : VMBase
    {
        /// <summary>
        /// Read once in the constructor; it is null when the trace has no receipt information, and
        /// JuryoTsuchi turns that into an empty string.
        /// </summary>
        ShinseiAnkenJuryoJoho juryoJoho;

        public JuryoVM(AnkenRequest request)
        {
            this.Anken = request;
            SdsAnkenFolder ankenfolder = SdsAnkenFolder.Open(request.AnkenFolder);
            // The folder and trace are used only here to fetch JuryoJoho and are not kept.
            ShinseiAnkenTrace trace = ShinseiAnkenTrace.CreateFile(ankenfolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
            this.juryoJoho = trace.JuryoJoho;
        }

        public AnkenRequest Anken { get; set; }

        /// <summary>
        /// 受領通知内容（受領情報がなければ空）
        /// </summary>
        public string JuryoTsuchi
        {
            get
            {
                return (juryoJoho == null) ? string.Empty : juryoJoho.JuryoTsuchi;
            }
        }

        /// <summary>
        /// 案件情報の後に受領通知内容を置いたHTML
        /// </summary>
        public string HtmlData
        {
            get
            {
                HtmlDocument hdoc = new HtmlDocument();
                // Computed afresh on each read: the case HTML is parsed, and if it has no body
                // element it is returned as parsed with no notice added.
                hdoc.LoadHtml(Anken.HtmlData);
                HtmlNode node = hdoc.DocumentNode.SelectSingleNode("//body");
                if (node != null)
                {
                    // CRLF is replaced before a lone LF so a Windows break becomes one break tag
                    // and not a stray CR plus a break; for example "a\r\nb" becomes "a<br/>b".
                    string notice = (JuryoTsuchi ?? string.Empty).Replace("\r\n", "<br/>").Replace("\n", "<br/>");
                    HtmlNode p = hdoc.CreateElement("p");
                    p.SetAttributeValue("style", "font-size:" + this.Anken.FontSize.ToString() + "pt; font-family:'" + this.Anken.FontName + "';");
                    p.InnerHtml = notice;
                    // A horizontal rule and then the styled paragraph go at the end of the body,
                    // after everything the case HTML already held.
                    node.AppendChild(hdoc.CreateElement("hr"));
                    node.AppendChild(p);
                }
                return hdoc.DocumentNode.OuterHtml;
            }
        }
    }

    public class JuryoCollectionVM : VMBase
    {
        ObservableCollection<JuryoVM> collection;
        CollectionViewSource collectionView;

        #region コレクション
        public ObservableCollection<JuryoVM> Collection
        {
            get
            {
                if (collection == null)
                {
                    collection = new ObservableCollection<JuryoVM>();
                }
                return collection;
            }
        }
        public ICollectionView CollectionView
        {
            get
            {
                if (this.collectionView == null)
                {
                    this.collectionView = new CollectionViewSource();
                    this.collectionView.Source = this.Collection;
                    // The view is built on first access and positioned on the first item; while
                    // the collection is empty there is no current item.
                    this.collectionView.View.MoveCurrentToFirst();
                }
                return this.collectionView.View;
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
                    printCmd = new RelayCommand(param => this.OnPint(param));
                return printCmd;
            }
        }
        public void OnPint(object parameter)
        {
            using (IkkatuPrintVM vm = new IkkatuPrintVM())
            {
                // Items are taken in view order, so any sort or filter set on the view decides
                // what is printed and in what order.
                foreach (JuryoVM item in this.CollectionView)
                {
                    vm.PrintItems.Add(new HtmlPrintItem()
                    {
                        DocumentText = item.HtmlData,
                        Footer = item.Anken.Footer,
                        Header = item.Anken.Header,
                        MarginLeft = item.Anken.MarginLeft,
                        MarginTop = item.Anken.MarginTop,
                        MarginRight = item.Anken.MarginRight,
                        MarginBottom = item.Anken.MarginBottom
                    });
                }

                IkkatuPrintDialog dialog = new IkkatuPrintDialog();
                dialog.DataContext = vm;

                dialog.ShowDialog();
                // Printed is set only after the user confirms and printing runs; closing the
                // dialog any other way prints nothing and leaves the flag as it was.
                if (dialog.DialogResult == true)
                {
                    vm.Print();
                    this.Printed = true;
                }
            }
        }
        public bool Printed { get; set; }
        #endregion
    }
}
