/*
 * Reads barcodes from two sources at once, keystrokes from a keyboard or barcode reader and frames
 * from a web camera, and both end in the view model's AnalyzeBarcode. Menu clicks only forward a
 * menu type to the QRListScanVM taken from DataContext. Keystrokes collect in _cacheText within a
 * 1.3-second window that starts at _keyStartTime, and the text is flushed once it reaches
 * BarcodeLength. Showing the camera view creates a 600 ms Windows Forms timer whose ticks take a
 * snapshot and decode it with ZXing. Hiding the view or closing the window stops the timer and
 * closes the camera, and device refreshes and selection changes pause the timer around their work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Legal.WebCam.Control;
using System.Drawing;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan
{
    /// <summary>
    /// QRListScanDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class QRListScanDialog : Window
    {
        /// <summary>
        /// Polling timer for camera snapshots. It is null until the camera view is first shown, and
        /// a new instance is built each time the view becomes visible.
        /// </summary>
        System.Windows.Forms.Timer _webCamTimer = null;

        /// <summary>
        /// 最終キー入力時刻
        /// </summary>
        DateTime _keyStartTime = DateTime.MinValue;

        /// <summary>
        /// キャッシュキー文字列
        /// </summary>
        string _cacheText = "";

        #region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public QRListScanDialog()
        {
            InitializeComponent();
        }

        #endregion // 初期化

        #region イベントハンドルによる動作

        #region メニュー

        /// <summary>
        /// メインメニュー ウェブカメラ押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnWebcam_Click(object sender, RoutedEventArgs e)
        {
            // Every menu handler here has this shape: it acts only when DataContext is a
            // QRListScanVM and silently ignores the click otherwise. The handlers differ only in
            // the MenuType they pass.
            QRListScanVM vm = this.DataContext as QRListScanVM;
            if (null != vm)
                vm.MenuExecute(QRListScanVM.MenuExecuter.MenuType.WebCam);
        }

        /// <summary>
        /// メインメニュー 画像ファイル
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnImage_Click(object sender, RoutedEventArgs e)
        {
            QRListScanVM vm = this.DataContext as QRListScanVM;
            if (null != vm)
                vm.MenuExecute(QRListScanVM.MenuExecuter.MenuType.ImageFiles);
        }

        /// <summary>
        /// メインメニュー PDF
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnPdf_Click(object sender, RoutedEventArgs e)
        {
            QRListScanVM vm = this.DataContext as QRListScanVM;
            if (null != vm)
                vm.MenuExecute(QRListScanVM.MenuExecuter.MenuType.PdfFiles);
        }

        /// <summary>
        /// メインメニュー 画像フォルダ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnImageFolder_Click(object sender, RoutedEventArgs e)
        {
            QRListScanVM vm = this.DataContext as QRListScanVM;
            if (null != vm)
                vm.MenuExecute(QRListScanVM.MenuExecuter.MenuType.ImageFolder);
        }

        /// <summary>
        /// メインメニュー PDFフォルダ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnPdfFolder_Click(object sender, RoutedEventArgs e)
        {
            QRListScanVM vm = this.DataContext as QRListScanVM;
            if (null != vm)
                vm.MenuExecute(QRListScanVM.MenuExecuter.MenuType.PdfFolder);
        }

        /// <summary>
        /// メインメニュー 取込可能なファイルリスト作成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnFile_Click(object sender, RoutedEventArgs e)
        {
            QRListScanVM vm = this.DataContext as QRListScanVM;
            if (null != vm)
                vm.MenuExecute(QRListScanVM.MenuExecuter.MenuType.ImportableFiles);
        }

        /// <summary>
        /// メインメニュー 取込可能なフォルダリスト作成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnFolder_Click(object sender, RoutedEventArgs e)
        {
            QRListScanVM vm = this.DataContext as QRListScanVM;
            if (null != vm)
                vm.MenuExecute(QRListScanVM.MenuExecuter.MenuType.ImportableFolder);
        }

        /// <summary>
        /// WebCam表示非表示ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Only flips the flag on the collection view model. The camera is started and stopped
            // in WebCamView_IsVisibleChanged.
            QRListScanVM vm = this.DataContext as QRListScanVM;
            if (null != vm)
                vm.CollectionVM.IsShowWebCam = !vm.CollectionVM.IsShowWebCam;
        }
        #endregion

        #region バーコードリーダー・キーボード

        /// <summary>
        /// キー入力監視
        /// WebCam,キーボード（バーコードリーダー含む）の両方に対応可能にしたため、web部分はビハインドに用意しています。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            QRListScanVM vm = this.DataContext as QRListScanVM;
            if (null == vm)
                return;

            try
            {
                // Any key outside A–Z, D0–D9 and NumPad0–NumPad9 is marked handled and leaves the
                // buffer untouched. Keys such as Enter, Tab, Space or Shift therefore never reach
                // the focused control.
                if (!IsLetterOrDigit(e.Key))
                {
                    e.Handled = true; // イベントキャンセル
                    return;
                }

                // 前回のキーが長時間前にきた場合はキャッシュの初期化
                if (string.IsNullOrEmpty(this._cacheText))
                {
                    // An empty buffer starts a new scan and stamps its start time.
                    this._keyStartTime = DateTime.Now;
                    this._cacheText = string.Empty;
                }
                else if (this._keyStartTime.AddSeconds(1.3).CompareTo(DateTime.Now) <= 0)
                {
                    // The buffer is stale once 1.3 seconds have passed since its first key. With a
                    // start at 10:00:00.0, a key at 10:00:01.2 is appended, but one at 10:00:01.4
                    // drops the partial text and starts a fresh buffer holding only that key.
                    this._keyStartTime = DateTime.Now;
                    this._cacheText = string.Empty;
                }

                // 取得文字列化
                string keyString = convertKeyString(e.Key);

                // キャッシュに加算
                this._cacheText += keyString;

                // 指定の桁数貯まったら判定する
                if (this._cacheText.Length == vm.BarcodeLength)
                {
                    // CSVデータ解析とList表示
                    vm.AnalyzeBarcode(this._cacheText);

                    // キャッシュ初期化
                    this._keyStartTime = DateTime.MinValue;
                    // Because each key adds one character, the equality test fires on exactly the
                    // key that completes the code. Afterwards both the text and the start time
                    // return to their idle values.
                    this._cacheText = string.Empty;
                }
            }
            catch
            {
                // An exception only cancels this key and leaves the buffer as it was. If
                // AnalyzeBarcode throws, the full-length text stays, and later keys make it longer
                // than BarcodeLength until the 1.3-second reset clears it.
                e.Handled = true;
            }
        }

        /// <summary>
        /// キー情報→文字列変換
        /// </summary>
        /// <param name="k"></param>
        /// <returns></returns>
        private string convertKeyString(Key k)
        {
            // Maps an accepted key to a single character. A letter key already prints as one
            // upper-case letter, since Shift is not consulted (Key.Q gives "Q"). Top-row digits
            // print as "D7" and lose the leading D. Keypad digits print as "NumPad7" and lose the
            // prefix.
            string ks = k.ToString();
            if (2 == ks.Length) // 数値の場合
            {
                ks = ks.Substring(1);
            }
            if (ks.Contains("NumPad"))
            {
                ks = ks.Replace("NumPad", "");
            }
            return ks;
        }

        /// <summary>
        /// Key情報が英数字かどうか？
        /// </summary>
        /// <param name="k"></param>
        /// <returns></returns>
        private bool IsLetterOrDigit(Key k)
        {
            // Accepts 46 key values (ten top-row digits, ten keypad digits and 26 letters), which
            // produce 36 distinct characters. Every other key returns false.
            switch (k)
            {
                #region // D
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    return true;
                #endregion
                #region NumPad
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                    return true;
                #endregion
                #region Letter
                case Key.A:
                case Key.B:
                case Key.C:
                case Key.D:
                case Key.E:
                case Key.F:
                case Key.G:
                case Key.H:
                case Key.I:
                case Key.J:
                case Key.K:
                case Key.L:
                case Key.M:
                case Key.N:
                case Key.O:
                case Key.P:
                case Key.Q:
                case Key.R:
                case Key.S:
                case Key.T:
                case Key.U:
                case Key.V:
                case Key.W:
                case Key.X:
                case Key.Y:
                case Key.Z:
                    return true;
                #endregion
            }
            return false;
        }

        #endregion

        #region カメラ


        /// <summary>
        /// ウィンドウ表示完了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// ウィンドウ破棄
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // The timer is stopped and disposed before the camera is closed, so no tick asks a
            // closed device for a snapshot.
            if (null != this._webCamTimer)
            {
                this._webCamTimer.Stop();
                this._webCamTimer.Dispose();
            }
            this.view.CurrentCamClose();
        }

        /// <summary>
        /// 常時監視タイマ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void webCamTimer_Tick(object sender, EventArgs e)
        {
            // カメラ接続されていれば、カメラから画像を読み込む
            // カメラ接続されていなければ、何もしない
            // WebCamがON状態で、画像データはNUll出ない場合
            if (this._webCamTimer.Enabled)
            {
                // The tick stops the timer while it captures and decodes, so ticks do not pile up
                // during slow work. The Enabled check skips the work once another handler has
                // stopped the timer.
                this._webCamTimer.Stop();

                // Any capture or decode failure is swallowed, and the timer is started again after
                // the try either way.
                try
                {
                // webカメラから画像をキャプチャ
                using (Bitmap bm = this.view.GetSnapshot())
                {
                    if (null == bm)
                    {
                        // The early return skips the Start at the end of the method, so the timer
                        // is restarted here before leaving.
                        this._webCamTimer.Start();
                        return;
                    }

                    // 画像データを読み取り
                    ZXing.BarcodeReader br = new ZXing.BarcodeReader();
                    // Decode returns null when the frame holds no barcode, and then this tick does
                    // nothing more. A decoded text goes to the same AnalyzeBarcode that keyboard
                    // input uses.
                    ZXing.Result result = br.Decode(bm);

                    if (null != result)
                    {
                        QRListScanVM vm = this.DataContext as QRListScanVM;
                        if (null != vm)
                        {
                            vm.AnalyzeBarcode(result.Text);
                        }
                    }
                }
                }
                catch
                {
                    /*no op.*/
                }

                // 常時入力可能な状態に戻す
                this._webCamTimer.Start();
            }
        }

        /// <summary>
        /// webカメラリスト更新
        /// </summary>
        private void RefreshDevices()
        {
            // Rebuilds the camera drop-down from scratch: polling pauses, the view is reset, the
            // names are relisted and the view's remembered index is reselected. Any exception is
            // swallowed.
            try
            {
                // 常時チェックをOFFにする
                if (null != this._webCamTimer)
                {
                    this._webCamTimer.Stop();
                }

                // 一旦全終了
                this.view.Reset();

                // ドロップダウンにカメラ機器名を表示
                List<string> list = new List<string>();
                int index = 0;
                // Entries read "0:name", "1:name" in GetCamaraList order. Each prefix therefore
                // matches the list position, which devices_SelectionChanged passes to
                // view.SelectedCameraIndex.
                foreach (string s in this.view.GetCamaraList())
                    list.Add((index++) + ":" + s);

                // ドロップダウンにカメラ機器名を表示
                this.devices.ItemsSource = list; // カメラデバイス名のwstringリスト

                // カメラ機器名が取得できていれば、最後に使用したデバイスを選択
                if (0 < this.devices.Items.Count)
                {
                    // The index is reselected only when at least one camera was listed. Changing
                    // SelectedIndex can raise devices_SelectionChanged, which hands the index back
                    // to the view.
                    this.devices.SelectedIndex = view.SelectedCameraIndex;
                }

                // 常時チェックをONにする
                if (null != this._webCamTimer)
                {
                    this._webCamTimer.Start();
                }
            }
            catch
            {
                /*no op.*/
            }
        }

        /// <summary>
        /// カメラ選択コンボボックスアイテム選択時イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void devices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 常時監視一時停止
            if (null != this._webCamTimer)
                this._webCamTimer.Stop();

            // 選択設定
            this.view.SelectedCameraIndex = this.devices.SelectedIndex;
            // If reading the index back from the view gives a different value, the view did not
            // take it. The drop-down is then cleared instead of showing a camera that is not
            // selected.
            if (this.view.SelectedCameraIndex != this.devices.SelectedIndex)
            {
                this.devices.SelectedIndex = -1;
            }

            // 常時監視開始
            if (null != this._webCamTimer)
                this._webCamTimer.Start();
        }

        /// <summary>
        /// 再描画ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Refreshes the device list only. It neither reapplies the camera index nor creates a
            // timer, unlike showing the view.
            RefreshDevices();
        }

        /// <summary>
        /// 表示する・しないイベント
        /// Viewが表示される・あるいはVieが非表示になる前にイベント発火する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebCamView_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // 非アクティブの場合はありえないかも？
            if (!this.IsActive)
                return;

            // Visibility changes that arrive while the window is not active are ignored entirely.
            // Inside the try, all failures are swallowed.
            try
            {
                bool b = (bool)e.NewValue;
                // Viewか表示されたタイミング
                if (b)
                {
                    RefreshDevices();

                    // Reassigning the remembered index by way of -1 makes the view receive the
                    // selection again after Reset, even though the final index equals the old one.
                    int selectedCameraIndex = this.view.SelectedCameraIndex;
                    this.view.SelectedCameraIndex = -1;
                    this.view.SelectedCameraIndex = selectedCameraIndex;

                    // Timer起動
                    this._webCamTimer = new System.Windows.Forms.Timer();
                    // A new timer is created on every show and disposed by the hide branch, so
                    // show and hide must alternate for only one timer to be running.
                    this._webCamTimer.Tick += new EventHandler(webCamTimer_Tick);
                    // A tick stops the timer while it works and starts it again afterwards, so
                    // each 600 ms wait counts from the end of the previous attempt.
                    this._webCamTimer.Interval = 600;
                    this._webCamTimer.Start();
                }
                // Viweが非表示ないし破棄される前
                else
                {
                    // The tick handler is unhooked and the timer disposed before CurrentCamClose,
                    // so no tick requests a snapshot from a closed camera.
                    if (null != this._webCamTimer)
                    {
                        // Timer破棄
                        this._webCamTimer.Tick -= new EventHandler(webCamTimer_Tick);
                        this._webCamTimer.Stop();
                        this._webCamTimer.Dispose();
                    }

                    // Cam終了
                    this.view.CurrentCamClose();
                }
            }
            catch
            {
                /*no op.*/
            }
        }
        #endregion // カメラ
        #endregion // イベントハンドルによる動作
    }
}
