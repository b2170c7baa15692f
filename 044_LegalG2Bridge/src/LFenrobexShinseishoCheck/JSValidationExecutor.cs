/*
 * Runs the page's validate script in a WinForms WebBrowser as soon as the object is built, and
 * exposes the parsed outcome. The constructor calls Validate. Validate escapes ampersands in the
 * body HTML and invokes the script. SetResult then stores the raw string in _orgRes and its
 * slash-separated pieces in _resultItems. IsSuccess, ScriptErrorOccurred, ResultItemCount and
 * GetResultItem all read that stored state, so they reflect only the one run made by the
 * constructor. When a run fails without a script error, the page is scrolled to the top and the
 * text and HTML of the ErrorInputArea element are copied into public properties.
 */
using System;
using System.Linq;

using System.Windows.Forms;

using JalsaLia.Util.Logging;

namespace Legal.G2Bridge.LFenrobexShinseishoCheck
{
    /// <summary>
    /// Web-A検証スクリプトの実行クラス
    /// </summary>
    public class JSValidationExecutor
    {
        /// <summary>
        /// ログオブジェクト
        /// </summary>
        private static readonly ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(JSValidationExecutor));

        /// <summary>
        /// 完了引数
        /// </summary>
        private int _kanryo;

        private string _orgRes;

        private string[] _resultItems;

        /// <summary>
        /// 指定されたブラウザオブジェクトに対して
        ///  スクリプトの実行を行う
        /// </summary>
        /// <param name="wBrowser"></param>
        public JSValidationExecutor(WebBrowser wBrowser)
        {
            Validate(wBrowser);
        }

        /// <summary>
        /// 完了引数
        /// </summary>
        public int ArgKanryo
        {
            get { return _kanryo; }
        }

        /// <summary>
        /// 指定されたブラウザオブジェクトに対して
        ///  スクリプトの実行を行う
        /// </summary>
        /// <param name="wBrowser"></param>
        private void Validate(WebBrowser wBrowser)
        {
            if (wBrowser == null)
            {
                throw new ArgumentNullException("WebBrowserが設定されていません");
            }
            // The script receives ArgKanryo as its single argument.
            object[] args = new object[] { ArgKanryo };

            HtmlDocument document = wBrowser.Document;

            string zeobi = document.Body.InnerHtml;

            //XSLによる変換後のXMLに存在する&amp;が、取り込まれてしまった後に&になっている
            if (document.Body.InnerHtml.Contains("&amp;"))
            {
                // Writing the body back with every &amp; doubled lets the reparse turn it into a
                // literal &amp; again. For example, InnerHtml "A&amp;B" becomes "A&amp;amp;B",
                // which the browser shows as the text "A&amp;B".
                document.Body.InnerHtml = document.Body.InnerHtml.Replace("&amp;", "&amp;amp;");
            }

            // If the script returns null, SetResult leaves _orgRes null, and ScriptErrorOccurred
            // then reports a script error.
            object jsResult = document.InvokeScript("validate", args);

            SetResult(jsResult);

            // The error area is read only for a real validation failure. Each DOM access has its
            // own try block, so one failure is logged and the remaining steps still run.
            if (!IsSuccess && !ScriptErrorOccurred)
            {
                //ここが0にならないと、後に表示しているHtlmがスクロールされてしまっていることがある
                try
                {
                    wBrowser.Document.Body.ScrollTop = 0;
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
                
                HtmlElement errBox = null;
                try
                {
                    errBox = wBrowser.Document.GetElementById("ErrorInputArea");
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
                if (errBox != null)
                {
                    try
                    {
                        BrowserErrorAreaText = errBox.InnerText;
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                    }

                    try
                    {
                        BrowserErrorAreaHTML = errBox.InnerHtml;
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                    }
                }
                else
                {
                    // Only the text is cleared here; BrowserErrorAreaHTML keeps whatever value it
                    // already had.
                    BrowserErrorAreaText = string.Empty;
                }
            }
        }

        public string BrowserErrorAreaHTML { get; set; }

        public string BrowserErrorAreaText { get; set; }

        /// <summary>
        /// Splits the result on "/" and drops empty pieces. For example, "1/E01/msg" gives
        /// ["1","E01","msg"], and "0//x" gives ["0","x"]. A null result leaves both fields
        /// unchanged.
        /// </summary>
        private void SetResult(object jsResult)
        {
            if (jsResult != null)
            {
                _orgRes = jsResult.ToString();

                if(_orgRes!=null)
                    _resultItems = _orgRes.ToString().Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
            }

            
        }

        public string OriginalResult
        {
            get
            {
                return _orgRes;
            }
        }

        /// <summary>
        /// 処理が成功済みかどうか
        /// </summary>
        public bool IsSuccess
        {
            get
            {
                var status = this.GetResultItem(0);
                // The first item is trimmed before it is compared, so " 0 /ok" counts as success.
                // A missing first item reads as "", which gives false.
                if (!string.IsNullOrEmpty(status) && "0".Equals(status.Trim()))
                {
                    return true;
                }
                return false;
            }
        }

        public bool ScriptErrorOccurred
        {
            get
            {
                // A script error is judged only by whether a raw result was ever stored.
                if (_orgRes == null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 実行結果の数
        /// </summary>
        public int ResultItemCount
        {
            get
            {
                if (_resultItems != null)
                {
                    return _resultItems.Length;
                }
                return 0;
            }
        }

        /// <summary>
        /// 実行結果の取得
        /// </summary>
        /// <param name="idx">実行結果のインデックス</param>
        /// <returns>実行結果</returns>
        public string GetResultItem(int idx)
        {
            // An index out of range returns an empty string instead of throwing, which lets
            // IsSuccess read item 0 safely even when there are no results.
            if (idx >= 0 && idx < ResultItemCount)
            {
                return _resultItems[idx];
            }
            return string.Empty;
        }
    }
}
