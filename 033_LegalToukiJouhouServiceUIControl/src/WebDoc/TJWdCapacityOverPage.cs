/*
 * Represents the page whose title contains "情報量オーバー" and lets the navigator submit a request from
 * it. For a SubmitSeikyuu command, GetCmd stores args as the collection GetKakuteiData later
 * returns. It then confirms that the form with id "seikyuForm" exists, throwing a NavigationError
 * if it does not, and falls through to the base result. DoPump and DoKakuteiHojin raise the
 * PumpMessage and KakuteiHojin events for subscribers.
 */
using System;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// キャパシティオーバー！！！
    /// </summary>
    internal class TJWdCapacityOverPage : TJWdPageBase, ITJSWebDocSyogyoSeikyuuKakunin
    {
        /// <summary>
        /// Matched by substring, so any title that contains this text counts.
        /// </summary>
        private const string PageTitle = "情報量オーバー";

        public static bool IsMatchTitle(string htmlTitle)
        {
            return IsMatchTitle(htmlTitle, PageTitle);
        }

        public TJWdCapacityOverPage()
            : base(TJSWebDocType.TJWdCapacityOver)
        {           
        }

        #region IIEMessagePump メンバ
        #region PumpMessage
        public event EventHandler PumpMessage;


        /// <summary>
        /// Raised with a null sender and null args, so handlers cannot tell which page raised it.
        /// </summary>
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

        /// <summary>
        /// The kakuteiData argument is not stored here; GetKakuteiData returns what GetCmd stored.
        /// </summary>
        public void DoKakuteiHojin(System.Collections.Specialized.NameValueCollection kakuteiData)
        {
            if (KakuteiHojin != null)
            {
                // The sender is this page, so a handler can cast it back and call GetKakuteiData.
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
        /// Stays null until GetCmd handles SubmitSeikyuu.
        /// </summary>
        private NameValueCollection _kakuteiData;




        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.SubmitSeikyuu:
                    {
                        // A non-null args of another type makes this cast throw
                        // InvalidCastException; a null args is stored as null.
                        _kakuteiData = (NameValueCollection)args;
                        TJWCapacityOverForm form = GetSeikyuuForm();
                        if (form == null)
                        {
                            throw new TJSNavigationException("送信フォームが認識できません", TJSNavigationFinishReason.NavigationError);
                        }

                        break;
                    }
            }

            // Returns the base result, null, so no command comes back; the form object built above
            // is not kept.
            return base.GetCmd(cmdType, args);
        }

        /// <summary>
        /// Returns the first form whose id is "seikyuForm", wrapped with this page as owner, or
        /// null if there is none.
        /// </summary>
        private TJWCapacityOverForm GetSeikyuuForm()
        {
            foreach (HtmlElement ele in HtmlDocument.Forms)
            {
                if ("seikyuForm".Equals(ele.Id))
                {
                    return new TJWCapacityOverForm(ele, this);

                }
            }
            return null;
        }
    }
}
