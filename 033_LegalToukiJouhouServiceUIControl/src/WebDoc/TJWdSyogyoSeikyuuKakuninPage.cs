/*
 * Handles the company and corporation list page, whose title contains "会社・法人一覧". DoKakuteiHojin
 * stores the chosen data and then raises KakuteiHojin with this page as sender, so a handler can
 * read the data back through GetKakuteiData. For SubmitSeikyuu, GetCmd initialises the form with
 * id "shShogyoIchiranForm". When args is a positive int, it also checks and clicks the element
 * from GetShokaiBangoElement. It then returns the base result, null, so the work is done on the
 * page directly rather than through a returned command.
 */
using System;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// 商業法人請求確認
    /// </summary>
    internal class TJWdSyogyoSeikyuuKakuninPage : TJWdPageBase,ITJSWebDocSyogyoSeikyuuKakunin
    {
        private const string PageTitle = "会社・法人一覧";

        public static bool IsMatchTitle(string htmlTitle)
        {
            return IsMatchTitle(htmlTitle, PageTitle);
        }

        public TJWdSyogyoSeikyuuKakuninPage()
            : base(TJSWebDocType.TJWdSyogyoSeikyuuKakunin)
        {
        }

        #region IIEMessagePump メンバ
        #region PumpMessage
        /// <summary>
        /// Raised with null sender and args whenever DoPump is called.
        /// </summary>
        public event EventHandler PumpMessage;


        public void DoPump()
        {
            if (PumpMessage != null)
            {
                PumpMessage(null, null);
            }
        }
        #endregion
        #region KakuteiHojin
        public event EventHandler KakuteiHojin;

        public void DoKakuteiHojin(System.Collections.Specialized.NameValueCollection kakuteiData)
        {
            // Stored before the event is raised, so handlers already see the new data.
            _kakuteiData = kakuteiData;
            if (KakuteiHojin != null)
            {
                KakuteiHojin(this, null);
            }
        }

        public NameValueCollection GetKakuteiData()
        {
            return _kakuteiData;
        }
        #endregion
        #endregion

        /// <summary>
        /// Null until DoKakuteiHojin is first called.
        /// </summary>
        private NameValueCollection _kakuteiData;
        #region override methods of TJWdPageBase

        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.SubmitSeikyuu:
                    {
                        // Throws NavigationError when the form is missing.
                        TJWSyogyoKakuninForm form = GetSeikyuuForm();
                        if (form == null)
                        {
                            throw new TJSNavigationException("送信フォームが認識できません", TJSNavigationFinishReason.NavigationError);
                        }
                        // Init runs on every submit, before any element is changed.
                        form.Init();
                        if (args != null)
                        {
                            int iNumber = 0;
                            try
                            {
                                // Only a boxed int unboxes here. Any other type, such as a long or
                                // the string "3", throws, the exception is caught and iNumber
                                // stays 0.
                                iNumber = (int)args;
                            }
                            catch { }
                            // Example: args = 3 checks and clicks the element; args = 0 or -1
                            // leaves the page untouched.
                            if (iNumber > 0)
                            {
                                HtmlElement shokaibangoEle = form.GetShokaiBangoElement();
                                HtUtil.SetElementChecked(shokaibangoEle, true);
                                // The click follows the check, so the page's own click handlers
                                // see the element already checked.
                                HtUtil.RaiseOnClick(shokaibangoEle);
                            }
                        }
                        break;
                    }
            }

            // Always reached for SubmitSeikyuu, so that case yields null once its page edits are
            // done.
            return base.GetCmd(cmdType, args);
        }

        #endregion

        /// <summary>
        /// Returns the first form whose id is "shShogyoIchiranForm", wrapped with this page, or
        /// null.
        /// </summary>
        private TJWSyogyoKakuninForm GetSeikyuuForm()
        {
            foreach (HtmlElement ele in HtmlDocument.Forms)
            {
                if ("shShogyoIchiranForm".Equals(ele.Id))
                {
                    return new TJWSyogyoKakuninForm(ele, this);

                }
            }
            return null;
        }
    }
}
