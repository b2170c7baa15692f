/*
 * Base for wrappers around a page's form element. Lookups of input elements turn a missing element
 * into a TJSNavigationException with NavigationError. AddScript injects JavaScript into the page
 * head, and ExecScript calls a named function and reads its result as a bool, so a subclass such
 * as TJWCapacityOverForm injects a function and then invokes it by name.
 */
using Legal.ToukiJouhouService.DataModel;
using System.Windows.Forms;


namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// form要素を所有するWebDocの基本クラス
    /// </summary>
    abstract class TJWFormBase
    {
        private HtmlElement _form;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="form"></param>
        public TJWFormBase(HtmlElement form)
        {
            _form = form;
        }


        /// <summary>
        /// form要素
        /// </summary>
        /// <value></value>
        public HtmlElement Form
        {
            get { return this._form; }
        }

        /// <summary>
        /// form要素のドキュメント
        /// </summary>
        /// <value></value>
       public HtmlDocument Document
        {
            get { return _form.Document; }
        }

        /// <summary>
        /// Nameで指定されたものをfrom要素内から取得する（ボタン以外）
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected HtmlElement GetSingleInputElementByName(string name)
        {
            HtmlElement e = null ;
            HtmlElementCollection eles = HtUtil.GetInputElements(this.Form).GetElementsByName(name);
            // When several inputs share the name, the first is used.
            if (eles.Count > 0)
                e = eles[0];
           
            if (e == null)
            {
                string msg = name + "が認識できません";
                throw new TJSNavigationException(msg
                    , TJSNavigationFinishReason.NavigationError);
            }

            return e;
        }

        /// <summary>
        /// Idで指定されたものをform側から取得する（ボタン以外）
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected HtmlElement GetSingleInputElementByID(string id)
        {
            try
            {
                // Any exception from the lookup is rethrown as a navigation error naming the id.
                return HtUtil.GetInputElements(this.Form)[id];
            }
            catch
            {
                string msg = id + "が認識できません";
                throw new TJSNavigationException(msg
                    , TJSNavigationFinishReason.NavigationError);
            }
        }

        /// <summary>
        /// スクリプトを追加する
        /// </summary>
        /// <param name="script"></param>
        public void AddScript(string script)
        {
            // Appends to the first head element; the text is set through the IHTMLScriptElement
            // interface, and functions it defines can later be called through ExecScript.
            HtmlElement head = this.Document.GetElementsByTagName("head")[0];
            HtmlElement scriptEl = this.Document.CreateElement("script");
            Legal.MS.TLB.HTML.IHTMLScriptElement el = (Legal.MS.TLB.HTML.IHTMLScriptElement)scriptEl.DomElement;
            el.text = script;
            head.AppendChild(scriptEl);
        }


        /// <summary>
        /// 指定したscriptを実行する
        /// </summary>
        /// <param name="funcName">実行するScript</param>
        /// <returns></returns>
        protected bool ExecScript(string funcName)
        {
            // The function must return a boolean: a null result makes the unboxing throw
            // NullReferenceException and any other type gives InvalidCastException.
            return (bool)this.Document.InvokeScript(funcName);
        }

    }
}
