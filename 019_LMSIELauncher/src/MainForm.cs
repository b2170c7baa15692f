/*
 * Opens a web page in an Internet Explorer instance driven through COM, submits the form named
 * postForm once a document finishes loading, then closes itself. The Shown handler creates the
 * browser, hooks its events and navigates; both event handlers hand their work back to the form
 * thread with BeginInvoke. The _formSubmitted flag tells FormClosing whether to quit the browser
 * or only release the COM reference. Exceptions are shown as text in txtMsg.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace LMSIELauncher
{
    /// <summary>
    /// Internet Explorer の起動およびHTMLの操作を実施するメインフォーム クラス
    /// </summary>
    public partial class MainForm : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Type.Missing stands for each omitted optional Navigate argument; it is kept in a field
        /// because those arguments are passed by ref, which needs a variable.
        /// </summary>
        object nullVal = Type.Missing;
        private Legal.MS.TLB.IE.InternetExplorerClass _ieApp;
        /// <summary>
        /// Set only after submit() has returned; while false, FormClosing quits the browser.
        /// </summary>
        private bool _formSubmitted;

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// 初回起動時の HTML アドレス
        /// </summary>
        public String StartHTMLFile { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ローデイング
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                TopLevel = true;
                // Places the caret at the start with nothing selected, so the message text is not
                // shown highlighted.
                this.txtMsg.Select(0, 0);
            }
            catch (global::System.Exception ex)
            {
                WriteExceptionMessage(ex);
            }
        }

        /// <summary>
        /// 表示完了時: Internet Explorer を起動し、初回起動時の HTML を開く
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            try
            {
                this._ieApp = new Legal.MS.TLB.IE.InternetExplorerClass();
                // The handlers are attached before Visible and Navigate, so no event raised by
                // this navigation can arrive before they are in place.
                this._ieApp.DocumentComplete += ieApp_DocumentComplete;
                this._ieApp.WindowClosing += ieApp_WindowClosing;
                this._ieApp.Visible = true;
                this._ieApp.Navigate(StartHTMLFile, ref nullVal, ref nullVal, ref nullVal, ref nullVal);
            }
            catch (global::System.Exception ex)
            {
                WriteExceptionMessage(ex);
            }
        }

        /// <summary>
        /// IE の エラーを書き込み
        /// </summary>
        /// <param name="ex"></param>
        private void WriteExceptionMessage(System.Exception ex)
        {
            try
            {
                String errMessage = "エラーが発生しました。：" + ex.Message;

                this.txtMsg.Text = errMessage;
                this.txtMsg.Select(0, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Internet Explorer のウィンドウを閉じるときのイベント
        /// </summary>
        /// <param name="IsChildWindow"></param>
        /// <param name="Cancel"></param>
        void ieApp_WindowClosing(bool IsChildWindow, ref bool Cancel)
        {
            try
            {
                // Closing the browser window closes this form too; BeginInvoke runs Close on the
                // form's own thread after this handler returns, and Cancel is left unchanged.
                this.BeginInvoke(new Action(() =>
                {
                    Close();
                }));
            }
            catch (System.Exception ex)
            {
                this.BeginInvoke(new Action(() =>
                {
                    WriteExceptionMessage(ex);
                }));
            }
        }

        /// <summary>
        /// Internet Explorer のドキュメント読み込み完了時のイベント
        /// </summary>
        /// <param name="pDisp"></param>
        /// <param name="URL"></param>
        void ieApp_DocumentComplete(object pDisp, ref object URL)
        {
            global::Legal.MS.TLB.IE.InternetExplorer ie;
            global::Legal.MS.TLB.HTML.IHTMLDocument2 document;
            global::Legal.MS.TLB.HTML.IHTMLFormElement form;

            try
            {
                //  ブラウザの com オジェクトを取得
                ie = pDisp as global::Legal.MS.TLB.IE.InternetExplorer;
                // If pDisp is not an InternetExplorer object, ie is null and this line throws,
                // which lands in the catch and shows the error text.
                document = ie.Document as global::Legal.MS.TLB.HTML.IHTMLDocument2;

                //  ドキュメントのフォーム オブジェクトを取得
                form = document.forms.item("postForm", null) as global::Legal.MS.TLB.HTML.IHTMLFormElement;

                form.submit();

                // Closing only after submit() has returned. FormClosing then releases _ieApp
                // and leaves the browser open.
                this.BeginInvoke(new Action(() =>
                {
                    this._formSubmitted = true;
                    Close();
                }));
            }
            catch (System.Exception ex)
            {
                this.BeginInvoke(new Action(() =>
                {
                    WriteExceptionMessage(ex);
                }));
            }
        }

        /// <summary>
        /// フォームを閉じる（アプリケーションを終了させる）ときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_FormClosing(object sender, global::System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                if (this._ieApp != null)
                {
                    if (!this._formSubmitted)
                    {
                        // The browser is quit only when no submit has happened, for example after
                        // a load error or when this form is closed first.
                        this._ieApp.Quit();
                    }
                    // The COM reference is released in both cases; clearing the field keeps any
                    // later pass from using the released object.
                    Marshal.ReleaseComObject(this._ieApp);
                    this._ieApp = null;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
