/*
 * Lets the user pick up one QR code from a PDF, an image file or a webcam dialog, checks it with
 * DiscriminfoAnalyzer, and hands the accepted result back through AnalyzedData. Every source ends
 * in ScanedBarcode, whose setter normalizes the text; OnOkCmd then analyzes that text again,
 * stores AnalyzedData and closes the window with DialogResult true. CreateQRCodeScanDialog must
 * run before the scan handlers so that _scanDialog is set for automatic confirmation. Last-used
 * folders and a visibility switch persist in an XML profile through the nested QRCodeScanUtil, and
 * the startup-webcam flag through WebCamInfoBaseMgr. PDF scans render pages into a temporary work
 * folder that is removed afterwards.
 */
using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho;
using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;
using Legal.Util.PDF;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan {
    //メイン画面ViewModel
    class QRCodeScanVM : VMBase {

        public static int BarcodeLength = 62;
        private static ILog Log = Logger.GetLog(typeof(QRCodeScanVM));

        private const string WEBCAMINFO_StartupWebCam = "StartupWebCam";              //起動はじめからWebCamを使う

        public string ScanedBarcode {
            get {
                return _scanedBarcode;
            }

            // The incoming text is passed through StringUtility.ZenkakuToHankaku, then every
            // carriage return and line feed is removed, so a code read as "ABC\r\n" is stored
            // without its line breaks. Change notification is raised on every set, even when the
            // value is unchanged.
            set {
                //
                // 変換処理
                //
                string t = StringUtility.ZenkakuToHankaku(value);

                // \rを削除
                t = t.Replace("\r", string.Empty);
                // \nを削除
                t = t.Replace("\n", string.Empty);

                _scanedBarcode = t;
                OnPropertyChanged("ScanedBarcode");
            }
        }

        /// <summary>
        /// Written only by OnOkCmd and DoImportFile, and only with a result that passed analysis;
        /// the caller reads it after the dialog returns true. It keeps its previous value when a
        /// later confirmation fails.
        /// </summary>
        public AnalyzedDiscriminfo AnalyzedData { get; private set; }

        /// <summary>
        /// The view model becomes the window's DataContext and keeps the window in _scanDialog;
        /// without this call _scanDialog stays null, so automatic confirmation still sets
        /// AnalyzedData but closes nothing.
        /// </summary>
        public Window CreateQRCodeScanDialog() {
            var window = new QRCodeScanDialog();
            window.DataContext = this;
            _scanDialog = window;
            return window;
        }

        #region corn param
        private string _scanedBarcode;
        private Window _scanDialog;
        private ICommand _scanPdfCmd;
        private ICommand _scanImageCmd;
        private ICommand _scanWebcamCmd;
        private RelayCommand _okCmd;
        private RelayCommand _cancelCmd;
        private RelayCommand _clearBarcodeCmd;
        #endregion

        #region PDF読み出し用
        /// <summary>
        /// Created lazily on first read and then returned as the same instance; the other command
        /// properties follow this pattern.
        /// </summary>
        public ICommand ScanPdfCmd {
            get {
                if (_scanPdfCmd == null) {
                    _scanPdfCmd = new RelayCommand(new Action<object>(this.OnScanPdfCmd));
                }

                return _scanPdfCmd;
            }
        }

        /// <summary>
        /// A path passed as parameter is used only if the file exists; otherwise a file dialog
        /// opens in the last PDF folder. Cancelling the dialog leaves the path empty and nothing
        /// else happens.
        /// </summary>
        public void OnScanPdfCmd(object parameter) {
            String pdfFile = string.Empty;
            if (parameter != null) {
                pdfFile = parameter.ToString();
                if (!File.Exists(pdfFile)) {
                    pdfFile = string.Empty;
                }
            }

            if (string.IsNullOrEmpty(pdfFile)) {
                var dialog = new OpenFileDialog();
                dialog.CheckFileExists = true;
                dialog.Multiselect = false;
                dialog.Title = "PDFファイルを指定してください";
                dialog.Filter = "PDFファイル(*.pdf)|*.pdf";

                dialog.InitialDirectory = PdfImportedPath;

                if (dialog.ShowDialog() == true) {
                    pdfFile = dialog.FileName;
                }
            }

            if (!string.IsNullOrEmpty(pdfFile) && File.Exists(pdfFile)) {
                // The folder is remembered before the scan, so it is kept even when no valid code
                // is found.
                PdfImportedPath = Path.GetDirectoryName(pdfFile);
                // Scan failures, including the exception thrown when no code is accepted, are
                // shown in a message box instead of reaching the caller.
                try {
                    if (this.ScanFromPDF(pdfFile)) {
                        // Confirms and closes only when automatic analysis is on; see ExecOkCmd.
                        this.ExecOkCmd(this._scanDialog);
                    }
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns true or throws; it never returns false. Page images are scanned in the order
        /// Directory.GetFiles returns them, and the first code accepted by a silent AnalyzeBarcode
        /// call becomes ScanedBarcode. The work folder is deleted in the finally block on success
        /// and on failure.
        /// </summary>
        public bool ScanFromPDF(string pdfFile) {
            string workAreaName = GetWorkFile();
            try {
                // The GUID name is new for each call, but a leftover folder at the same path is
                // still cleared before use.
                if (Directory.Exists(workAreaName)) {
                    IOUtils.DeleteDirectory(workAreaName);
                }
                Directory.CreateDirectory(workAreaName);

                PDFUtility.ExportImageFiles(pdfFile, workAreaName, "");

                bool getValid = false;
                var fileNames = Directory.GetFiles(workAreaName);
                foreach (var fileName in fileNames) {
                    var validatedBarcodes = BarcodeScanUtil.ScanFromImage(fileName);
                    foreach (var validatedBarcode in validatedBarcodes) {
                        if (!string.IsNullOrEmpty(validatedBarcode)) {
                            // canShowError is false here, so rejected codes produce no message
                            // boxes while scanning goes on.
                            var analyzedData = AnalyzeBarcode(validatedBarcode, false);
                            if (analyzedData != null) {
                                this.ScanedBarcode = validatedBarcode;
                                Log.Write(LogSeverity.Info, pdfFile + "のQRコードををスキャン");
                                getValid = true;
                                break;
                            }
                        }
                    }
                    // The inner break only leaves the loop over codes in one image; this one stops
                    // scanning the remaining page images.
                    if (getValid) break;
                }

                if (getValid) {
                    return true;
                }
                // Reached when the PDF produced no images or none of them held an accepted code.
                throw new Exception("PDFファイルから有効なQRコードが取得できませんでした。\n　ファイル：" + pdfFile);
            } catch (Exception ex) {
                throw ex;
            } finally {
                if (Directory.Exists(workAreaName)) {
                    IOUtils.DeleteDirectory(workAreaName);
                }
            }
        }


        /// <summary>
        /// PDFの読み込み
        /// </summary>
        /// <param name="pdfFile">Pdfファイル</param>
        /// <param name="multi">複数読みか？</param>
        /// <returns>分析データ</returns>
        public AnalyzedDiscriminfo[] ScanFromPDF(string pdfFile, bool multi) {
            // Unlike the single-code overload, this one leaves ScanedBarcode alone and returns the
            // analyzed results. With multi true every accepted code from every page is collected;
            // with multi false scanning stops at the first. For example, two pages holding one
            // valid code each give two entries or one. Throws when nothing is accepted.
            string workAreaName = GetWorkFile();
            try {
                if (Directory.Exists(workAreaName)) {
                    IOUtils.DeleteDirectory(workAreaName);
                }
                Directory.CreateDirectory(workAreaName);

                PDFUtility.ExportImageFiles(pdfFile, workAreaName, "");

                var analyzedDatas = new List<AnalyzedDiscriminfo>();
                var fileNames = Directory.GetFiles(workAreaName);
                foreach (var fileName in fileNames) {
                    var validatedBarcodes = BarcodeScanUtil.ScanFromImage(fileName);
                    foreach (var validatedBarcode in validatedBarcodes) {
                        if (!string.IsNullOrEmpty(validatedBarcode)) {
                            var analyzedData = AnalyzeBarcode(validatedBarcode, false);
                            if (analyzedData != null) {
                                analyzedDatas.Add(analyzedData);
                                Log.Write(LogSeverity.Info, pdfFile + "のQRコードををスキャン");
                            }
                        }
                        // Checked after each code, empty ones included, so the loop stops as soon
                        // as one result exists; the check below ends the page loop the same way.
                        if (!multi && analyzedDatas.Count == 1) break;      //単一読みで、すでに1件読み込まれている場合、読み込みを中止する。
                    }
                    if (!multi && analyzedDatas.Count == 1) break;      //単一読みで、すでに1件読み込まれている場合、読み込みを中止する。
                }

                if (analyzedDatas.Count > 0) {
                    return analyzedDatas.ToArray();
                }
                throw new Exception("PDFファイルから有効なQRコードが取得できませんでした。\n　ファイル：" + pdfFile);
            } catch (Exception ex) {
                throw ex;
            } finally {
                if (Directory.Exists(workAreaName)) {
                    IOUtils.DeleteDirectory(workAreaName);
                }
            }
        }
        #endregion





        #region 画像読み出し
        public ICommand ScanImageCmd {
            get {
                if (_scanImageCmd == null) {
                    _scanImageCmd = new RelayCommand(new Action<object>(this.OnScanImageCmd));
                }

                return _scanImageCmd;
            }
        }

        public void OnScanImageCmd(object parameter) {
            var imageFile = string.Empty;
            if (parameter != null) {
                var path = parameter.ToString();
                if (File.Exists(path)) {
                    imageFile = path;
                }
            }

            if (string.IsNullOrEmpty(imageFile)) {
                var dialog = new OpenFileDialog();
                dialog.CheckFileExists = true;
                dialog.Multiselect = false;
                dialog.Title = "画像ファイルを指定してください";
                dialog.Filter = "画像ファイル(*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp)|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp";

                dialog.InitialDirectory = ImageImportedPath;

                if (dialog.ShowDialog() == true) {
                    imageFile = dialog.FileName;
                }
            }

            if (!string.IsNullOrEmpty(imageFile) && File.Exists(imageFile)) {
                ImageImportedPath = Path.GetDirectoryName(imageFile);
                try {
                    if (this.ScanFromImage(imageFile)) {
                        this.ExecOkCmd(this._scanDialog);
                    }
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns true or throws. Analysis runs with messages on, so every non-empty code that is
        /// rejected shows its own message box before the next code is tried, and the final
        /// exception follows if none is accepted.
        /// </summary>
        public bool ScanFromImage(string imageFile) {
            try {
                var validatedBarcodes = BarcodeScanUtil.ScanFromImage(imageFile);
                foreach (var validatedBarcode in validatedBarcodes) {
                    if (!string.IsNullOrEmpty(validatedBarcode)) {
                        var analyzedData = AnalyzeBarcode(validatedBarcode, true);
                        if (analyzedData != null) {
                            this.ScanedBarcode = validatedBarcode;
                            Log.Write(LogSeverity.Info, imageFile + "のQRコードををスキャン");
                            return true;
                        }
                    }
                }
                throw new Exception("画像情報から有効なQRコードが取得できませんでした。\n　ファイル：" + imageFile);
            } catch (Exception ex) {
                throw ex;
            }
        }

        /// <summary>
        /// Imageの読み込み
        /// </summary>
        /// <param name="imageFile">画像ファイル</param>
        /// <param name="multi">複数読みか？</param>
        /// <returns>分析データ</returns>
        public AnalyzedDiscriminfo[] ScanFromImage(string imageFile, bool multi) {
            // Same as the PDF variant but for one image and without a work folder; analysis is
            // silent, results are returned and ScanedBarcode is untouched.
            try {
                var analyzedDatas = new List<AnalyzedDiscriminfo>();
                var validatedBarcodes = BarcodeScanUtil.ScanFromImage(imageFile);
                foreach (var validatedBarcode in validatedBarcodes) {
                    if (!string.IsNullOrEmpty(validatedBarcode)) {
                        var analyzedData = AnalyzeBarcode(validatedBarcode, false);
                        if (analyzedData != null) {
                            analyzedDatas.Add(analyzedData);
                            Log.Write(LogSeverity.Info, imageFile + "のQRコードををスキャン");
                        }
                    }
                    if (!multi && analyzedDatas.Count == 1) break;      //単一読みで、すでに1件読み込まれている場合、読み込みを中止する。
                }

                if (analyzedDatas.Count > 0) {
                    return analyzedDatas.ToArray();
                }
                throw new Exception("画像情報から有効なQRコードが取得できませんでした。\n　ファイル：" + imageFile);
            } catch (Exception ex) {
                throw ex;
            }
        }
        #endregion



        #region Webカメラ
        public ICommand ScanWebcamCmd {
            get {
                if (_scanWebcamCmd == null) {
                    // CanExecute follows WebCamUtil.CanUsableWebCam, so the webcam command is
                    // disabled when no usable camera is reported.
                    _scanWebcamCmd = new RelayCommand(new Action<object>(this.OnScanWebcamCmd), new Predicate<object>(this.OnScanWebcamCanExecute));
                }
                return _scanWebcamCmd;
            }
        }

        public bool CanUsableWebCam {
            get { return WebCamUtil.CanUsableWebCam; }
        }

        public bool OnScanWebcamCanExecute(object parameter) {
            return this.CanUsableWebCam;
        }

        /// <summary>
        /// Only a confirmed webcam dialog is handled. The code is analyzed with messages on; an
        /// empty code shows a prompt to scan, and a rejected one leaves ScanedBarcode unchanged and
        /// the scan window open.
        /// </summary>
        public void OnScanWebcamCmd(object parameter) {
            var dialog = new WebCamScanDialog();
            if (dialog.ShowDialog() == true) {
                var scanedCode = dialog.ScanedCode;
                var analyzedData = AnalyzeBarcode(scanedCode, true);
                if (analyzedData != null) {
                    this.ScanedBarcode = scanedCode;
                    Log.Write(LogSeverity.Info, "WebカメラのQRコードををスキャン");
                    this.ExecOkCmd(this._scanDialog);
                }
            }
        }
        #endregion

        #region 一つのqrコードを取り込んだ時の、作成確定する、しない動作を制御する。
        /// <summary>
        /// 読み込んだQRコードからデータの確定を行うコマンドを実行する
        /// </summary>
        /// <param name="par"></param>
        public void ExecOkCmd(object par) {
            // IsNotAutomaticAnalyze is a plain unsaved property, false by default, so confirmation
            // is automatic unless a caller sets it; when true the code stays in ScanedBarcode
            // until OK is pressed.
            if (!IsNotAutomaticAnalyze) {
                this.OnOkCmd(par);
            }
        }
        #endregion

        #region OkCmd
        public ICommand OkCmd {
            get {
                if (_okCmd == null) {
                    _okCmd = new RelayCommand(new Action<object>(this.OnOkCmd));
                }
                return _okCmd;
            }
        }

        private void OnOkCmd(object par) {
            // The current ScanedBarcode is analyzed again with messages on. On failure the window
            // stays open and AnalyzedData keeps its earlier value.
            var analyzedData = AnalyzeBarcode(this.ScanedBarcode, true);
            if (analyzedData == null) {
                return;
            }

            AnalyzedData = analyzedData;
            // AnalyzedData is already set before this block, so any exception from setting
            // DialogResult or closing is swallowed without losing the result; a parameter that is
            // not a Window only skips closing.
            try {
                var window = par as Window;
                if (window != null) {
                    window.DialogResult = true;
                    window.Close();
                }
            } catch {
            }
        }
        #endregion

        #region CancelCmd
        public ICommand CancelCmd {
            get {
                if (_cancelCmd == null) {
                    _cancelCmd = new RelayCommand(new Action<object>(this.OnCancelCmd));
                }
                return _cancelCmd;
            }
        }

        /// <summary>
        /// Close sits outside the try, so the window is closed even if setting DialogResult throws,
        /// as WPF does when the window was not shown as a dialog.
        /// </summary>
        private void OnCancelCmd(object par) {
            var window = par as Window;
            if (window == null) return;

            try {
                window.DialogResult = false;
            } catch {
            }
            window.Close();
        }
        #endregion

        #region バーコードの文字列を解析する

        /// <summary>
        /// Returns null for a null or empty string, for an exception from the analyzer, or for a
        /// result whose UketsukeJohoPattern is 0; otherwise the analyzer's result. canShowError
        /// only decides whether the reason appears in a message box. A new analyzer is created for
        /// each call.
        /// </summary>
        public AnalyzedDiscriminfo AnalyzeBarcode(string barcode, bool canShowError) {
            if (string.IsNullOrEmpty(barcode)) {
                if (canShowError) {
                    MessageBox.Show("QRコードをスキャンして下さい");
                }
                return null;
            }

            //QRコード登記情報識別文章分析器
            var analyzer = new DiscriminfoAnalyzer();
            AnalyzedDiscriminfo analyzedData = null;
            try {
                analyzedData = analyzer.Analyze(barcode);
                // A pattern of 0 is treated as a code without registration identification data and
                // is rejected like an invalid one.
                if (analyzedData.UketsukeJohoPattern == 0) {
                    if (canShowError) {
                        MessageBox.Show("スキャンしたQRコードは登記識別情報を含んでいません");
                    }
                    return null;
                }

                return analyzedData;
            } catch (Exception ex) {
                if (canShowError) {
                    MessageBox.Show(ex.Message);
                }
                return null;
            }
        }
        #endregion

        #region 作業ディレクトリ作成処理
        /// <summary>
        /// Ensures the shared parent folder under the user temp directory exists and returns a
        /// fresh child path named by a GUID in "N" format, 32 hex digits without hyphens. The child
        /// folder itself is not created here; the PDF scans create and delete it.
        /// </summary>
        private static string GetWorkFile() {
            string toughWorkSpace = Path.Combine(Path.GetTempPath(), @"Legal\FenrobexApi");

            if(!Directory.Exists(toughWorkSpace)) {
                Directory.CreateDirectory(toughWorkSpace);
            }
            return Path.Combine(toughWorkSpace, Guid.NewGuid().ToString("N"));
        }
        #endregion

        #region barcodeを削除
        public ICommand ClearBarcodeCmd {
            get {
                if (_clearBarcodeCmd == null) {
                    _clearBarcodeCmd = new RelayCommand(new Action<object>(this.OnClearBarcode));
                }
                return _clearBarcodeCmd;
            }
        }

        /// <summary>
        /// A TextBox passed as parameter gets focus so the next code can be entered at once; any
        /// other parameter is ignored. Clearing goes through the property so bindings are notified.
        /// </summary>
        private void OnClearBarcode(object par) {
            if (par != null) {
                var textKun = par as System.Windows.Controls.TextBox;
                if (textKun != null) {
                    textKun.Focus();
                }
            }
            ScanedBarcode = string.Empty;
        }

        #endregion

        #region 今後利用
        private class WebCamInfoMgr : WebCamInfoBaseMgr {
        }
        #endregion


        #region シーケンス制御用項目
        /// <summary>
        /// null means not loaded yet; the value is read from the webcam profile once and then
        /// cached.
        /// </summary>
        private bool? _isStartupUseWebCam = null;
        /// <summary>
        /// 起動時から、WebCamを起動するか
        /// </summary>
        public bool IsStartupUseWebCam {
            // WebCamInfoBaseMgr.Get yields false for a missing or unparsable entry, so by default
            // the camera is not started.
            get {
                if (!_isStartupUseWebCam.HasValue) {
                    _isStartupUseWebCam = WebCamInfoBaseMgr.Get(WEBCAMINFO_StartupWebCam);
                }
                return _isStartupUseWebCam.Value;
            }
            // Each set updates the cache and writes the webcam profile right away.
            set {
                _isStartupUseWebCam = value;
                WebCamInfoBaseMgr.Set(WEBCAMINFO_StartupWebCam, value);
            }
        }


        /// <summary>
        /// Key in the QR profile; the getter below reads it on every access.
        /// </summary>
        private const string QRCODEINFO_IsNotAutomaticAnalyzeVisibility = "IsNotAutomaticAnalyzeVisibility";
        /// <summary>
        /// 手動分析するかどうか。
        /// true：手動分析、false：自動分析
        /// </summary>
        public bool IsNotAutomaticAnalyze { get; set; }
        /// <summary>
        /// 手動分析するかどうか可視性で持ちたい。
        /// 当初、DialogからXamlでボタンのVisibilityをバインドしようとしたが、データコンテキストがDialogServiceでDialogを生成される為、できなかった。
        /// </summary>
        public Visibility IsNotAutomaticAnalyzeVisibility {
            // Only the exact, case-sensitive text "Visible" gives Visible; a missing entry reads
            // as an empty string and gives Collapsed.
            get {
                if (QRCodeScanUtil.GetString(QRCODEINFO_IsNotAutomaticAnalyzeVisibility).Equals("Visible")) {
                    return Visibility.Visible;
                } else {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// An empty cache means not loaded, so an empty stored value is read again from the profile
        /// on every get.
        /// </summary>
        private string _imageImportedPath = string.Empty;
        private const string QRCODEINFO_ImageImportedPath = "ImageImportedPath";
        /// <summary>
        /// 最後に読み取りを行った画像ファイルがあるフォルダ
        /// </summary>
        public string ImageImportedPath {
            get {
                if (string.IsNullOrEmpty(_imageImportedPath)) {
                    _imageImportedPath = QRCodeScanUtil.GetString(QRCODEINFO_ImageImportedPath);
                }
                return _imageImportedPath;
            }
            set {
                // The profile is written and the notification raised only when the folder changes;
                // the notification name is the key constant, which matches the property name.
                if (!_imageImportedPath.Equals(value)) {
                    _imageImportedPath = value;
                    QRCodeScanUtil.SetString(QRCODEINFO_ImageImportedPath, value);
                    OnPropertyChanged(QRCODEINFO_ImageImportedPath);
                }
            }
        }

        /// <summary>
        /// Same lazy-load and write-through behaviour as ImageImportedPath, kept under its own
        /// profile key for PDF folders.
        /// </summary>
        private string _pdfImportedPath = string.Empty;
        private const string QRCODEINFO_PdfImportedPath = "PdfImportedPath";
        /// <summary>
        /// 最後に読み取りを行ったPdfがあるフォルダ
        /// </summary>
        public string PdfImportedPath {
            get {
                if (string.IsNullOrEmpty(_pdfImportedPath)) {
                    _pdfImportedPath = QRCodeScanUtil.GetString(QRCODEINFO_PdfImportedPath);
                }
                return _pdfImportedPath;
            }
            set {
                if (!_pdfImportedPath.Equals(value)) {
                    _pdfImportedPath = value;
                    QRCodeScanUtil.SetString(QRCODEINFO_PdfImportedPath, value);
                    OnPropertyChanged(QRCODEINFO_PdfImportedPath);
                }
            }
        }


        /// <summary>
        /// When the saved startup flag is true and the webcam command can execute, the webcam scan
        /// opens at once.
        /// </summary>
        public void DoContentRenderedEvent(object parameter) {
            if (IsStartupUseWebCam && this.ScanWebcamCmd.CanExecute(null)) {
                ScanWebcamCmd.Execute(null);
            }
        }
        #endregion

        #region 取り込みボタン押下時、処理
        /// <summary>
        /// Takes the first result from QRListScanVM.MenuExecuter.Execute as AnalyzedData and closes
        /// the window with DialogResult true. A null or empty result leaves the window open and
        /// AnalyzedData unchanged.
        /// </summary>
        public void DoImportFile(object window) {
            AnalyzedDiscriminfo[] analyzedDatas = QRListScanVM.MenuExecuter.Execute(QRListScanVM.MenuExecuter.MenuType.ImportableFile, false, string.Empty);
            if (analyzedDatas != null && analyzedDatas.Count() > 0) {
                AnalyzedData = analyzedDatas.ElementAt(0);
                try {
                    var wnd = window as Window;
                    if (wnd != null) {
                        wnd.DialogResult = true;
                        wnd.Close();
                    }
                } catch {
                }
            }
        }
        #endregion

        /// <summary>
        /// Stores string and bool settings in QRScanInfo.xml in a temp folder, one element per key
        /// under QRScanInfo/Configurations. Every call reloads the file, and failures are
        /// swallowed, so readers get an empty string or false.
        /// </summary>
        public class QRCodeScanUtil {

            private static string GetProfilePath() {
                string toughWorkSpace = Path.Combine(Path.GetTempPath(), @"Legal\LTApps\QRCode");

                if (!Directory.Exists(toughWorkSpace)) {
                    Directory.CreateDirectory(toughWorkSpace);
                }
                return Path.Combine(toughWorkSpace, "QRScanInfo.xml");
            }

            /// <summary>
            /// Loads the file fresh on every call. If loading fails because the file is missing or
            /// not valid XML, a new document holding only the root is used and saved over the file,
            /// with save errors ignored.
            /// </summary>
            public static XElement LoadTargetElement(string key) {
                string filePath = GetProfilePath();
                XDocument doc = null;
                string parentElementName = "QRScanInfo";
                try {
                    doc = XDocument.Load(filePath);
                } catch {
                    doc = new XDocument();
                    doc.Add(new XElement(parentElementName));
                    try {
                        doc.Save(filePath);
                    } catch {
                    }
                }

                // The key "PdfImportedPath" gives the path "Configurations/PdfImportedPath"; a key
                // containing '/' adds further levels.
                string path = "Configurations/" + key;
                if (doc.XPathSelectElement(path) != null) {
                    return doc.XPathSelectElement(path);
                }


                //なかったら追加
                XElement element = doc.Element(parentElementName);


                // Walks from the root one segment at a time, reusing an existing child or adding a
                // new one. For the example path the result is
                // QRScanInfo/Configurations/PdfImportedPath; added elements live only in memory
                // until Save is called.
                foreach (string pathName in path.Split('/')) {
                    if (!string.IsNullOrEmpty(pathName)) {
                        XElement subElement = element.Element(pathName);
                        if (subElement == null) {
                            element.Add(new XElement(pathName));
                            subElement = element.Element(pathName);
                        }
                        element = subElement;
                    }
                }
                return element;
            }

            /// <summary>
            /// Saves the whole document the element belongs to, so the element must come from
            /// LoadTargetElement; write errors are swallowed.
            /// </summary>
            public static void Save(XElement element) {
                try {
                    string filePath = GetProfilePath();
                    element.Document.Save(filePath);
                } catch {
                }
            }

            /// <summary>
            /// A missing key yields the empty value of the newly added element; any exception also
            /// yields an empty string.
            /// </summary>
            public static string GetString(string key) {
                try {
                    XElement element = LoadTargetElement(key);
                    return element.Value;
                } catch {
                }
                return string.Empty;
            }

            /// <summary>
            /// bool.TryParse accepts "true" or "false" in any letter case; a missing entry, other
            /// text or an error gives false.
            /// </summary>
            public static bool Get(string key) {
                try {
                    XElement element = LoadTargetElement(key);
                    bool valueBool = false;
                    if (bool.TryParse(element.Value, out valueBool)) {
                        return valueBool;
                    }
                } catch {
                }
                return false;
            }

            /// <summary>
            /// Each call reads, changes and rewrites the whole file.
            /// </summary>
            public static void SetString(string key, string value) {
                try {
                    XElement element = LoadTargetElement(key);
                    element.Value = value;
                    Save(element);
                } catch {
                }
            }

            /// <summary>
            /// Stored as "True" or "False" by bool.ToString, which Get parses back.
            /// </summary>
            public static void Set(string key, bool value) {
                try {
                    XElement element = LoadTargetElement(key);
                    element.Value = value.ToString();
                    Save(element);
                } catch {
                }
            }

        }
    }
}
