/*
 * Wraps a WinForms HtmlDocument for the navigator. It exposes the document's output stream,
 * classifies the response as an error page by its title, and hands back the wrapped document
 * itself.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    internal class TJSContentsAccesor : ITJSContentsAccesor
    {
        private HtmlDocument _tjdoc;

        public TJSContentsAccesor(HtmlDocument tjdoc)
        {
            _tjdoc = tjdoc;
        }

        public System.IO.Stream GetToukiJouhouStream()
        {
            return HtUtil.GetDocumentOutputStream(_tjdoc);
        }

        /// <summary>
        /// True when the title is null or empty, contains "エラー画面", or starts with "エラー".
        /// IsNullOrEmpty is tested first, so Contains and StartsWith never run on a null title.
        /// </summary>
        public bool IsErrorContents
        {
            get
            {
                // レスポンスが変。
                if (String.IsNullOrEmpty(_tjdoc.Title) || _tjdoc.Title.Contains("エラー画面") || _tjdoc.Title.StartsWith("エラー"))
                {
                    return true;
                }
                return false;
            }
        }

        #region ITJSContentsAccesor メンバ

        /// <summary>
        /// Returns the same HtmlDocument given to the constructor, typed as object.
        /// </summary>
        public object GetWindowsFormsHtmlDocumentImplementation()
        {
            return _tjdoc;
        }


        #endregion
    }
}
