/*
 * Holds a set of form view models and prints them as one batch. Collection and its CollectionView
 * are created on first use and then reused. PrintCmd calls OnPint, which turns each entry into an
 * HTML print item and opens the batch print dialog. Printing happens only after that dialog
 * returns true.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using Legal.Tokinet.Anken.HtmlPrint;
using Legal.UI.Util.Print.Html;

namespace Legal.Tokinet.Anken.Yoshiki
{
    public class YoshikiCollectionVM : VMBase
    {
        private ObservableCollection<YoshikiVM> _collection = null;
        private CollectionViewSource _collectionView = null;
        private ICommand _printCmd = null;
        /// <summary>
        /// Created on first read, so the getter never returns null.
        /// </summary>
        public ObservableCollection<YoshikiVM> Collection
        {
            get
            {
                if (this._collection == null)
                {
                    this._collection = new ObservableCollection<YoshikiVM>();
                }
                return this._collection;
            }
        }
        public ICollectionView CollectionView
        {
            get
            {
                if (this._collectionView == null)
                {
                    this._collectionView = new CollectionViewSource();
                    // Binds to the backing field, so Collection must have been read once before
                    // this first read; otherwise the view is built over a null source and stays
                    // that way.
                    this._collectionView.Source = this._collection;
                    // Makes the first entry current as soon as the view exists.
                    this._collectionView.View.MoveCurrentToFirst();
                }
                return this._collectionView.View;
            }
        }

        public ICommand PrintCmd
        {
            get
            {
                if (this._printCmd == null)
                {
                    this._printCmd = new RelayCommand(OnPint);
                }
                return this._printCmd;
            }
        }
        /// <summary>
        /// Each item takes its HTML from the entry and its header, footer and four margins from
        /// that entry's case request. The print view model is disposed after the dialog closes,
        /// whether or not printing ran.
        /// </summary>
        public void OnPint(object parameter)
        {
            using (IkkatuPrintVM vm = new IkkatuPrintVM()) 
            {
                // Walks the view, so the view's order decides the print order.
                foreach (YoshikiVM item_shinsei in this.CollectionView)
                {
                    HtmlPrintItem print_item = new HtmlPrintItem();
                    print_item.DocumentText = item_shinsei.HtmlData;
                    print_item.Footer = item_shinsei.Anken.Footer;
                    print_item.Header = item_shinsei.Anken.Header;
                    print_item.MarginLeft = item_shinsei.Anken.MarginLeft;
                    print_item.MarginTop = item_shinsei.Anken.MarginTop;
                    print_item.MarginRight = item_shinsei.Anken.MarginRight;
                    print_item.MarginBottom = item_shinsei.Anken.MarginBottom;
                    vm.PrintItems.Add(print_item);
                }
                IkkatuPrintDialog dialog = new IkkatuPrintDialog();
                dialog.DataContext = vm;
                dialog.ShowDialog();
                // DialogResult is nullable; only an explicit true prints.
                if (dialog.DialogResult == true)
                {
                    vm.Print();
                }
            }
            
        }


    }
}
