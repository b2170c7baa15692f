/*
 * Hosts a WebBrowser that fills the form. Run navigates it to the XML file's absolute path and
 * pumps messages until the document has loaded or 60 seconds have passed. Only after a completed
 * load does it wrap the browser in a JSValidationExecutor.
 */
using System;
using System.Windows.Forms;

namespace Legal.G2Bridge.LFenrobexShinseishoCheck
{
    /// <summary>
    /// 申請書XMLを（そのスタイルシートで表示した）ブラウザに読み込み、
    /// Web-A検証スクリプトを実行する。STAスレッドから呼ぶこと。
    /// </summary>
    public class LFenrobexShinseishoChecker : Form
    {
        private readonly WebBrowser _browser = new WebBrowser();

        public LFenrobexShinseishoChecker()
        {
            _browser.Dock = DockStyle.Fill;
            // Script error dialogs are hidden so that a failing page script does not raise a modal
            // prompt during the wait loop.
            _browser.ScriptErrorsSuppressed = true;
            Controls.Add(_browser);
        }

        /// <summary>
        /// 検証する申請書XMLのパス
        /// </summary>
        public string ShinseishoXmlPath { get; set; }

        /// <summary>
        /// 検証結果（読み込めなかった場合はnull）
        /// </summary>
        public JSValidationExecutor ValidationResult { get; private set; }

        public void Run()
        {
            ValidationResult = null;
            bool completed = false;
            _browser.DocumentCompleted += (s, e) => completed = true;
            _browser.Navigate(new Uri(System.IO.Path.GetFullPath(ShinseishoXmlPath)));
            // A page that does not load within the limit gives no result (null).
            DateTime limit = DateTime.Now.AddSeconds(60);
            while (!completed)
            {
                if (DateTime.Now > limit)
                    return;
                // DoEvents lets the browser process its messages on this thread; without it
                // DocumentCompleted would not be raised and the loop would run until the time
                // limit.
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            ValidationResult = new JSValidationExecutor(_browser);
        }
    }
}
