/*
 * Defines two view models. One renders a single notice's text into an embedded HTML template and
 * saves the result into its own temp folder. The other prints every item of a collection through
 * one batch print dialog. Each MishikkouVM creates a unique folder under the temp path when it is
 * constructed and deletes it in its finalizer. Printing walks the collection view and builds each
 * print item from that item's saved file URI and its request's header, footer and margins. It
 * prints, and sets Printed, only when the dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HtmlAgilityPack;
using System.Reflection;
using System.IO;
using JalsaLia.Util;
using Legal.Tokinet.Anken.HtmlPrint;

namespace Legal.Tokinet.Anken.Mishikkou
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Windows.Data;
    using HtmlAgilityPack;
    using Legal.FENROBEX.Tokinet.DataModel;
    using Legal.Tokinet.Anken.Shinsei;
    using Legal.UI.Util.Print.Html;
    using JalsaLia.UI.Core.Util;

    // ---------------------------------------------------------------------

    public class MishikkouVM : VMBase
    {
        /// <summary>
        /// Creates the work folder right away, so building an instance already touches the disk.
        /// </summary>
        public MishikkouVM(AnkenRequest request, ShinseiAnkenOshirase oshirase)
        {
            Anken = request;
            _oshirase = oshirase;
            _workFolder = GetTempFolder();
        }

        /// <summary>
        /// Runs only when the garbage collector finalises the object; a recursive delete that
        /// fails, for example on a locked file, is ignored and the folder stays.
        /// </summary>
        ~MishikkouVM()
        {
            if (!string.IsNullOrEmpty(_workFolder))
            {
                try
                {
                    Directory.Delete(_workFolder, true);
                }
                catch { }
            }
        }

        string _workFolder = string.Empty;
        public string WorkFolder
        {
            get
            {
                return _workFolder;
            }
        }

        /// <summary>
        /// A new GUID per call gives each instance its own folder, e.g.
        /// &lt;temp&gt;\Legal\&lt;guid&gt;, so two items never overwrite each other's
        /// mishikkou.html.
        /// </summary>
        static string GetTempFolder()
        {
            string path = Path.Combine(Path.Combine(Path.GetTempPath(), "Legal"), (Guid.NewGuid().ToString()));
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        ShinseiAnkenOshirase _oshirase;

        public AnkenRequest Anken
        {
            set;
            get;
        }

        /// <summary>
        /// Every read re-renders and overwrites mishikkou.html, then returns its file URI; any
        /// failure during rendering or saving returns null instead.
        /// </summary>
        public System.Uri TemporaryPath
        {
            get
            {
                try
                {
                    string filename = Path.Combine(_workFolder, "mishikkou.html");
                    HtmlDocument html = Html;
                    html.Save(filename);
                    return new System.Uri(filename);
                }
                catch { }
                return null;
            }
        }

        /// <summary>
        /// Parses HtmlData again on each read, so callers get a fresh document every time.
        /// </summary>
        public HtmlDocument Html
        {
            get
            {
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(HtmlData);
                return doc;
            }
        }

        public string HtmlData
        {
            get
            {
                HtmlDocument doc = new HtmlDocument();
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                // The name must match the embedded resource's full manifest name, which is the
                // namespace path plus the file name.
                using (var stream = myAssembly.GetManifestResourceStream("Legal.Tokinet.Anken.Mishikkou.mishikkou.html"))
                {
                    doc.Load(stream, Encoding.UTF8);
                }
                if (doc.DocumentNode != null)
                {
                    HtmlNode node = doc.DocumentNode.SelectSingleNode("//body");
                    if (node != null)
                    {
                        // The leading // searches from the document root, not only inside body,
                        // and takes the first element that carries an id attribute.
                        HtmlNode node2 = node.SelectSingleNode("//@id");
                        if (node2 != null)
                        {
                            string html = _oshirase.OshiraseNaiyo;
                            // Text with no "<br" of any case is treated as plain text: "A\r\nB C"
                            // becomes "A<br/>B&nbsp;C". \r\n is replaced before \n so a CRLF
                            // yields one break and no stray \r.
                            if (html.IndexOf("<br", 0, StringComparison.OrdinalIgnoreCase) < 0)
                            {
                                html = html.Replace("\r\n", "<br/>").Replace("\n", "<br/>").Replace(" ", "&nbsp;");
                            }
                            node2.InnerHtml = html;
                        }
                        // If no element has an id, the template is returned unchanged.
                        return doc.DocumentNode.OuterHtml;
                    }
                }
                return "";
            }
        }
    }

    // ---------------------------------------------------------------------

    public class MishikkouCollectionVM : VMBase
    {
        /// <summary>
        /// Created lazily; items added here appear in CollectionView because the view wraps this
        /// same instance.
        /// </summary>
        ObservableCollection<MishikkouVM> _collection;
        public ObservableCollection<MishikkouVM> Collection
        {
            get
            {
                if (_collection == null)
                {
                    _collection = new ObservableCollection<MishikkouVM>();
                }
                return _collection;
            }
        }

        CollectionViewSource _collectionView;
        public ICollectionView CollectionView
        {
            get
            {
                if (_collectionView == null)
                {
                    // Built once over whatever _collection holds at that moment; later reads reuse
                    // that view.
                    _collectionView = new CollectionViewSource();
                    _collectionView.Source = _collection;
                    // 最初の項目が選択されるように
                    _collectionView.View.MoveCurrentToFirst();
                }
                return _collectionView.View;
            }
        }

        ICommand _printCmd;
        public ICommand PrintCmd
        {
            get
            {
                if (_printCmd == null)
                {
                    _printCmd = new RelayCommand(OnPint);
                }
                return _printCmd;
            }
        }
        /// <summary>
        /// Iterates the view rather than the raw collection, so any sort or filter on the view
        /// decides the order and membership. Reading TemporaryPath writes each item's file before
        /// the dialog opens, and the using block disposes the print view model afterwards.
        /// </summary>
        public void OnPint(object parameter)
        {
            using (var vm = new IkkatuPrintVM())
            {
                foreach (MishikkouVM item in this.CollectionView)
                {
                    vm.PrintItems.Add(new HtmlPrintItem()
                    {
                        Uri = item.TemporaryPath,
                        Footer = item.Anken.Footer,
                        Header = item.Anken.Header,
                        MarginLeft = item.Anken.MarginLeft,
                        MarginTop = item.Anken.MarginTop,
                        MarginRight = item.Anken.MarginRight,
                        MarginBottom = item.Anken.MarginBottom,
                    });
                }
                IkkatuPrintDialog dlg = new IkkatuPrintDialog();
                dlg.DataContext = vm;
                dlg.ShowDialog();
                // A null or false DialogResult skips printing, so Printed is set only after
                // vm.Print runs.
                if (dlg.DialogResult.GetValueOrDefault(false) == true)
                {
                    vm.Print();
                    this.Printed = true;
                }
            }
        }

        public bool Printed { set; get; }
    }
}
