/*
 * Drives the user information change page, whose title contains "利用者情報変更", to set a new password.
 * For MoveToUserConfig, GetCmd reads the account and a "newpassword" entry from the context's key
 * bag. It fills in the current and new passwords and returns a click on the submit button. If the
 * page already shows an error, a replacement password is chosen. It comes from stored history when
 * the password mode is AutoChange and the bag's "navigating" flag is set and the candidate is new.
 * Otherwise the user picks it in SelectRirekiDialog, where cancel aborts with CancelSeikyuu. Each
 * chosen password is written back to the bag before submitting.
 */
using System;
using System.Windows.Forms;

using Legal.Util.Externalization;
using JalsaLia.Util;
using Legal.ToukiJouhouService.DataModel;
using Legal.G2Bridge.Tokinet.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// 利用者情報変更ページ
    /// </summary>
    internal class TJWdUserConfigPage : TJWdPageBase,
         ITJSWebDocUserConfig
    {
        /// <summary>
        /// This text is also part of the confirmation and reminder page titles, which therefore
        /// match this test as well.
        /// </summary>
        private const string PageTitle = "利用者情報変更";

        public static bool IsMatchTitle(string htmlTitle)
        {
            if (!IsMatchTitle(htmlTitle, PageTitle))
            {
                return false;
            }
            return true;
        }

        public TJWdUserConfigPage()
            : base(TJSWebDocType.TJWdUserConfig)
        {
        }

        #region override

        private bool IsNavigating(TJSSeikyuuCtx ctx)
        {
            bool isNavigating = false;
            try
            {
                // Any failure yields false. That covers a bag that is not a TJSNVBag, a missing
                // key or a value that does not convert.
                isNavigating = CastUtility.ToBool(((TJSNVBag)ctx.KeyInfoBag).GetValue("navigating"));
            }
            catch { }
            return isNavigating;
        }
        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.MoveToUserConfig:
                    {
                        // A null or non-TJSSeikyuuCtx args leaves ctx null, and the next line then
                        // throws NullReferenceException.
                        TJSSeikyuuCtx ctx = args as TJSSeikyuuCtx;
                        TJSUserAccount userAccount = ctx.UserAccount;
                        
                        // Reading IsKaniTouroku already builds and caches the form wrapper, so the
                        // wrapper used below was found before this click.
                        if (!IsKaniTouroku)
                        {
                            HtmlElement ele = GetHonninJohouButtonElement();
                            HtUtil.RaiseOnClick(ele);

                            // Raises PumpMessage after the click and before the fields are filled.
                            DoPump();
                        }

                        TJWUserConfigForm form = GetUserConfigForm();

                        // The current password is always filled, even when no new password
                        // follows.
                        form.UserPassword = userAccount.Password;

                        string newpassword = ((TJSNVBag)ctx.KeyInfoBag).GetValue("newpassword");
                        // With no new password in the bag, the case breaks out and returns null
                        // after only filling the current password.
                        if (!string.IsNullOrEmpty(newpassword))
                        {
                            form.NewPassword = newpassword;
                            form.NewPasswordCheck = newpassword;

                            // True when errorMessageArea has non-empty text, and only then is a
                            // replacement password sought.
                            if (ExitError())
                            {
                                GetErrorMessage();
                                if (ToukiJouhouSafe.LoadPasswordConfig().Mode == PasswordChangeMode.AutoChange
                                    && IsNavigating(ctx))
                                {
                                    ToukijouhouPassword nowpassword = null;
                                    ToukijouhouPassword nextpassword = null;
                                    // The history candidate is used only if IsCheckedPassword has
                                    // not seen it before.
                                    if (ToukiJouhouSafe.GetNextUserPassword(userAccount.UserID, newpassword, out nowpassword, out nextpassword)
                                        && !IsCheckedPassword(ctx, nextpassword.Password))
                                    {
                                        //履歴でexitErrorにならないパスワードの場合。
                                        ((TJSNVBag)ctx.KeyInfoBag).SetValue("newpassword", nextpassword.Password);

                                        // Both new-password fields get the same value so the
                                        // page's confirmation check matches.
                                        form.NewPassword = nextpassword.Password;
                                        form.NewPasswordCheck = nextpassword.Password;
                                        return new TJCmdClickOrOnClick(form.GetSubmitButton());
                                    }
                                }

                                // Reached when automatic choice is off, not navigating, or out of
                                // fresh candidates.
                                ToukijouhouUserInfo tjuserinfo = ToukiJouhouSafe.GetUserInfo(userAccount.UserID);
                                // The dialog receives the user's stored info and the new password
                                // the page rejected.
                                using (SelectRirekiDialog inputForm = new SelectRirekiDialog(tjuserinfo, form.NewPassword))
                                {
                                    if (inputForm.ShowDialog() == DialogResult.OK)
                                    {
                                        // OK with an empty password falls through to break, so
                                        // null is returned and nothing is submitted.
                                        if (!string.IsNullOrEmpty(inputForm.Password))
                                        {
                                            ((TJSNVBag)ctx.KeyInfoBag).SetValue("newpassword", inputForm.Password);

                                            form.NewPassword = inputForm.Password;
                                            form.NewPasswordCheck = inputForm.Password;
                                            return new TJCmdClickOrOnClick(form.GetSubmitButton());
                                        }
                                    }
                                    else
                                    {
                                        //キャンセルボタンが押された時。
                                        throw new TJSNavigationException(
                                            "中断しました",
                                            TJSNavigationFinishReason.CancelSeikyuu
                                        );
                                    }
                                }
                            }
                            else
                            {                                
                                ((TJSNVBag)ctx.KeyInfoBag).SetValue("newpassword", newpassword);
                                // No error shown: the bag keeps the same new password and the form
                                // is submitted as filled.
                                return new TJCmdClickOrOnClick(form.GetSubmitButton());

                            }
                        }                        
                        break;
                    }
                case TJSCmdType.MoveToMyPage:
                    {
                        // Uses the first link with a non-empty href whose text contains "マイページ".
                        HtmlElement ele = GetMyPageAnchorElement();
                        if (ele == null)
                        {
                            throw new TJSNavigationException("マイページアンカーが認識できません", TJSNavigationFinishReason.NavigationError);
                        }
                        return new TJCmdClickOrOnClick(ele);
                    }
            }

            return base.GetCmd(cmdType, args);
        }
        #endregion


        /// <summary>
        /// Tracks tried candidates in the bag under "checkedPassword" as a "、"-joined list.
        /// Example: the list "A、B" with "C" stores "A、B、C" and returns false. With "B" it stores
        /// "＊チェック終了＊" and returns true, and every later call returns true at once.
        /// </summary>
        private bool IsCheckedPassword(TJSSeikyuuCtx ctx, string password)
        {
            string checkinfo = ((TJSNVBag)ctx.KeyInfoBag).GetValue("checkedPassword");
            if (checkinfo.Equals("＊チェック終了＊"))
            {
                return true;
            }
            foreach (string p1 in checkinfo.Split('、'))
            {
                if (string.IsNullOrEmpty(p1) == false)
                {
                    if (p1.Equals(password))
                    {
                        ((TJSNVBag)ctx.KeyInfoBag).SetValue("checkedPassword", "＊チェック終了＊");
                        return true;
                    }
                }
            }
            ((TJSNVBag)ctx.KeyInfoBag).SetValue("checkedPassword", checkinfo + "、" + password);
            return false;
        }
        /// <summary>
        /// 簡易登録かどうか
        /// </summary>
        public bool IsKaniTouroku
        {
            // Each read goes through the cached wrapper and throws NavigationError if the form is
            // absent.
            get
            {
                TJWUserConfigForm form = GetUserConfigForm();
                return form.IsKaniTouroku;
            }
        }

        private HtmlElement GetMyPageAnchorElement()
        {
            foreach (HtmlElement ele in HtUtil.GetAnchorElements(HtmlDocument))
            {
                string href = HtUtil.GetAttrHRef(ele);
                if (string.IsNullOrEmpty(href) == false)
                {
                    string inner = ele.InnerText;
                    if (string.IsNullOrEmpty(inner) == false
                        && inner.IndexOf("マイページ") >= 0)
                    {
                        return ele;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the button indexed as "renrakucbx"; the caller clicks whatever comes back.
        /// </summary>
        private HtmlElement GetHonninJohouButtonElement()
        {
            return
            HtUtil.GetButtonElements(HtmlDocument)["renrakucbx"];
        }

        private bool ExitError()
        {
            if (String.IsNullOrEmpty(GetErrorMessage()) == false)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the error area's text, or an empty string when the element does not exist.
        /// </summary>
        private string GetErrorMessage()
        {
            HtmlElement ele = HtmlDocument.GetElementById("errorMessageArea");
            if (ele != null)
            {
                return ele.InnerText;
            }
            return string.Empty;
        }

        /// <summary>
        /// Cached wrapper, built on first use and kept for the lifetime of this page object.
        /// </summary>
        private TJWUserConfigForm form;

        private TJWUserConfigForm GetUserConfigForm()
        {
            if (form == null)
            {
                // A missing "userInfoForm" element throws NavigationError rather than returning
                // null.
                HtmlElement form2 = HtmlDocument.GetElementById("userInfoForm");
                if (form2 == null)
                {
                    throw new TJSNavigationException("入力フォームが見つかりません", TJSNavigationFinishReason.NavigationError);

                }
                form = new TJWUserConfigForm(form2, this);
            }
            return form;
        }

        #region IIEMessagePump メンバ
        #region PumpMessage
        public event EventHandler PumpMessage;


        public void DoPump()
        {
            if (PumpMessage != null)
            {
                PumpMessage(null, null);
            }
        }
        #endregion
        #region ChangePassword
        public event EventHandler ChangePassword;

        /// <summary>
        /// Stores the password before raising ChangePassword with this page as sender, so handlers
        /// can read it through GetPassword.
        /// </summary>
        public void DoChangePassword(string password)
        {
            _password = password;
            if (ChangePassword != null)
            {
                ChangePassword(this, null);
            }
        }

        public string GetPassword()
        {
            return _password;
        }
        #endregion
        #endregion

        private string _password;
    }
}
