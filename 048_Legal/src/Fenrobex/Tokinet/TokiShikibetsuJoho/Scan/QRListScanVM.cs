/*
 * Collects QR-code identification entries for a scan dialog and keeps them in one collection view
 * model for the life of this instance. Entries come from three routes: a single scanned string
 * analysed by a fresh QRCodeScanVM, a barcode-reader string, or a menu choice run through the
 * nested MenuExecuter. MenuExecuter opens a file or folder picker, shows a wait progress window,
 * and hands each file to a QRCodeScanVM for PDF or image scanning, returning what it found as an
 * array. MenuExecute and AnalyzeBarcode drop null entries from that array before adding the rest.
 * QRCodeScanUtil stores the last chosen folder in an XML file under the temp directory, creating
 * the file and elements when they are missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.Logging;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan
{
    /// <summary>
    /// The same instance becomes the dialog's DataContext, so the dialog's bindings to OkCmd,
    /// CollectionVM, IsShowWebCam, WebCamVisibility and BarcodeLength resolve against this object.
    /// </summary>
    class QRListScanVM : VMBase
    {
        /// <summary>
        /// Used by MenuExecute and AnalyzeBarcode to record exceptions instead of letting them
        /// reach the view.
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(QRListScanVM));

        #region メンバ
        /// <summary>
        /// 解析済み識別情報コレクションVM
        /// </summary>
        private AnalyzedDiscriminfoCollectionVM _collectionvm;
        /// <summary>
        /// ダイアログ
        /// </summary>
        private Window _dlg;
        /// <summary>
        /// Created on the first read of OkCmd and reused after that.
        /// </summary>
        private RelayCommand _okCmd;

        /// <summary>
        /// WebCam利用可能フラグ
        /// </summary>
        private bool? _canusablewebcam = null;
        /// <summary>
        /// WebCam画面の表示制御
        /// </summary>
        private bool _isShowWebCam;
        #endregion

        /// <summary>
        /// 既定のコンストラクタ
        /// </summary>
        public QRListScanVM()
        {
            // The collection is created once and never replaced, so entries from every scan route
            // accumulate in it until this view model is discarded.
            _collectionvm = new AnalyzedDiscriminfoCollectionVM(this);
        }

        #region プロパティ

        /// <summary>
        /// 解析済み識別情報コレクションVM
        /// </summary>
        public AnalyzedDiscriminfoCollectionVM CollectionVM
        {
            get
            {
                return _collectionvm;
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 解析済み識別情報配列を取得
        /// </summary>
        /// <returns>解析済み識別情報配列</returns>
        public AnalyzedDiscriminfo[] GetAnalyzedList()
        {
            // Delegates to the collection, so the array reflects every entry added by
            // AnalyzeAndAppend, MenuExecute and AnalyzeBarcode up to this call.
            return this.CollectionVM.GetResult();
        }
        #endregion

        #region ダイアログ

        /// <summary>
        /// WebカメラでQRコードを読む画面を作成する
        /// </summary>
        public Window CreateQRListScanDialog()
        {
            QRListScanDialog win = new QRListScanDialog();
            // Binding the dialog to this instance is what lets its OK button reach OkCmd and its
            // list reach CollectionVM.
            win.DataContext = this;
            // The created window is kept in _dlg as well as returned to the caller, who is
            // responsible for showing it.
            _dlg = win;
            return win;
        }

        #endregion

        #region コマンド

        /// <summary>
        /// OKボタンのコマンド
        /// </summary>
        public ICommand OkCmd
        {
            get
            {
                // Lazy creation means every read returns the same command instance, so bindings
                // never see a new command object.
                if (_okCmd == null)
                {
                    _okCmd = new RelayCommand(OnOkCmd);
                }
                return _okCmd;
            }
        }

        /// <summary>
        /// The command parameter is expected to be the dialog window; a null or non-window
        /// parameter makes this a no-op. WPF only allows DialogResult on a window opened with
        /// ShowDialog and throws otherwise; the empty catch swallows that, in which case Close is
        /// not reached either.
        /// </summary>
        private void OnOkCmd(object par)
        {
            try
            {
                Window win = par as Window;
                if (win != null)
                {
                    win.DialogResult = true;
                    win.Close();
                }
            }
            catch { }
        }

        #endregion

        public int BarcodeLength
        {
            get
            {
                // Passes through QRCodeScanVM's static value so the view can bind to it through
                // this DataContext.
                return QRCodeScanVM.BarcodeLength;
            }
        }

        /// <summary>
        /// スキャン読み込んだ文字列を解釈し、
        /// 必要であればコレクションへ登録して成功/失敗のbool値を返す
        /// </summary>
        /// <param name="scanedBarcode">スキャン読み込んだ文字列</param>
        /// <returns>処理に成功したかのフラグ</returns>
        public bool AnalyzeAndAppend(string scanedBarcode)
        {
            // A new QRCodeScanVM per call keeps each scan independent, so parsed state never leaks
            // from one string into the next.
            QRCodeScanVM qrCodeScanVM = new QRCodeScanVM();
            qrCodeScanVM.ScanedBarcode = scanedBarcode;
            // The analysis runs through the scanner's OK command with a null parameter; the
            // outcome is then read from AnalyzedData.
            qrCodeScanVM.ExecOkCmd(null);

            AnalyzedDiscriminfo data = qrCodeScanVM.AnalyzedData;
            // A null result means the string produced no entry; false is returned and the
            // collection is left unchanged.
            if (data != null)
            {
                CollectionVM.Add(data);
                return true;
            }
            return false;
        }

        /// <summary>
        /// WebCamの接続の可否
        /// </summary>
        public bool CanUsableWebCam
        {
            get
            {
                // The camera check runs once per instance and the answer is cached, so a camera
                // plugged in or removed afterwards is not noticed by this view model.
                if (_canusablewebcam == null)
                {
                    _canusablewebcam = WebCamUtil.CanUsableWebCam;
                }

                return _canusablewebcam.Value;
            }
        }
        /// <summary>
        /// Webカメラ画面の表示制御
        /// </summary>
        public bool IsShowWebCam
        {
            get
            {
                return _isShowWebCam;
            }
            set
            {
                _isShowWebCam = value;
                // WebCamVisibility has no setter and is derived from this flag, so both names must
                // be raised for the view to re-read the visibility.
                this.OnPropertyChanged("IsShowWebCam");
                this.OnPropertyChanged("WebCamVisibility");
            }
        }

        /// <summary>
        /// WebCamVisibility
        /// </summary>
        public Visibility WebCamVisibility
        {
            get
            {
                // Collapsed rather than Hidden, so the camera area takes no layout space while it
                // is turned off.
                if (IsShowWebCam)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The one-argument Execute overload uses multi = true, so every entry found in each file
        /// is kept. Execute already catches its own errors and returns an empty array; this catch
        /// is a second layer that only logs.
        /// </summary>
        public void MenuExecute(MenuExecuter.MenuType menutype)
        {
            try
            {
                AnalyzedDiscriminfo[] als = MenuExecuter.Execute(menutype);
                foreach (AnalyzedDiscriminfo v in als)
                {
                    // The webcam route can place a null entry in the array, so each item is
                    // checked before it goes into the collection.
                    if (v != null)
                    {
                        this.CollectionVM.Add(v);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        /// <summary>
        /// Webカメラ以外でスキャンしたバーコード文字列を解析します
        /// </summary>
        /// <param name="barcode"></param>
        public void AnalyzeBarcode(string barcode)
        {
            try
            {
                // multi = false with the barcode string passed through, so at most one entry comes
                // back; on failure the exception is logged and nothing is added.
                AnalyzedDiscriminfo[] als = MenuExecuter.Execute(MenuExecuter.MenuType.BarcodeReader, false, barcode);
                foreach (AnalyzedDiscriminfo v in als)
                {
                    if (v != null)
                    {
                        this.CollectionVM.Add(v);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        /// <summary>
        /// Stateless helper: every method is static, and each run builds its own list, pickers and
        /// QRCodeScanVM instances.
        /// </summary>
        public class MenuExecuter
        {
            #region メンバ
            /// <summary>
            /// Logged under the outer type, so its entries appear under the same name as
            /// QRListScanVM's.
            /// </summary>
            private static ILog Log = Logger.GetLog(typeof(QRListScanVM));
            #endregion

            #region メソッド

            /// <summary>
            /// 指定した解析方法により読み込みを実施する
            /// </summary>
            /// <param name="menutype">解析方法</param>
            /// <returns>解析済み識別情報配列</returns>
            public static AnalyzedDiscriminfo[] Execute(MenuType menutype)
            {
                // Interactive menus use multi = true and have no barcode string, so an empty one
                // is passed.
                return Execute(menutype, true, string.Empty);
            }
            /// <summary>
            /// Element name stored under Configurations in the profile XML; it holds the folder
            /// last chosen in the folder picker.
            /// </summary>
            const string QRCODEINFO_FilesInFolderDefaultPath = "FilesInFolderDefaultPath";

            /// <summary>
            /// 指定した解析方法により読み込みを実施する
            /// </summary>
            /// <param name="menutype">解析方法</param>
            /// <param name="multi">同時真偽値（同時解釈true・単一処理false）</param>
            /// <returns>解析済み識別情報配列</returns>
            public static AnalyzedDiscriminfo[] Execute(MenuType menutype, bool multi, string barcode)
            {
                // Dispatches on menutype, gathers entries into one list and returns it as an
                // array. Any exception that escapes a branch is logged by the outer catch, and an
                // empty array is returned instead.
                try
                {
                    string PLEASE_WAIT_TITLE = "QRコード解析";
                    string PLEASE_WAIT_MESSAGE = "解析中...";

                    string msg_errordetail = string.Empty;
                    int msg_errornum = 0;
                    // Only the first six error messages are shown in detail; later failures are
                    // just counted. For example, 9 failed files show six messages followed by a
                    // note of 3 further errors.
                    int msg_errormaxnum = 6;

                    List<AnalyzedDiscriminfo> list = new List<AnalyzedDiscriminfo>();
                    switch (menutype)
                    {
                        // Single-file modes open the picker without multi-select, and only the
                        // first selected path is scanned.
                        case MenuType.ImportableFile:
                        case MenuType.PdfFile:
                        case MenuType.ImageFile:
                            #region
                            try
                            {
                                string[] files = null;
                                switch (menutype)
                                {
                                    case MenuType.PdfFile:
                                        {
                                            files = GetFiles("pdf", false);
                                        }
                                        break;
                                    case MenuType.ImageFile:
                                        {
                                            files = GetFiles("image", false);
                                        }
                                        break;
                                    case MenuType.ImportableFile:
                                        {
                                            files = GetFiles("", false);
                                        }
                                        break;
                                }
                                // A cancelled picker yields an empty array, so no progress window
                                // opens and the list stays empty.
                                if (files.Count() > 0)
                                {
                                    using (PleaseWaitProgress dlg = new PleaseWaitProgress(PLEASE_WAIT_TITLE))
                                    {
                                        dlg.Message = PLEASE_WAIT_MESSAGE;

                                        string filepath = files.ElementAt(0);
                                        dlg.Status = "解析中：" + System.IO.Path.GetFileName(filepath);
                                        // Every path without a .pdf extension goes to the image
                                        // scanner; that is how ImportableFile, whose filter allows
                                        // both kinds, picks its scanner.
                                        MenuType taretmenutype = MenuType.ImageFile;
                                        if (IsPdfFile(filepath))
                                        {
                                            taretmenutype = MenuType.PdfFile;
                                        }
                                        foreach (AnalyzedDiscriminfo v in ExecuteSimpleToList(taretmenutype, filepath))
                                        {
                                            list.Add(v);
                                            // With multi false, only the first entry found in the
                                            // file is kept.
                                            if (!multi)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                //能動的にスキャンしているので全てメッセージ出力する
                                System.Windows.MessageBox.Show(ex.Message);
                                // In this branch an error is shown to the user and then rethrown;
                                // Execute's outer catch logs it and returns an empty array.
                                throw ex;
                            }
                            #endregion
                            break;
                        // Multi-file modes scan every selected file, each inside its own try, so
                        // one failing file does not stop the rest.
                        case MenuType.ImportableFiles:
                        case MenuType.PdfFiles:
                        case MenuType.ImageFiles:
                            {
                                string[] files = null;
                                switch (menutype)
                                {
                                    case MenuType.PdfFiles:
                                        {
                                            files = GetFiles("pdf", true);
                                        }
                                        break;
                                    case MenuType.ImageFiles:
                                        {
                                            files = GetFiles("image", true);
                                        }
                                        break;
                                    case MenuType.ImportableFiles:
                                        {
                                            files = GetFiles("", true);
                                        }
                                        break;
                                }
                                if (files.Count() > 0)
                                {
                                    using (PleaseWaitProgress dlg = new PleaseWaitProgress(PLEASE_WAIT_TITLE))
                                    {
                                        dlg.Message = PLEASE_WAIT_MESSAGE;
                                        foreach (string filepath in files)
                                        {
                                            dlg.Status = "解析中：" + System.IO.Path.GetFileName(filepath);
                                            try
                                            {
                                                MenuType taretmenutype = MenuType.ImageFile;
                                                if (IsPdfFile(filepath))
                                                {
                                                    taretmenutype = MenuType.PdfFile;
                                                }
                                                foreach (AnalyzedDiscriminfo v in ExecuteSimpleToList(taretmenutype, filepath))
                                                {
                                                    list.Add(v);
                                                    if (!multi)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                            catch (Exception exd)
                                            {
                                                // Each failure is logged in full, but only its
                                                // message is kept for the summary, and only while
                                                // fewer than six messages have been collected.
                                                Log.Write(LogSeverity.Error, exd.Message);
                                                if (msg_errornum < msg_errormaxnum)
                                                {
                                                    if (!string.IsNullOrEmpty(msg_errordetail))
                                                    {
                                                        msg_errordetail += "\n";
                                                    }
                                                    msg_errordetail += exd.Message;
                                                }
                                                msg_errornum++;
                                            }
                                        }
                                    }
                                }
                                // The summary is shown after the progress window is disposed, and
                                // only when at least one file failed.
                                if (!string.IsNullOrEmpty(msg_errordetail))
                                {
                                    if (msg_errornum > msg_errormaxnum)
                                    {
                                        // Example: 8 failures give six detail lines plus a note
                                        // that 2 more errors occurred.
                                        msg_errordetail += ("\n（他" + (msg_errornum - msg_errormaxnum) + "個のエラーがあります。）");
                                    }
                                    System.Windows.MessageBox.Show(string.Format("解析中にエラーが発生しました\n\n{0}", msg_errordetail));
                                }
                            }
                            break;
                        case MenuType.ImportableFolder:
                        case MenuType.PdfFolder:
                        case MenuType.ImageFolder:
                            #region
                            {
                                // Set only when a file actually yields an entry; it decides
                                // whether the 'no importable files' message is shown.
                                bool isExecuted = false;
                                // Reassigned for each accepted file before it is used; it is only
                                // read when isOK is true.
                                MenuType taretmenutype = MenuType.Unknown;

                                //フォルダ指定のダイアログの移動で最後に指定したフォルダを残すというオプションが欲しいので
                                //最後に指定したフォルダを記憶
                                string[] files = GetFilesInFolder("");
                                // An empty folder or a cancelled folder picker ends the branch
                                // with no progress window and no message.
                                if (files.Count() != 0)
                                {
                                    using (PleaseWaitProgress dlg = new PleaseWaitProgress(PLEASE_WAIT_TITLE))
                                    {
                                        dlg.Message = PLEASE_WAIT_MESSAGE;

                                        foreach (string filepath in files)
                                        {
                                            bool isOK = false;
                                            // ImportableFolder tries the PDF test first, then the
                                            // image test; PdfFolder and ImageFolder each use only
                                            // their own test.
                                            if (menutype == MenuType.PdfFolder || menutype == MenuType.ImportableFolder)
                                            {
                                                // The test looks for the substring anywhere in the
                                                // lower-cased path, not only at the end, so a name
                                                // such as x.pdf.bak is also treated as a PDF.
                                                if (filepath.ToLower().Contains(".pdf"))
                                                {
                                                    isOK = true;
                                                    taretmenutype = MenuType.PdfFile;
                                                }
                                            }
                                            if (!isOK)
                                            {
                                                if (menutype == MenuType.ImageFolder || menutype == MenuType.ImportableFolder)
                                                {
                                                    // The same substring test covers each image
                                                    // extension; ".tif" also matches ".tiff" names.
                                                    if (filepath.ToLower().Contains(".jpg")
                                                        || filepath.ToLower().Contains(".jpeg")
                                                        || filepath.ToLower().Contains(".png")
                                                        || filepath.ToLower().Contains(".gif")
                                                        || filepath.ToLower().Contains(".tif")
                                                        || filepath.ToLower().Contains(".bmp"))
                                                    {
                                                        isOK = true;
                                                        taretmenutype = MenuType.ImageFile;
                                                    }
                                                }
                                            }
                                            // Files that pass neither test are skipped silently
                                            // and are not counted as errors.
                                            if (isOK)
                                            {
                                                dlg.Status = "解析中：" + System.IO.Path.GetFileName(filepath);
                                                try
                                                {
                                                    foreach (AnalyzedDiscriminfo v in ExecuteSimpleToList(taretmenutype, filepath))
                                                    {
                                                        list.Add(v);
                                                        isExecuted = true;
                                                        if (!multi)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                                catch (Exception exd)
                                                {
                                                    Log.Write(LogSeverity.Error, exd.Message);
                                                    if (msg_errornum < msg_errormaxnum)
                                                    {
                                                        if (!string.IsNullOrEmpty(msg_errordetail))
                                                        {
                                                            msg_errordetail += "\n";
                                                        }
                                                        msg_errordetail += exd.Message;
                                                    }
                                                    msg_errornum++;
                                                }
                                            }
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(msg_errordetail))
                                    {
                                        if (msg_errornum > msg_errormaxnum)
                                        {
                                            msg_errordetail += ("\n（他" + (msg_errornum - msg_errormaxnum) + "個のエラーがあります。）");
                                        }
                                        System.Windows.MessageBox.Show(string.Format("解析中にエラーが発生しました\n\n{0}", msg_errordetail));
                                    }
                                    else if (!isExecuted)
                                    {
                                        // Reached when no file failed and none produced an entry,
                                        // whether no file matched or the matching files simply
                                        // held no codes.
                                        System.Windows.MessageBox.Show("フォルダ内に取込可能なファイルは存在しませんでした");
                                    }
                                }
                            }
                            #endregion
                            break;
                        case MenuType.WebCam:
                            // The webcam path needs no file, so an empty path is passed.
                            foreach (AnalyzedDiscriminfo v in ExecuteSimpleToList(menutype, string.Empty))
                            {
                                list.Add(v);
                                if (!multi)
                                {
                                    break;
                                }
                            }
                            break;
                        case MenuType.BarcodeReader:
                            // The barcode string travels in the file parameter;
                            // ExecuteSimpleToList passes it to the analyser.
                            foreach (AnalyzedDiscriminfo v in ExecuteSimpleToList(menutype, barcode))
                            {
                                list.Add(v);
                                if (!multi)
                                {
                                    break;
                                }
                            }
                            break;
                    }
                    return list.ToArray();
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
                // Fallback after any exception escaped the switch; entries already gathered in
                // list are dropped.
                return new List<AnalyzedDiscriminfo>().ToArray();
            }

            /// <summary>
            /// Scans one source with a new QRCodeScanVM and returns every entry found. Exceptions
            /// go back to the caller, where the multi-file and folder loops count them per file.
            /// </summary>
            private static AnalyzedDiscriminfo[] ExecuteSimpleToList(MenuType menutype, string file)
            {
                try
                {

                    List<AnalyzedDiscriminfo> list = new List<AnalyzedDiscriminfo>();
                    QRCodeScanVM qrvm = new QRCodeScanVM();

                    switch (menutype)
                    {
                        case MenuType.PdfFile:
                            foreach (AnalyzedDiscriminfo v in qrvm.ScanFromPDF(file, true))
                            {
                                list.Add(v);
                            }
                            break;
                        case MenuType.ImageFile:
                            // Start time for pacing: each image scan is stretched so that it takes
                            // at least about one second.
                            DateTime beginTime = DateTime.Now;
                            foreach (AnalyzedDiscriminfo v in qrvm.ScanFromImage(file, true))
                            {
                                list.Add(v);
                            }
                            // Any exception from the pacing step is ignored, so the entries
                            // already scanned are still returned.
                            try
                            {
                                //秒
                                int requestSeconde = 1;
                                //1秒以内に1ファイル処理したかの判定
                                DateTime curTime = DateTime.Now;
                                // TimeSpan.Seconds is the whole-second part, which is 0 for any
                                // elapsed time under a second, so whenever this branch runs the
                                // sleep is 1000 ms. For example, a 0.3 s scan is followed by a
                                // full 1 s sleep.
                                if (beginTime.AddSeconds(requestSeconde).CompareTo(curTime) > 0)
                                {
                                    Thread.Sleep((requestSeconde * 1000) - (curTime - beginTime).Seconds * 1000);
                                }
                            }
                            catch
                            { 
                            }
                            break;
                        case MenuType.WebCam:
                            // When the scan command cannot run, the user is told that no camera is
                            // connected and an empty array is returned.
                            if (qrvm.ScanWebcamCmd.CanExecute(null))
                            {
                                qrvm.ScanWebcamCmd.Execute(null);
                                // AnalyzedData is added even when it is null; MenuExecute removes
                                // null entries before adding to the collection.
                                list.Add(qrvm.AnalyzedData);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Webカメラが接続されていません");
                            }
                            break;
                        case MenuType.BarcodeReader:
                            AnalyzedDiscriminfo v2 = qrvm.AnalyzeBarcode(file, true);
                            // A string that yields no entry produces an empty array rather than a
                            // null element.
                            if (v2 != null)
                            {
                                list.Add(v2);
                            }
                            break;
                    }
                    return list.ToArray();
                }
                catch (Exception ex)
                {
                    // Passes the exception to Execute's per-file or outer catch, which decides
                    // whether it is shown, counted or only logged.
                    throw ex;
                }
            }
            /// <summary>
            /// ファイルを取得
            /// </summary>
            private static string[] GetFiles(string filetype, bool multiSelect)
            {
                #region ファイル読込
                // filetype selects the filter: "pdf" and "image" (case-insensitive) get their own
                // filters, and any other value, including "", gets the combined image and PDF
                // filter.
                Microsoft.Win32.OpenFileDialog of = new Microsoft.Win32.OpenFileDialog();
                // With CheckFileExists the picker refuses paths that do not exist, so callers only
                // receive existing files.
                of.CheckFileExists = true;
                of.Multiselect = multiSelect;
                if (filetype.Equals("pdf", StringComparison.OrdinalIgnoreCase))
                {
                    // ToUpper builds the title and label text, e.g. "PDFファイル選択", while the pattern
                    // itself stays "*.pdf".
                    of.Title = filetype.ToUpper() + "ファイル選択";
                    of.Filter = filetype.ToUpper() + "ファイル(*." + filetype + ")|*." + filetype;
                }
                else if (filetype.Equals("image", StringComparison.OrdinalIgnoreCase))
                {
                    of.Title = "画像ファイル選択";
                    of.Filter = "画像ファイル(*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp)|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp";
                }
                else
                {
                    of.Title = "画像またはPDFファイル選択";
                    of.Filter = "取込可能ファイル(*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp;*.pdf)|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp;*.pdf";
                }
                // ShowDialog returns bool?, and comparing it with true treats cancel and a null
                // result the same way.
                if (of.ShowDialog() == true)
                {
                    return of.FileNames;
                }
                #endregion
                // An empty array rather than null, so the callers' Count() > 0 checks work after a
                // cancel.
                return new List<string>().ToArray();
            }

            private static string[] GetFilesInFolder(string defaultpath)
            {
                // An empty argument means "use the stored folder"; every caller in this file
                // passes "".
                string path = defaultpath;
                if (string.IsNullOrEmpty(path))
                {
                    path = GetFilesInFolderDefaultPath();
                }
                string folder = GetFolderSentakuDialog(path);
                if (!string.IsNullOrEmpty(folder))
                {
                    // The folder is written back only when it differs from the start path; a first
                    // run with nothing stored compares "" with the choice, so it is always saved.
                    if (!path.Equals(folder))
                    {
                        SetFilesInFolderDefaultPath(folder);
                    }
                    // Returns top-level files of every type and no subfolders; Execute does the
                    // extension filtering.
                    return System.IO.Directory.GetFiles(folder);
                }
                return new List<string>().ToArray();
            }

            private static string GetFilesInFolderDefaultPath()
            {
                // Returns "" when nothing has been stored yet or the profile cannot be read,
                // because GetString swallows errors.
                return QRCodeScanUtil.GetString(QRCODEINFO_FilesInFolderDefaultPath);
            }
            private static void SetFilesInFolderDefaultPath(string defaultPath)
            {
                QRCodeScanUtil.SetString(QRCODEINFO_FilesInFolderDefaultPath, defaultPath);
            }

            #region private

            /// <summary>
            /// フォルダ選択のダイアログを起動し、
            /// 選択されたフォルダを返す
            /// </summary>
            /// <param name="defaultpath"></param>
            /// <returns></returns>
            private static string GetFolderSentakuDialog(string defaultpath)
            {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.Description = "フォルダを指定してください。";
                // With Desktop as the root, browsing is limited to folders under the desktop tree;
                // SelectedPath preselects the remembered folder.
                fbd.RootFolder = Environment.SpecialFolder.Desktop;
                fbd.SelectedPath = defaultpath;
                fbd.ShowNewFolderButton = true;

                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    return fbd.SelectedPath;
                }
                // An empty string signals cancel, and GetFilesInFolder treats it as no selection.
                return string.Empty;
            }

            private static bool IsPdfFile(string f)
            {
                // Compares the real extension case-insensitively: "Scan.PDF" gives true,
                // "a.pdf.bak" gives false.
                string ext = System.IO.Path.GetExtension(f);
                if (ext.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                return false;
            }
            #endregion
            #endregion

            #region QRCodeScanUtil
            /// <summary>
            /// Small key/value store backed by one XML file. Every Get and Set reloads the file
            /// from disk, so nothing is cached between calls.
            /// </summary>
            public class QRCodeScanUtil
            {
                // 返却値 : プロファイルのファイル格納パス
                private static string GetProfilePath()
                {
                    // The profile lives under the user's temp folder; CreateDirectory also creates
                    // any missing intermediate folders.
                    string wfilepath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Legal\\LTApps\\QRCode");
                    if (!Directory.Exists(wfilepath))
                    {
                        Directory.CreateDirectory(wfilepath);
                    }
                    return System.IO.Path.Combine(wfilepath, "QRScanInfo.xml");
                }

                // 入力値   : key
                // 返却値   : 該当するプロパティのXElement要素
                public static XElement LoadTargetElement(string key)
                {
                    // Loads the profile, then returns the element at Configurations/key under the
                    // QRScanInfo root, creating any missing elements in memory on the way.
                    string wfilepath = GetProfilePath();
                    XDocument xd = null;
                    string wRootNode = "QRScanInfo";

                    try
                    {
                        // A missing or unreadable file falls into the catch, where a new document
                        // holding only the root is used instead.
                        xd = XDocument.Load(wfilepath);
                    }
                    catch
                    {
                        xd = new XDocument();
                        xd.Add(new XElement(wRootNode));
                        try
                        {
                            // A failed save is ignored; the in-memory document is still used for
                            // this call.
                            xd.Save(wfilepath);
                        }
                        catch 
                        { 
                        }
                    }

                    // 該当要素が存在すれば戻す
                    string wkey = "Configurations/" + key;
                    // When the XPath finds nothing, the walk below runs instead; it reuses
                    // existing elements, so repeated calls return the stored element rather than
                    // adding duplicates.
                    if (xd.XPathSelectElement(wkey) != null)
                    {
                        return xd.XPathSelectElement(wkey);
                    }

                    // If the file's root element has another name, el is null and the walk throws;
                    // GetString, Get, SetString and Set catch that and fall back.
                    XElement el = xd.Element(wRootNode);

                    // 無ければ作る
                    foreach (string wPath in wkey.Split('/'))
                    {
                        // Empty segments are skipped, so stray slashes in a key do not create
                        // elements with empty names. For example,
                        // "Configurations/FilesInFolderDefaultPath" steps to Configurations, then
                        // to FilesInFolderDefaultPath inside it.
                        if (!string.IsNullOrEmpty(wPath))
                        {
                            XElement sub = el.Element(wPath);
                            if (sub == null)
                            {
                                el.Add(new XElement(wPath));
                                sub = el.Element(wPath);
                            }
                            el = sub;
                        }
                    }
                    // Newly created elements exist only in memory until Save writes the document.
                    return el;
                }

                // 入力値   : element
                // 返却値   : 無し
                public static void Save(XElement element)
                {
                    try
                    {
                        string wfilepath = GetProfilePath();
                        // Saves the whole document that owns the element, so every setting in the
                        // file is written back, not just this one; errors are ignored.
                        element.Document.Save(wfilepath);
                    }
                    catch
                    {
                    }
                }

                // 入力値   : プロパティ名
                // 返却値   : 設定値
                public static string GetString(string key)
                {
                    try
                    {
                        // プロパティが存在しなければ要素追加
                        XElement el = QRCodeScanUtil.LoadTargetElement(key);
                        // A newly created element has an empty Value, so an unset key reads as ""
                        // and nothing is written to disk.
                        return el.Value;
                    }
                    catch
                    {
                    }
                    return string.Empty;
                }

                // 入力値   : プロパティ名
                // 返却値   : 設定値
                public static bool Get(string key)
                {
                    try
                    {
                        // プロパティが存在しなければ要素追加
                        XElement el = QRCodeScanUtil.LoadTargetElement(key);
                        bool bPropval = false;
                        // bool.TryParse accepts "True" or "False" in any case; any other text,
                        // including "", gives false.
                        if (bool.TryParse(el.Value, out bPropval))
                        {
                            return bPropval;
                        }
                    }
                    catch
                    {
                    }
                    return false;
                }

                // 入力値   : プロパティ、プロパティ値
                // 返却値   : 無し
                public static void SetString(string key, string value)
                {
                    try
                    {
                        // プロパティが存在しなければ要素追加
                        XElement el = QRCodeScanUtil.LoadTargetElement(key);
                        // Setting Value replaces the element's content with plain text before the
                        // document is saved.
                        el.Value = value;
                        QRCodeScanUtil.Save(el);
                    }
                    catch
                    {
                    }
                }
                // 入力値   : プロパティ、プロパティ値
                // 返却値   : 無し
                public static void Set(string key, bool value)
                {
                    try
                    {
                        // プロパティが存在しなければ要素追加
                        XElement el = QRCodeScanUtil.LoadTargetElement(key);
                        // bool.ToString writes "True" or "False", which Get can parse back.
                        el.Value = value.ToString();
                        QRCodeScanUtil.Save(el);
                    }
                    catch
                    {
                    }
                }
            }
            #endregion

            #region 列挙体

            /// <summary>
            /// Unknown appears in this file only as the placeholder start value for the scanner
            /// type in the folder branch.
            /// </summary>
            public enum MenuType
            {
                /// <summary>
                /// 不明
                /// </summary>
                Unknown,
                /// <summary>
                /// 取込可能ファイル
                /// </summary>
                ImportableFile,
                /// <summary>
                /// 取込可能ファイル(複数)
                /// </summary>
                ImportableFiles,
                /// <summary>
                /// 取込可能フォルダ
                /// </summary>
                ImportableFolder,

                /// <summary>
                /// PDFファイル
                /// </summary>
                PdfFile,
                /// <summary>
                /// PDFファイル(複数)
                /// </summary>
                PdfFiles,
                /// <summary>
                /// PDFフォルダ
                /// </summary>
                PdfFolder,

                /// <summary>
                /// 画像ファイル
                /// </summary>
                ImageFile,
                /// <summary>
                /// 画像ファイル(複数)
                /// </summary>
                ImageFiles,
                /// <summary>
                /// 画像フォルダ
                /// </summary>
                ImageFolder,

                /// <summary>
                /// Webカメラ
                /// </summary>
                WebCam,

                /// <summary>
                /// バーコードリーダ
                /// </summary>
                BarcodeReader,
            }
            #endregion
        }
    }
}
