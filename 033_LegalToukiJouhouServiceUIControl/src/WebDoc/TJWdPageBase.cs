/*
 * Serves as the common base for the service's pages. It holds the loaded HtmlDocument and the page
 * type, and matches page titles by substring. It also supplies the default GetCmd result (null),
 * saving the document and lookup of the logout dialog. Init must be called before subclasses touch
 * HtmlDocument. Init also clicks OK on a password-expiry dialog if one is present and keeps that
 * dialog's text. ShowPasswordAlert later shows the kept text once, recording in an XML file under
 * the temp folder that it was shown.
 */
using System;
using System.Windows.Forms;
using Legal.Util.Externalization;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    internal abstract class TJWdPageBase : ITJSWebDoc
    {
        private HtmlDocument _doc;
        private TJSWebDocType _webDocType;
        /// <summary>
        /// Empty until the expiry dialog is clicked, then holds that dialog's trimmed text.
        /// </summary>
        private string _alertMessage = string.Empty;
        /// <summary>
        /// Set only by ClickPasswordAlert; it is the gate for ShowPasswordAlert.
        /// </summary>
        private bool _isClickedPasswordAlert;

        protected TJWdPageBase(TJSWebDocType webDocType)
        {
            _webDocType = webDocType;
        }

        public virtual void Init(HtmlDocument doc)
        {
            _doc = doc;

            // Runs right after the document is stored, because the lookup depends on _doc.
            ClickPasswordAlert();
        }

        protected HtmlDocument HtmlDocument
        {
            get { return _doc; }
        }


        /// <summary>
        /// Example: "登記情報 請求事項確認" with "請求事項確認" gives true. A null or empty value on either side
        /// gives false.
        /// </summary>
        internal static bool IsMatchTitle(string htmlTitle, string testVal)
        {
            if (string.IsNullOrEmpty(htmlTitle)
                || string.IsNullOrEmpty(testVal))
            {
                return false;
            }
            return htmlTitle.Contains(testVal);
        }

        #region ITJSWebDoc メンバ

        public TJSWebDocType WebDocType
        {
            get { return _webDocType; }
        }

        /// <summary>
        /// Subclasses handle their own command types and call this for the rest, so any unhandled
        /// command yields null.
        /// </summary>
        public virtual ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            return null;
        }

        public void SaveTo(string filePath)
        {
            HtUtil.SaveDocument(_doc, filePath);
        }

        /// <summary>
        /// Returns null when the document has no element with id "logout-confirm".
        /// </summary>
        public LogoutCache GetLogoutCache()
        {
            HtmlElement ele = _doc.GetElementById("logout-confirm");
            if (ele != null)
            {
                return new LogoutCache(ele);
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Any exception is swallowed by the catch, so Init never fails here. This includes the one
        /// from reading InnerText when the title element is missing.
        /// </summary>
        private void ClickPasswordAlert()
        {
            try
            {
                {
                    HtmlElement ele = _doc.GetElementById("ui-dialog-title-CAlertDialog");
                    // Only a dialog whose title contains "期限確認ダイアログ" is clicked.
                    if (ele.InnerText.IndexOf("期限確認ダイアログ") >= 0)
                    {
                        
                        // アラートボタンのクリック
                        HtmlElement eleAlert = _doc.GetElementById("CAlertDialog");

                        if (eleAlert != null)
                        {
                            HtmlElementCollection eles = HtUtil.GetInputElements(eleAlert);
                            HtmlElement eleAlertBtn = eles["AlertDlgBtnOk"];

                            if (eleAlertBtn != null)
                            {
                                HtUtil.RaiseOnClick(eleAlertBtn);
                                // The flag is set only after the OK button was actually found and
                                // clicked.
                                _isClickedPasswordAlert = true;
                                _alertMessage = eleAlert.InnerText.Trim();
                            }
                        }
                    }
                }

            }
            catch
            {
            }
        }

        public void ShowPasswordAlert()
        {
            if (_isClickedPasswordAlert)
            {
                // Same fixed path under the user's temp folder for every page, so the flag is
                // shared across pages and runs.
                string savepath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), @"Legal\NavigatorCache\Alert.xml");
                TJSNVBag bag = new TJSNVBag();
                if (System.IO.File.Exists(savepath))
                {
                    // The bag stays empty when no file exists yet.
                    ExternalizationUtil.InternalizeXmlFrom(savepath, bag);
                }
                // Shows the message unless the stored "ShownAlert" value is already "1".
                if (bag.GetValue("ShownAlert") != "1")
                {
                    MessageBox.Show(_alertMessage, "登記情報提供サービス", MessageBoxButtons.OK,
                          MessageBoxIcon.Information);
                }
                // Written after each showing, so the box appears at most once while the file
                // remains.
                bag.SetValue("ShownAlert", "1");
                ExternalizationUtil.ExternalizeXmlTo(bag, savepath, "ClickedAlert", true);
            }
        }
    }
}
