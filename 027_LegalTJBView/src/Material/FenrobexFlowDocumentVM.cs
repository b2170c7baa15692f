/*
 * Presents one registry record to a WPF view. It lazily builds a FlowDocument from the material
 * through the creator, parses the main HTML attachment into ToukiJouhouData, and loads images for
 * the record's external character codes. Printing and XPS export follow the same sequence: save
 * the creator's FontSize, set a size chosen from the record's format and the page orientation,
 * build a fresh document with one column as wide as the page minus margins, pass its paginator
 * through DocumentPaginatorWrapper, write it out, then restore the font size. The wrapper shrinks
 * each laid-out page to fit inside the margins of a full-size page. Other commands copy or save
 * the selected character image, open a character editor, and show a PDF attachment after copying
 * it into the material cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.Logging;
using Legal.ToukiJouhouBox;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.DataModel.Toukibo;
using Legal.ToukiJouhouService.UDC;
using Legal.ToukiJouhouService.UI.Controls.Toukibo;
using Legal.Util.PrintWin7;
using PrintDocumentForWin7 = Legal.Util.PrintWin7.PrintDocumentForWin7;
using Microsoft.Win32;
using Path = System.IO.Path;

namespace Legal.TJBView.Material
{
    /// <summary>
    /// 登記情報 閲覧 ビューモデル
    /// </summary>
    public class FenrobexFlowDocumentVM : VMBase
    {
        /// <summary>
        /// ログ出力インスタンス
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(FenrobexFlowDocumentVM));

        /// <summary>
        /// 親
        /// </summary>
        private MaterialVM _parent;

        /// <summary>
        /// 登記情報 
        /// </summary>
        ToukiJouhouMaterial _material;

        /// <summary>
        /// 登記情報閲覧生成クラス
        /// </summary>
        ToukiboFlowDocumentCreator _creator;

        /// <summary>
        /// 情報閲覧用 FlowDocument
        /// </summary>
        FlowDocument _document;

        /// <summary>
        /// 登記情報データ
        /// </summary>
        ToukiJouhouData _toukiJouhouData;

        /// <summary>
        /// 外字画像
        /// </summary>
        BitmapImage[] bitmaps;

        /// <summary>
        /// 印刷時のマージン
        /// </summary>
        private Thickness printMargin = new Thickness(20, 70, 20, 70);

        /// <summary>
        /// 登記書式
        /// </summary>
        TkbFormat _format;

        /// <summary>
        /// PDFファイルパス
        /// </summary>
        private string pdfPath = string.Empty;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="materialvm"></param>
        public FenrobexFlowDocumentVM(MaterialVM materialvm)
        {
            // The material is whatever the parent's Contents holds at construction; later changes
            // to the parent's Contents are not seen here.
            this._parent = materialvm;
            this._material = this._parent.Contents;

            // The document itself stays null and is built by the creator on the first read of
            // Document.
            _creator = new ToukiboFlowDocumentCreator();
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="material"></param>
        /// <param name="creator"></param>
        /// <param name="document"></param>
        public FenrobexFlowDocumentVM(ToukiJouhouMaterial material, ToukiboFlowDocumentCreator creator, FlowDocument document)
        {
            // This constructor sets no parent, so OnExport and ExportToCache fall back to a fixed
            // name or a name taken from the source file instead of the parent's ExportFileName.
            this._material = material;
            this._creator = creator;
            // A non-null document passed here is returned by Document as is. Printing and export
            // still ask the creator for their own copy.
            this._document = document;
        }

        /// <summary>
        /// 情報閲覧用 FlowDocument
        /// </summary>
        public FlowDocument Document
        {
            get
            {
                // Built once and cached. Print and export do not reuse this instance, because they
                // need a different font size and column width.
                if (null == this._document)
                {
                    this._document = this.CreateDocument();
                }
                return _document;
            }
        }

        /// <summary>
        /// 登記情報データ
        /// </summary>
        public ToukiJouhouData ToukiJouhouData
        {
            get
            {
                // A failed parse leaves the field null, so each later read tries parsing again,
                // and callers must cope with a null result.
                if (null == this._toukiJouhouData)
                {
                    try
                    {
                        // The main attachment's full path is handed to the HTML parser, so that
                        // attachment must be the HTML form of the record.
                        var attachment = this._material.GetMainAttachment();
                        var tkb = new ToukiJouhouData();
                        tkb.ParseHtmlDocument(attachment.GetFullPath());
                        this._toukiJouhouData = tkb;
                    }
                    catch (Exception e)
                    {
                        // The error is only logged, and this read returns null.
                        Log.Write(e);
                    }
                }
                return this._toukiJouhouData;
            }
        }

        /// <summary>
        /// 外字画像
        /// </summary>
        public BitmapImage[] Bitmaps
        {
            get
            {
                // Also cached only on success. If ToukiJouhouData is null or any step throws,
                // bitmaps stays null and the next read starts over.
                if (null == bitmaps)
                {
                    List<BitmapImage> res = new List<BitmapImage>();
                    try
                    {
                        // Each code is a hexadecimal string. The range checks below decide which
                        // codes get no image.
                        var ca = this.ToukiJouhouData.UdcPattern.Udc24.GetCodes();
                        foreach (var c in ca)
                        {
                            // AsUDC4Pattern を参照
                            var skip = true;
                            // skip starts true, which here means the code gets an image. A code
                            // inside any listed range sets it false and is left out. A code that
                            // cannot be parsed as hex, or that overflows Int32, throws into the
                            // empty catch, keeps skip true and still gets an image.
                            try
                            {
                                // Base-16 parse, for example "77CA" gives 30666, which falls in
                                // the first range and so produces no image.
                                var refchar = System.Convert.ToInt32(c, 16);
                                if ((refchar >= 0x77C9) && (refchar <= 0x77DC))
                                {
                                    // &UC1;    "丁目"異体字セット
                                    skip = false;
                                }
                                else if ((refchar >= 0x1000D803) && (refchar <= 0x1000D80D))
                                {
                                    // &UC1;    "ケ"の異体字
                                    skip = false;
                                }
                                else if (refchar == 0x1000D81D)
                                {
                                    // &UC2;    UD互換領域EUDC互換領域で"ケ"の異体字
                                    skip = false;
                                }
                                else if ((refchar >= 0x1000D939) && (refchar <= 0x1000D966))
                                {
                                    // &UC1;    "ヶ"異体字セット
                                    skip = false;
                                }
                                else if ((refchar >= 0x10002435) && (refchar <= 0x10002448))
                                {
                                    // &UC1;    "グラム記号"異体字セット
                                    skip = false;
                                }
                                else if (refchar == 0x1000D9FA)
                                {
                                    // &UC2;    UD互換領域EUDC互換領域で"グラム記号"の異体字
                                    skip = false;
                                }
                                else if ((refchar >= 0x1000D80F) && (refchar <= 0x1000D81E))
                                {
                                    // &UC1;    "さんずい"異体字セット
                                    skip = false;
                                }
                                else if ((refchar >= 0x1100E042) && (refchar <= 0x1100E04C))
                                {
                                    // &UC1;    "あな冠"異体字セット
                                    skip = false;
                                }
                                else if (refchar == 0x1100E05C)
                                {
                                    // &UC2;    UD互換領域EUDC互換領域で"あな冠"の異体字
                                    skip = false;
                                }
                                else if ((refchar >= 0x1100E178) && (refchar <= 0x1100E1A5))
                                {
                                    // &UC1;    "岬と被崎"異体字セット
                                    skip = false;
                                }
                                else if ((refchar >= 0x12002474) && (refchar <= 0x12002487))
                                {
                                    // &UC1;    "亥"異体字セット
                                    skip = false;
                                }
                                else if (refchar == 0x1100E239)
                                {
                                    // &UC2;    UD互換領域EUDC互換領域で"亥"の異体字
                                    skip = false;
                                }
                                else if ((refchar >= 0x1100E04E) && (refchar <= 0x1100E05D))
                                {
                                    // &UC1;    "円"異体字セット
                                    skip = false;
                                }
                            }
                            catch
                            {
                            }

                            // Despite its name, true here means the code is kept and its image
                            // file is loaded.
                            if (skip)
                            {
                                // A new manager per code, each given the same pattern set,
                                // resolves the image file path for that one code.
                                UdcImageFileManager manager = new UdcImageFileManager();
                                manager.UdcPatterns = this.ToukiJouhouData.UdcPattern.Udc24;
                                var path = manager.GetFilePath(c);
                                BitmapImage myBitmapImage = new BitmapImage();
                                myBitmapImage.BeginInit();
                                // OnLoad reads the whole image during EndInit, so the file is not
                                // held open once loading finishes.
                                myBitmapImage.CacheOption = BitmapCacheOption.OnLoad; // ファイルのIO権限開放対応
                                // This path string is kept as UriSource, and OnImageExport later
                                // copies the file from the same string.
                                myBitmapImage.UriSource = new Uri(path, UriKind.Relative);
                                myBitmapImage.EndInit();
                                res.Add(myBitmapImage);
                            }
                        }
                        // Assigned only after the loop ends, so a throw partway through discards
                        // every image built so far.
                        bitmaps = res.ToArray();
                    }
                    catch (Exception e)
                    {
                        Log.Write(e);
                    }
                }
                return bitmaps;
            }
        }

        #region Print

        /// <summary>
        /// FlowDocument新規作成
        /// </summary>
        /// <returns></returns>
        private FlowDocument CreateDocument()
        {
            // Each call builds a new document using whatever FontSize the creator holds at that
            // moment. Export and Print set that size just before calling.
            return this._creator.Create(this._material);
        }

        /// <summary>
        /// 印刷用マージン
        /// </summary>
        public Thickness PrintMargin
        {
            get
            {
                return printMargin;
            }
        }

        /// <summary>
        /// 印刷用フォントサイズ
        /// </summary>
        /// <param name="tateoki">true:縦置き</param>
        /// <returns></returns>
        private double PrintFontSize(bool tateoki)
        {
            double fontSize = 0;
            try
            {
                // The format is analyzed once per instance and reused for both orientations.
                if (null == _format)
                {
                    // 書式判定
                    TkbAnalyzer tc = new TkbAnalyzer();
                    // If ToukiJouhouData is null or the analysis throws, control jumps to the
                    // catch, which picks the 14.5/20.5 pair.
                    _format = tc.GetFormat(this.ToukiJouhouData);
                }
                // The three F1 formats share one pair, 9.3 portrait and 12.7 landscape.
                if ((_format == TkbFormat.TochiF1) || (_format == TkbFormat.TatemonoF1) || (_format == TkbFormat.KubunF1))
                {
                    // ・土地全部事項：小表題
                    //   （様式１）表題部（土地の表示）
                    //      （縦置き）ページ数　３Ａ用紙　　フォントサイズ　９．３　　Ｍｉｎｃｈｏ　400
                    //      （横置き）ページ数　３Ａ用紙　　フォントサイズ　１２．７  　Ｍｉｎｃｈｏ　400
                    // ・土地全部事項：大表題
                    //   （様式１）表題部（土地の表示）
                    //      （縦置き）ページ数　３Ａ用紙　　フォントサイズ　９．３　　Ｍｉｎｃｈｏ　400
                    //      （横置き）ページ数　３Ａ用紙　　フォントサイズ　１２．７  　Ｍｉｎｃｈｏ　400
                    // ■建物全部事項：小表題     
                    // （様式１）表題部（土地の表示）
                    //      （縦置き）ページ数　３Ａ用紙　　フォントサイズ　９．３　　Ｍｉｎｃｈｏ　400
                    //      （横置き）ページ数　３Ａ用紙　　フォントサイズ　１２．７  　Ｍｉｎｃｈｏ　400
                    // ■建物全部事項：大表題
                    // （様式１）表題部（土地の表示）
                    // 　 （縦置き）ページ数　３Ａ用紙　　フォントサイズ　９．３　　Ｍｉｎｃｈｏ　400
                    // 　  （横置き）ページ数　３Ａ用紙　　フォントサイズ　１２．７　 Ｍｉｎｃｈｏ　400
                    // ■区分建物全部事項：小表題 
                    //   （様式１）表題部（土地の表示）
                    //      （縦置き）ページ数　３Ａ用紙　　フォントサイズ　９．３　　Ｍｉｎｃｈｏ　400
                    //      （横置き）ページ数　３Ａ用紙　　フォントサイズ　１２．７  　Ｍｉｎｃｈｏ　400
                    // ■区分建物全部事項：大表題
                    // （様式１）表題部（土地の表示）
                    // 　 （縦置き）ページ数　３Ａ用紙　　フォントサイズ　９．３　　Ｍｉｎｃｈｏ　400
                    // 　  （横置き）ページ数　３Ａ用紙　　フォントサイズ　１２．７　  Ｍｉｎｃｈｏ　400
                    if (tateoki)
                    {
                        fontSize = 9.3;
                    }
                    else
                    {
                        fontSize = 12.7;
                    }
                }
                else if ((_format == TkbFormat.TochiF2) || (_format == TkbFormat.TatemonoF2) || (_format == TkbFormat.KubunF2))
                {
                    // The three F2 formats use the same pair as the final else branch, 11.5
                    // portrait and 16.0 landscape.
                    if (tateoki)
                    {
                        fontSize = 11.5;
                    }
                    else
                    {
                        fontSize = 16.0;
                    }
                }
                else if ((_format == TkbFormat.Kaisya) || (_format == TkbFormat.Houjin))
                {
                    // ■会社全部事項：基本
                    // ■会社全部事項：大表題以外
                    //      （縦置き）ページ数　3Ａ用紙　　フォントサイズ　14.5　　Ｍｉｎｃｈｏ　５００
                    //      （横置き）ページ数　3Ａ用紙　　フォントサイズ　20.5　　Ｍｉｎｃｈｏ　５００
                    if (tateoki)
                    {
                        // Kaisya and Houjin use the largest pair, 14.5 portrait and 20.5
                        // landscape.
                        fontSize = 14.5;
                    }
                    else
                    {
                        fontSize = 20.5;
                    }
                }
                else
                {
                    // Any other format value ends here and gets the F2 pair.
                    if (tateoki)
                    {
                        fontSize = 11.5;
                    }
                    else
                    {
                        fontSize = 16.0;
                    }
                }
            }
            catch
            {
                // A failure while determining the format falls back to the Kaisya/Houjin pair
                // rather than the default pair.
                if (tateoki)
                {
                    fontSize = 14.5;
                }
                else
                {
                    fontSize = 20.5;
                }
            }
            // Every branch assigns a size, and for each format the landscape size is larger than
            // the portrait one.
            return fontSize;
        }

        /// <summary>
        /// XPSファイル出力
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="tateoki">true:縦置き</param>
        public void Export(string filepath, bool tateoki)
        {
            try
            {
                Size pageSize;
                if (tateoki == true)
                {
                    // The export uses fixed page sizes and ignores any printer settings. Landscape
                    // below simply swaps width and height.
                    pageSize = new Size(793.70, 1122.52);
                }
                else
                {
                    pageSize = new Size(1122.52, 793.70);
                }
                // Saved so the creator's normal size can be put back at the end of the try block.
                double fontsize = this._creator.FontSize;
                // This must be set before CreateDocument, because the creator reads FontSize while
                // building the document.
                this._creator.FontSize = PrintFontSize(tateoki);
                FlowDocument fdoc = CreateDocument();
                if (null != fdoc)
                {
                    // Worked example for portrait: 793.70 − (20 + 20) = 753.70. The column spans
                    // the whole printable width, so the page lays out as a single column.
                    fdoc.ColumnWidth = pageSize.Width - (this.PrintMargin.Left + this.PrintMargin.Right); // １段組み

                    // FileMode.Create replaces an existing file. The package and the XpsDocument
                    // are closed when the using blocks end.
                    using (var package = System.IO.Packaging.Package.Open(filepath, FileMode.Create))
                    using (var doc = new XpsDocument(package, System.IO.Packaging.CompressionOption.Normal))
                    {
                        // The wrapper is serialized rather than the raw paginator, so every saved
                        // page carries the margins and the scaling.
                        var rsm = new XpsSerializationManager(new XpsPackagingPolicy(doc), false);
                        var dp = ((IDocumentPaginatorSource)fdoc).DocumentPaginator;
                        DocumentPaginator wr = new DocumentPaginatorWrapper(dp, pageSize, PrintMargin);
                        rsm.SaveAsXaml(wr); // SaveAsXaml
                    }
                }
                // Restored so that a later rebuild of the on-screen document uses the original
                // size.
                this._creator.FontSize = fontsize;
            }
            catch (Exception e)
            {
                // Shows the full exception text. Unlike the Print methods, nothing is logged.
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// 印刷
        /// </summary>
        private void Print()
        {
            try
            {
                System.Windows.Controls.PrintDialog dialog = new System.Windows.Controls.PrintDialog();
                // Cancelling the dialog prints nothing.
                if (dialog.ShowDialog() == true)
                {
                    Print(dialog.PrintQueue, dialog.PrintTicket);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 印刷
        /// </summary>
        /// <param name="queue">プリンタ</param>
        /// <param name="ticket">プリンタ設定</param>
        public void Print(System.Printing.PrintQueue queue, System.Printing.PrintTicket ticket)
        {
            try
            {
                double fontsize = this._creator.FontSize;

                // Only Landscape counts as horizontal. Portrait, any other orientation, or an
                // unset one selects the portrait font size.
                this._creator.FontSize = PrintFontSize((ticket.PageOrientation == PageOrientation.Landscape) ? false : true);
                FlowDocument fdoc = CreateDocument();
                if (null != fdoc)
                {
                    Size pageSize;
                    if (ticket.PageOrientation == PageOrientation.Landscape)
                    {
                        // For landscape the media height becomes the page width. An unset media
                        // width or height makes .Value throw, which goes to the catch below.
                        pageSize = new Size(ticket.PageMediaSize.Height.Value, ticket.PageMediaSize.Width.Value);
                    }
                    else
                    {
                        pageSize = new Size(ticket.PageMediaSize.Width.Value, ticket.PageMediaSize.Height.Value);
                    }
                    // A clone is assigned, so the queue prints with these settings without sharing
                    // the caller's ticket object.
                    queue.UserPrintTicket = ticket.Clone();
                    // Same single-column rule as Export, but the width here comes from the
                    // printer's page size.
                    fdoc.ColumnWidth = pageSize.Width - (this.PrintMargin.Left + this.PrintMargin.Right); // １段組み

                    DocumentPaginator dp = ((IDocumentPaginatorSource)fdoc).DocumentPaginator;
                    if (null != dp)
                    {
                        dp = new DocumentPaginatorWrapper(dp, pageSize, PrintMargin);
                    }
                    if (null != dp)
                    {
                        // When IsWin7sp1 reports true, the job goes through PrintDocumentForWin7
                        // using the printer's full name. Otherwise an XpsDocumentWriter for the
                        // queue writes the pages directly.
                        PrintDocumentForWin7 pdoc = new PrintDocumentForWin7();
                        if (pdoc.IsWin7sp1())
                        {
                            pdoc.PrinterName = queue.FullName;
                            pdoc.PrintDocument(dp);
                        }
                        else
                        {
                            XpsDocumentWriter dw = PrintQueue.CreateXpsDocumentWriter(queue);
                            if (null != dw)
                            {
                                dw.Write(dp); // FlowDocument印刷
                            }
                        }
                    }
                }

                // Same restore as Export, so the on-screen font size is unaffected by printing.
                this._creator.FontSize = fontsize;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 印刷
        /// </summary>
        private ICommand printCmd;
        public ICommand PrintCommand
        {
            get
            {
                // Each command is created on its first read and the same instance is returned
                // afterwards. The other command properties below follow the same pattern.
                if (printCmd == null)
                {
                    printCmd = new RelayCommand(new Action<object>(OnPrint));
                }
                return printCmd;
            }
        }
        private void OnPrint(object parameter)
        {
            Print();
        }

        private ICommand exportCmd;
        public ICommand ExportCommand
        {
            get
            {
                if (exportCmd == null)
                {
                    exportCmd = new RelayCommand(new Action<object>(OnExport));
                }
                return exportCmd;
            }
        }
        /// <summary>
        /// Asks for an XPS file name and writes the record there, portrait unless the parameter is "yoko".
        /// </summary>
        private void OnExport(object parameter)
        {
            var sfd = new SaveFileDialog();
            sfd.Title = "出力ファイル名を指定してください";
            sfd.Filter = "XPSファイル(*.xps)|*.xps";
            sfd.DefaultExt = "xps";
            // The parent supplies the default file name. Without a parent (second constructor) the
            // default is "登記情報".
            sfd.FileName = (null != this._parent) ? this._parent.ExportFileName : "登記情報";
            sfd.OverwritePrompt = true;
            if (sfd.ShowDialog() == true)
            {
                // Only the exact string "yoko" exports landscape. A null parameter or any other
                // value gives portrait.
                Export(sfd.FileName, !"yoko".Equals(parameter));
            }
        }

        #endregion

        #region 外字画像

        /// <summary>
        /// クリップボードコピー
        /// </summary>
        private ICommand ImageCopyCmd;
        public ICommand ImageCopyCommand
        {
            get
            {
                if (ImageCopyCmd == null)
                {
                    ImageCopyCmd = new RelayCommand(new Action<object>(OnImageCopy));
                }
                return ImageCopyCmd;
            }
        }
        private void OnImageCopy(object parameter)
        {
            try
            {
                // Bitmaps is cached, so this is the same array every time. GetDefaultView
                // therefore returns the same view, whose CurrentItem is shared with controls bound
                // to that array.
                var view = CollectionViewSource.GetDefaultView(Bitmaps);
                if (null != view)
                {
                    var bmp = view.CurrentItem as BitmapImage;
                    // With no current item, nothing is copied and no message is shown.
                    if (null != bmp)
                    {
                        ClipboardUtil.SetImageToClipboard(bmp, Application.Current.MainWindow);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 外字エディタ起動
        /// </summary>
        private ICommand ExecEUDCCmd;
        public ICommand ExecEUDCCommand
        {
            get
            {
                if (ExecEUDCCmd == null)
                {
                    ExecEUDCCmd = new RelayCommand(new Action<object>(OnExecEUDC));
                }
                return ExecEUDCCmd;
            }
        }
        private void OnExecEUDC(object parameter)
        {
            try
            {
                // The current image goes to the clipboard first, so it can be pasted into
                // whichever editor opens next.
                this.OnImageCopy(parameter);
                // flag true means fall back to the system character editor.
                bool flag = true;
                string path = Path.Combine(Environment.SystemDirectory.Substring(0, 2), "\\Legal\\LTGaijiMode");
                // The presence of the LTGaijiMode marker file switches to trying the application's
                // own editor first.
                if (File.Exists(path))
                {
                    flag = false;
                }

                if (flag == false)
                {
                    flag = true;
                    string startupPath = GetStartupPath();
                    if (!string.IsNullOrEmpty(startupPath))
                    {
                        // The editor is looked for in the application's base directory. If it is
                        // not found, flag stays true and the system editor is used.
                        startupPath = Path.Combine(startupPath, "LTGaijiEditor.exe");
                        if (File.Exists(startupPath))
                        {
                            Process.Start(startupPath);
                            flag = false;
                        }
                    }
                }

                if (flag)
                {
                    // Started by file name only, so the system has to find the program on its
                    // search path.
                    Process.Start("eudcedit.exe");
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }
        }

        private string GetStartupPath()
        {
            // The base directory of the running application domain. Path.Combine joins it
            // correctly whether or not it ends in a separator.
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// 外字画像ファイル出力
        /// </summary>
        private ICommand ImageExportCmd;
        public ICommand ImageExportCommand
        {
            get
            {
                if (ImageExportCmd == null)
                {
                    ImageExportCmd = new RelayCommand(new Action<object>(OnImageExport));
                }
                return ImageExportCmd;
            }
        }
        private void OnImageExport(object parameter)
        {
            try
            {
                var view = CollectionViewSource.GetDefaultView(Bitmaps);
                if (null != view)
                {
                    var bmp = view.CurrentItem as BitmapImage;
                    if (null != bmp)
                    {
                        // The source path is the string given to UriSource in Bitmaps, so the copy
                        // below reads the original image file.
                        var path = bmp.UriSource.ToString();
                        var ext = System.IO.Path.GetExtension(path);
                        if (!string.IsNullOrEmpty(ext))
                        {
                            // The leading dot is dropped: ".png" becomes "png", which yields the
                            // filter "PNGファイル(*.png)|*.png".
                            ext = ext.Substring(1);
                        }

                        var sfd = new SaveFileDialog();
                        sfd.Title = "出力ファイル名を指定してください";
                        if (!string.IsNullOrEmpty(ext))
                        {
                            sfd.Filter = ext.ToUpper() + "ファイル" + "(*." + ext + ")|*." + ext;
                            sfd.DefaultExt = ext;
                        }
                        else
                        {
                            // Without an extension the dialog offers all files and sets no default
                            // extension.
                            sfd.Filter = "すべてのファイル(*.*)|*.*";
                        }
                        sfd.FileName = System.IO.Path.GetFileNameWithoutExtension(path);
                        sfd.AddExtension = true;
                        sfd.OverwritePrompt = true;
                        if (sfd.ShowDialog() == true)
                        {
                            // Overwrite is allowed because OverwritePrompt has already asked the
                            // user.
                            System.IO.File.Copy(path, sfd.FileName, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region PDF

        /// <summary>
        /// PDFファイルのパス
        /// </summary>
        public string PdfPath
        {
            get
            {
                // An empty value means no PDF was found yet or the copy failed. In that case the
                // attachments are scanned again on every read, including reads made through
                // ExistPDF and PDFVisibility.
                if (String.IsNullOrEmpty(this.pdfPath))
                {
                    foreach (var att in this._material.Attachments)
                    {
                        // Only the first attachment whose FileID ends in .pdf, in any letter case,
                        // is used.
                        var ext = System.IO.Path.GetExtension(att.FileID).ToLower();
                        if (ext == ".pdf")
                        {
                            // キャッシュにコピー
                            this.pdfPath = this.ExportToCache(att.GetFullPath());
                            break;
                        }
                    }
                }
                return this.pdfPath;
            }
        }

        /// <summary>
        /// キャッシュにコピー
        /// </summary>
        /// <param name="srcpath"></param>
        /// <returns></returns>
        public string ExportToCache(string srcpath)
        {
            // Example without a parent: a source path ending in "doc.pdf" gives ext "pdf" and name
            // "doc" for the cache file.
            var ext = System.IO.Path.GetExtension(srcpath);
            if (!string.IsNullOrEmpty(ext))
            {
                ext = ext.Substring(1);
            }
            string name;
            if (null != this._parent) // キャッシュファイル名
            {
                name = this._parent.ExportFileName;
            }
            else
            {
                name = System.IO.Path.GetFileNameWithoutExtension(srcpath);
            }
            var tmppath = MaterialCache.MakeMaterialCacheFilePath(name, ext);
            if (!string.IsNullOrEmpty(tmppath))
            {
                // An earlier cache file with the same path is overwritten.
                System.IO.File.Copy(srcpath, tmppath, true);
                // The path is returned only if the file exists after the copy. Otherwise the
                // result is empty, which PdfPath treats as no PDF.
                if (System.IO.File.Exists(tmppath))
                {
                    return tmppath;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// PDFボタンの可視判定
        /// </summary>
        public Visibility PDFVisibility
        {
            get
            {
                // Reading ExistPDF can copy the PDF into the cache, so the first visibility check
                // already creates the cached file.
                if (this.ExistPDF)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// PDFファイル存在判定
        /// </summary>
        public bool ExistPDF
        {
            get
            {
                // Any non-empty path counts. The cached file is not checked for existence again
                // here.
                var path = this.PdfPath;
                if (!string.IsNullOrEmpty(path))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// PDF表示
        /// </summary>
        private ICommand ViewPDFCmd;
        public ICommand ViewPDFCommand
        {
            get
            {
                if (ViewPDFCmd == null)
                {
                    ViewPDFCmd = new RelayCommand(new Action<object>(OnViewPDF));
                }
                return ViewPDFCmd;
            }
        }
        private void OnViewPDF(object parameter)
        {
            try
            {
                // The PDF path is given as the file to start, leaving it to the system to open
                // that file type. An empty path makes Start throw, which the catch reports.
                Process p = new Process();
                p.StartInfo.FileName = this.PdfPath;
                p.Start();
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

    }






    /// <summary>
    /// 境界と論理クリップを適用できるようにDocumentPageを加工するDocumentPaginatorクラス。
    /// </summary>
    public class DocumentPaginatorWrapper : DocumentPaginator
    {

        /// <summary>
        /// 文書ページサイズ
        /// </summary>
        private Size m_PageSize;

        /// <summary>
        /// マージン
        /// </summary>
        private Thickness m_Margin;

        /// <summary>
        /// ドキュメントページ
        /// </summary>
        private DocumentPaginator m_Paginator;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="paginator">オリジナルのDocumentPaginator。</param>
        /// <param name="pageSize">文書のページのサイズ。</param>
        /// <param name="margin">マージン。</param>
        public DocumentPaginatorWrapper(DocumentPaginator paginator, Size pageSize, Thickness margin)
        {
            // The full page size is kept for the pages handed out. The margin is kept for
            // offsetting content.
            this.m_PageSize = pageSize;
            this.m_Margin = margin;
            this.m_Paginator = paginator;
            // The inner paginator lays out on the page minus the margins. Portrait export example:
            // 793.70×1122.52 with margins 20/70/20/70 gives 753.70×982.52. This changes the
            // PageSize of the paginator that was passed in.
            m_Paginator.PageSize = new Size(pageSize.Width - (margin.Left + margin.Right)
                , pageSize.Height - (margin.Top + margin.Bottom));
        }

        /// <summary>
        /// 一定の値を矩形に加えて、新しい矩形を返します。
        /// </summary>
        /// <param name="rect">元の矩形。</param>
        /// <returns>矩形。</returns>
        private Rect Move(Rect rect)
        {
            // An empty rect is returned unchanged so that it stays empty instead of being shifted.
            if (rect.IsEmpty)
                return rect;

            // Only the origin moves, by the left and top margins. The size stays the same,
            // matching the translation applied to the visual in GetPage.
            return new Rect(rect.Left + m_Margin.Left, rect.Top + m_Margin.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// 指定したコンテンツに対応するページを返します。
        /// </summary>
        /// <param name="pageNumber">ページ番号。</param>
        /// <returns>DocumentPage。</returns>
        public override DocumentPage GetPage(int pageNumber)
        {
            // This call sits outside the try, so an error from the inner paginator reaches the
            // caller. The catch covers only building the wrapped page.
            DocumentPage originalPage = m_Paginator.GetPage(pageNumber);

            try
            {
                ContainerVisual cv = new ContainerVisual();
                ContainerVisual cv1 = new ContainerVisual();
                cv1.Children.Add(originalPage.Visual);
                // Scaling by 0.95 and offsetting by 2.5% of the content box on each axis centres
                // the shrunk content in its box, since 0.025 + 0.95 + 0.025 = 1. For a width of
                // 753.70 the offset is about 18.84 and the scaled width about 716.02.
                cv1.Transform = new MatrixTransform(0.95,0,0,0.95,(0.025*originalPage.ContentBox.Width),(0.025*originalPage.ContentBox.Height));
                cv.Children.Add(cv1);
                // The outer translation moves the content to the margin origin, for example (20,
                // 70) with the print margin.
                cv.Transform = new TranslateTransform(m_Margin.Left, m_Margin.Top);
                // The page reports the full page size. Its bleed and content boxes are shifted by
                // the margin but are not scaled.
                var newPage = new DocumentPage(cv, m_PageSize, Move(originalPage.BleedBox), Move(originalPage.ContentBox));
                return newPage;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 文書のページ数が確定されているかどうかを返します。
        /// </summary>
        public override bool IsPageCountValid
        {
            // Validity and page count pass straight through, because wrapping neither adds nor
            // removes pages.
            get { return m_Paginator.IsPageCountValid; }
        }

        /// <summary>
        /// 文書のページ数を返します。
        /// </summary>
        public override int PageCount
        {
            get { return m_Paginator.PageCount; }
        }

        /// <summary>
        /// 文書を含んでいる領域のページサイズを返します。
        /// 文書のページを出力する予測サイズを取得して設定します。
        /// </summary>
        public override Size PageSize
        {
            get { return m_Paginator.PageSize; }
            // Setting PageSize on the wrapper changes the inner layout size directly. The size of
            // the pages handed out, m_PageSize, stays as set in the constructor.
            set { m_Paginator.PageSize = value; }
        }

        /// <summary>
        /// DocumentPaginator がフローしているソースを取得します。
        /// </summary>
        public override IDocumentPaginatorSource Source
        {
            get { return m_Paginator.Source; }
        }
    }
}
