/*
 * Holds the official documents of a case and prints them: either every document in the list or
 * only the view's current one. Each document prints as its PDF files, followed, when asked, by a
 * page with the signature verification result. Before such a page is built, documents without a
 * stored result are verified online with a password the user enters, and any refusal or error
 * stops the whole print. The verification page layout comes from a template file that
 * KenshouEditCmd lets the user edit and save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using Legal.G2Bridge.G2ENV;
using Legal.Tokinet.Anken.HtmlPrint;
using Legal.Tokinet.Anken.Kobunsho.Kenshou;
using Legal.UI.Util.Print.Html;

namespace Legal.Tokinet.Anken.Kobunsho
{
    /// <summary>
    /// 案件の公文書の一覧。CollectionView の現在の項目が選ばれた公文書。
    /// </summary>
    public class KobunshoCollectionVM : VMBase
    {
        ObservableCollection<KobunshoVM> collection;
        CollectionViewSource collectionView;

        public KobunshoCollectionVM()
        {
            // Any value other than complete, unknown included, prints only the selected document.
            this.Type = KobunshoType.unknown;
        }

        /// <summary>
        /// 印刷の種別：complete（完了文書）は一覧のすべての公文書、ほかは選ばれた公文書を印刷する
        /// </summary>
        public KobunshoType Type { get; set; }

        #region コレクション
        public ObservableCollection<KobunshoVM> Collection
        {
            get
            {
                if (collection == null)
                {
                    collection = new ObservableCollection<KobunshoVM>();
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
                    this.collectionView.View.MoveCurrentToFirst();
                }
                return this.collectionView.View;
            }
        }
        #endregion

        /// <summary>
        /// データセットのフォルダ名が targetFolder のフォルダ名と同じ公文書を選ぶ
        /// </summary>
        public void SelectKobunsho(string targetFolder)
        {
            // Trailing slashes are trimmed so the last folder name is taken even from a path
            // ending in a separator; for example C:\case\Data01\ gives Data01. Matching ignores
            // case, and with no match the current item stays as it was.
            string name = Path.GetFileName(targetFolder.TrimEnd('\\', '/'));
            KobunshoVM item = this.Collection.FirstOrDefault(x => string.Equals(x.DirectoryName, name, StringComparison.OrdinalIgnoreCase));
            if (item != null)
            {
                this.CollectionView.MoveCurrentTo(item);
            }
        }

        private bool _printKensyouNaiyou;
        /// <summary>
        /// 公文書に電子署名検証結果を添えて印刷するか
        /// </summary>
        public bool PrintKensyouNaiyou
        {
            get { return _printKensyouNaiyou; }
            set
            {
                _printKensyouNaiyou = value;
                OnPropertyChanged("PrintKensyouNaiyou");
            }
        }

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
            List<KobunshoVM> items = new List<KobunshoVM>();
            // complete reads the source collection directly, so a sort or filter on the view does
            // not change what is printed; otherwise at most one item, the current one, is taken.
            if (this.Type == KobunshoType.complete)
            {
                items.AddRange(this.Collection);
            }
            else if (this.CollectionView.CurrentItem is KobunshoVM)
            {
                items.Add((KobunshoVM)this.CollectionView.CurrentItem);
            }

            KenshouTemplate template = null;
            // Verification happens before the print dialog opens, so results saved by Verify are
            // in the trace when GetKenshouHtml reads them. The first document that is cancelled or
            // fails ends the method with nothing printed.
            if (this.PrintKensyouNaiyou)
            {
                template = new KenshouTemplate();
                template.Load(G2ConnectionPath.KenshouTemplateFilePath);
                foreach (KobunshoVM item in items)
                {
                    if (item.NeedsVerify && !Verify(item))
                    {
                        return;
                    }
                }
            }

            using (IkkatuPrintVM vm = new IkkatuPrintVM())
            {
                foreach (KobunshoVM item in items)
                {
                    foreach (KobunshoFileVM file in item.Files)
                    {
                        // Each PDF becomes its own print item loaded from a file URI, and the
                        // verification page, when made, follows that document's files.
                        vm.PrintItems.Add(new HtmlPrintItem() { Uri = new Uri(file.FilePath) });
                    }
                    if (template != null)
                    {
                        vm.PrintItems.Add(new HtmlPrintItem()
                        {
                            DocumentText = item.GetKenshouHtml(template),
                            Footer = item.Anken.Footer,
                            Header = item.Anken.Header,
                            MarginLeft = item.Anken.MarginLeft,
                            MarginTop = item.Anken.MarginTop,
                            MarginRight = item.Anken.MarginRight,
                            MarginBottom = item.Anken.MarginBottom
                        });
                    }
                }
                // With no current item, or only documents with no PDF and no verification page,
                // the method returns without showing the dialog.
                if (vm.PrintItems.Count == 0)
                {
                    return;
                }

                IkkatuPrintDialog dialog = new IkkatuPrintDialog();
                dialog.DataContext = vm;

                dialog.ShowDialog();
                // Printed turns true only when the user confirms the dialog.
                if (dialog.DialogResult == true)
                {
                    vm.Print();
                    this.Printed = true;
                }
            }
        }
        public bool Printed { get; set; }

        /// <summary>
        /// 検証結果の無い公文書を、申請者IDのパスワードを聞いて検証する。やめたか失敗したら false。
        /// </summary>
        private bool Verify(KobunshoVM item)
        {
            PasswordDialog dialog = new PasswordDialog();
            dialog.Title = "公文書の検証（" + item.Anken.UserID + "）";
            // Closing or cancelling the password dialog counts as failure, so the caller stops
            // printing.
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            try
            {
                item.Verify(dialog.Password.Password);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "公文書");
                return false;
            }
        }
        #endregion

        #region Action - 検証結果の書式
        ICommand kenshouEditCmd;
        public ICommand KenshouEditCmd
        {
            get
            {
                if (kenshouEditCmd == null)
                    kenshouEditCmd = new RelayCommand(param => this.OnKenshouEdit(param));
                return kenshouEditCmd;
            }
        }
        /// <summary>
        /// 電子署名検証結果の書式を編集し、OK なら保存する
        /// </summary>
        public void OnKenshouEdit(object parameter)
        {
            string file = G2ConnectionPath.KenshouTemplateFilePath;
            KenshouTemplate template = new KenshouTemplate();
            template.Load(file);
            KenshouEditDialog dialog = new KenshouEditDialog();
            dialog.DataContext = template;
            // The dialog edits the loaded template in place; it is written back to the same file
            // only on OK, so cancelling leaves the file untouched.
            if (dialog.ShowDialog() == true)
            {
                template.Save(file);
            }
        }
        #endregion
    }
}
