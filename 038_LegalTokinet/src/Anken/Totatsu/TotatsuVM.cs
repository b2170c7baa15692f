/*
 * View models for ShinseiAnkenTotatsuJoho entries that are printed from a file. TotatsuVM pairs
 * one entry with the path of its document. TotatsuCollectionVM prints every item in its view as
 * one batch job and records whether that job went through.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using Legal.Tokinet.Anken.HtmlPrint;
using Legal.UI.Util.Print.Html;
namespace Legal.Tokinet.Anken.Totatsu
{
    /// <summary>
    /// Exposes the entry's date and UketsukeKekka, plus the document path as a Uri for printing.
    /// </summary>
    public class TotatsuVM : VMBase
    {
        ShinseiAnkenTotatsuJoho shinseiAnkenTotatsuJoho;

        string filepath = string.Empty;
        public TotatsuVM(AnkenRequest request, Legal.FENROBEX.Tokinet.DataModel.ShinseiAnkenTotatsuJoho shinseiAnkenTotatsuJoho, string filepath)
        {
            this.Anken = request;
            this.filepath = filepath;
            this.shinseiAnkenTotatsuJoho = shinseiAnkenTotatsuJoho;
        }
        public DateTime? TotatsuNichiji
        {
            get{
                return shinseiAnkenTotatsuJoho.TotatsuNichiji;
            }
        }
        /// <summary>
        /// A new Uri is built from filepath on every read, so the path must be absolute for the Uri
        /// constructor to accept it.
        /// </summary>
        public Uri TotatsuTsuchi
        {
            get{
                return new Uri(filepath);
            }
        }
        public int UketsukeKekka
        {
            get{
                return shinseiAnkenTotatsuJoho.UketsukeKekka;
            }
        }
        public AnkenRequest Anken { get; set; }
    }


    /// <summary>
    /// There is no sorting, filtering or navigation here. The view only exists so OnPint can walk
    /// the items in view order.
    /// </summary>
    public class TotatsuCollectionVM : VMBase
    {
        ObservableCollection<TotatsuVM> collection;
        CollectionViewSource collectionView;

        #region コレクション
        public ObservableCollection<TotatsuVM> Collection
        {
            get
            {
                if (collection == null)
                {
                    collection = new ObservableCollection<TotatsuVM>();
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
                    this.collectionView.Source = this.collection;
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
        /// <summary>
        /// Every item in the view goes into the same print job as a Uri-based HtmlPrintItem, using
        /// that item's own request header, footer and margins.
        /// </summary>
        public void OnPint(object parameter)
        {
            using (IkkatuPrintVM vm = new IkkatuPrintVM())
            {
                foreach (TotatsuVM item in this.CollectionView)
                {
                    vm.PrintItems.Add(new HtmlPrintItem()
                    {
                        Uri = item.TotatsuTsuchi,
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
                if (dialog.DialogResult == true)
                {
                    vm.Print();
                    // Printed becomes true only after a confirmed print. A cancelled dialog leaves
                    // it unchanged, and nothing here resets it to false.
                    this.Printed = true;
                }
            }
        }
        public bool Printed { get; set; }
        #endregion

    }
}
