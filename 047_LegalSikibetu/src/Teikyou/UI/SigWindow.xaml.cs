/*
 * Signs each path in FilePathList with a key the user selects, then closes and reports success
 * through DialogResult. On load it asks the PKI kit to select a key pair token, passing this
 * window's handle as owner. An exception shows its message and closes, and a null token closes
 * without a message. Signing runs on a BackgroundWorker so the window stays responsive, and on
 * completion the token is disposed before any error is shown. Callers must fill FilePathList
 * before the window loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Interop;
using System.IO;
using Legal.Security;
using Legal.Security.Crypto;
using Legal.Security.PKIKitLib;
using Legal.Sikibetu.Teikyou.DataModel;

namespace Legal.Sikibetu.Teikyou.UI {
    /// <summary>
    /// SigWindow.xaml の相互作用ロジック
    /// 署名を行うウィンドウを表示する
    /// </summary>
    public partial class SigWindow : Window {
        // true=正常、false=異常
        private Boolean _result = false;

        // 鍵情報
        private IPkiKeyPairToken _signerToken = null;

        // 署名するファイルパスリスト
        public List<string> FilePathList = new List<string>();

        public SigWindow() {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {

            this._signerToken = null;
            try {

                // 鍵情報の取得を試みる
                this._signerToken = PKIKitKeyPairToken.SelectKeyPairToken(
                                        new WindowInteropHelper(this).Handle);

            } catch (Exception ex) {

                // v2.1.5: このタイミングで、鍵が選択できないのはある意味エラー。
                // 署名ボタンを押したときのウィンドウ表示でエラー出すべきだったが、
                // 2013/06に修正の機会がなかった
                ErrorShowExit(ex);
                return;
            }

            // A null token with no exception ends the window with _result still false.
            if (this._signerToken == null) {
                Close();
                return;
            }

            //署名はデータが大きいと非常に時間がかかるので、BackgroundWorkerを使って
            //処理させる
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }


        private void worker_DoWork(object sender, DoWorkEventArgs e) {

            // Stays true only if every file's Sign returns 0; an empty list leaves it false.
            Boolean resultFlag = FilePathList.Count > 0;
            foreach (String filePath in FilePathList) {

                // Relative paths are resolved against the process's current directory before
                // signing.
                string fullPath = System.IO.Path.GetFullPath(filePath);

                // v1.1.2: エディタの署名と違って、明示的な鍵にしか対応してないので、ここで制御する
                SignFile signFile = new SignFile();

                // Any nonzero return marks the whole batch as failed, but the loop still signs the
                // remaining files.
                if (0 != signFile.Sign(fullPath, this._signerToken)) {
                    resultFlag = false;
                }
            }
            // Written on the worker thread and read in Window_Closing only after the worker has
            // completed.
            this._result = resultFlag;
        }

        /// <summary>
        /// 非同期署名完了時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_RunWorkerCompleted(
            object sender, RunWorkerCompletedEventArgs e) {

            // 鍵情報をいったんクリアする
            if (this._signerToken != null) {
                this._signerToken.Dispose();
                this._signerToken = null;
            }

            // An exception thrown in DoWork arrives here as e.Error; the assignment to _result was
            // skipped, so the dialog reports false.
            if (e.Error != null) {
                ErrorShowExit(e.Error);
                return;
            }

            Close();
        }

        private void ErrorShowExit(string msg) {

            MessageBox.Show(this, msg);

            Close();
        }
        private void ErrorShowExit(Exception ex) {

            MessageBox.Show(this, ex.Message);

            Close();
        }

        /// <summary>
        /// Closeダイアログで出す値をセットする。
        /// 正常にUIを閉じていいかで渡すかを使い分けている
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e) {
            // Every close path passes through here, so the result is true only when all files
            // returned zero from Sign.
            DialogResult = this._result;
        }
    }
}
