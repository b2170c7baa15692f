/*
 * A WPF dialog that reads a barcode from a webcam, polling the preview every 200 ms and decoding
 * each snapshot with ZXing's BarcodeReader until one succeeds. On success it puts the text in
 * ScanedCode, sets DialogResult to true and closes. The device list shows the view's cameras as
 * "index:name" labels, and picking one forwards the index to the view. LastUseMgr saves the chosen
 * device while the window is closing and restores it after the first render. The timer is paused
 * while devices change and disposed on close, before the camera is closed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Drawing;
using ZXing;
using Legal.WebCam;
using System.Xml.Linq;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan {
    /// <summary>
    /// WebCamScanDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class WebCamScanDialog : Window {
        #region Cache manager
        /// <summary>
        /// Keeps the last used device as Index and Name child elements of the element returned by
        /// LoadTargetElement("LastUse").
        /// </summary>
        class LastUseMgr : WebCamInfoBaseMgr {
            public class ContextValue {
                /// <summary>
                /// 最後に選択したインデックス
                /// </summary>
                public int Index { get; set; }
                /// <summary>
                /// 最後に選択したデバイス名
                /// </summary>
                public string Name { get; set; }

                /// <summary>
                /// 常にnon-nullなコンテキストを返します
                /// </summary>
                /// <returns></returns>
                public static ContextValue CreateNew() {
                    ContextValue value = new ContextValue();
                    // Index -1 with an empty Name means nothing is remembered, and
                    // Window_ContentRendered skips the restore when Name is empty.
                    value.Index = -1;
                    value.Name = string.Empty;
                    return value;
                }
            }
            /// <summary>
            /// Old children are removed first, so repeated saves keep exactly one Index and one
            /// Name. Any failure is swallowed, so closing is never blocked.
            /// </summary>
            public static void Set(ContextValue value) {
                if (value == null) {
                    return;
                }
                try {
                    var targetEle = LoadTargetElement("LastUse");
                    targetEle.RemoveAll();
                    targetEle.Add(new XElement("Index", value.Index.ToString()));
                    targetEle.Add(new XElement("Name", value.Name));
                    Save(targetEle);
                }
                catch {
                }
            }
            /// <summary>
            /// A missing element makes Element(...) return null, and reading .Value then throws,
            /// which yields the default. Unparsable Index text leaves Index at -1 but still reads
            /// Name.
            /// </summary>
            public static ContextValue Get() {
                var value = ContextValue.CreateNew();
                try {
                    var targetEle = LoadTargetElement("LastUse");
                    var temp = targetEle.Element("Index").Value;
                    int index = 0;
                    if (int.TryParse(temp, out index)) {
                        value.Index = index;
                    }
                    temp = targetEle.Element("Name").Value;
                    value.Name = temp;
                    return value;
                }
                catch {
                }
                return ContextValue.CreateNew();
            }
        }
        #endregion

        private System.Windows.Forms.Timer _webCamTimer;

        public WebCamScanDialog() {
            InitializeComponent();
        }

        public string ScanedCode {
            get;
            set;
        }
        private void Cancel_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
            RefreshDevices();

            //前回最後に利用したデバイスを選択するように設定
            try {
                var last = LastUseMgr.Get();
                // The saved index is only reused if the label there still matches, for example
                // when item 1 still reads "1:name". An index out of range throws and is swallowed.
                if (!string.IsNullOrEmpty(last.Name) && this.devices.Items[last.Index].ToString().Equals(last.Name)) {
                    this.devices.SelectedIndex = last.Index;
                }
            }
            catch {
            }

            //タイマーを設定
            _webCamTimer = new System.Windows.Forms.Timer();
            // A Windows Forms timer raises Tick on the thread that created it, so the handler can
            // touch WPF controls directly.
            _webCamTimer.Tick += new EventHandler(webCamTimer_Tick);
            _webCamTimer.Interval = 200;
            _webCamTimer.Start();
        }

        void webCamTimer_Tick(object sender, EventArgs e) {
            if (_webCamTimer.Enabled) {
                // Stopping first means the 200 ms wait is counted from the end of each decode
                // attempt.
                _webCamTimer.Stop();
                using (Bitmap bmp = this.view.GetSnapshot()) {
                    // The using block still runs on the early return, and the timer is restarted
                    // so the next tick tries again.
                    if (bmp == null) {
                        //次のTicketに期待する
                        _webCamTimer.Start();
                        return;
                    }
                    var reader = new BarcodeReader();
                    var result = reader.Decode(bmp);
                    // The first decode that succeeds ends the dialog, and the timer is not
                    // restarted. Window_Closed disposes it.
                    if (result != null) {
                        this.ScanedCode = result.Text;
                        this.DialogResult = true;
                        this.Close();
                        return;
                    }
                }
                // No barcode was found in this frame, so polling resumes.
                _webCamTimer.Start();
            }
        }

        private void RefreshDevices() {
            // _webCamTimer is still null on the first call from Window_ContentRendered.
            if (_webCamTimer != null) {
                _webCamTimer.Stop();
            }
            this.view.Reset();
            List<string> list = new List<string>();
            int currentIndex = 0;
            foreach (var temp in this.view.GetCamaraList()) {
                // Putting the position in each label means the saved Name check in
                // Window_ContentRendered also checks the position.
                list.Add(currentIndex++ + ":" + temp);
            }
            this.devices.ItemsSource = list;
            if (this.devices.Items.Count > 0) {
                // Setting SelectedIndex raises devices_SelectionChanged, which passes the index
                // back to the view.
                this.devices.SelectedIndex = this.view.SelectedCameraIndex;
            }
            if (_webCamTimer != null) {
                _webCamTimer.Start();
            }
        }

        private void devices_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (_webCamTimer != null) {
                _webCamTimer.Stop();
            }
            this.view.SelectedCameraIndex = this.devices.SelectedIndex;
            // If the view did not accept the index, the list selection is cleared. This raises the
            // event again with -1.
            if (this.view.SelectedCameraIndex != this.devices.SelectedIndex) {
                this.devices.SelectedIndex = -1;
            }
            if (_webCamTimer != null) {
                _webCamTimer.Start();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            RefreshDevices();
        }

        /// <summary>
        /// Closed runs after Closing, so the device is recorded before the camera is closed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            if (_webCamTimer != null) {
                _webCamTimer.Stop();
                _webCamTimer.Dispose();
            }
            this.view.CurrentCamClose();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            //前回最後に利用したデバイスを記録
            try {
                var last = new LastUseMgr.ContextValue();
                last.Index = this.devices.SelectedIndex;
                // With nothing selected, SelectedItem is null and ToString throws. The exception
                // is caught, so the previous record stays.
                last.Name = this.devices.SelectedItem.ToString();
                LastUseMgr.Set(last);
            }
            catch {
            }
        }
    }
}
