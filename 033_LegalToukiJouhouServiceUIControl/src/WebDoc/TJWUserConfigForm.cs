/*
 * Wraps a user settings form on a web page: it reads and writes the password fields and passes a
 * new password to the owning page object. The constructor hooks the submit button right away, so
 * the button must already be in the document when this object is built. On click, the two
 * new-password fields are compared and their length is checked before DoChangePassword is called.
 * Each value property writes only when the value changes, and then fires the element's change
 * event.
 */
using System;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    class TJWUserConfigForm :TJWFormBase
    {
        /// <summary>
        /// Page object that carries out the password change.
        /// </summary>
        TJWdUserConfigPage _page;

        public TJWUserConfigForm(HtmlElement form, TJWdUserConfigPage page)
            : base(form)
        {
            _page = page;
            HtmlElement submit = GetSubmitButton();
            submit.Click += new HtmlElementEventHandler(OnClickSubmit);
        }

        private void OnClickSubmit(object sender, HtmlElementEventArgs e)
        {
            HtmlElement newPass = GetNewPasswordElement();
            HtmlElement newPassChk = GetNewPasswordCheckElement();

            string newPassword = HtUtil.GetAttrValue(newPass);
            string newPasswordCheck = HtUtil.GetAttrValue(newPassChk);
            // The new value is sent only if both fields match and it has 8 to 14 characters, both
            // limits included. For example, a matching 8-character value passes, but a
            // 15-character value or a mismatch is dropped without any message.
            if (newPassword == newPasswordCheck && newPassword.Length >= 8 && newPassword.Length <= 14)
            {
                _page.DoChangePassword(newPassword);
            }
        }

        /// <summary>
        /// 照会ログインパスワードフィールドの値
        /// </summary>
        public string UserPassword
        {
            get
            {
                return HtUtil.GetAttrValue(GetUserPasswordElement());
            }
            set
            {
                // Skips the write when the value is unchanged, so no extra change event fires.
                if (!value.Equals(UserPassword))
                {
                    HtmlElement element = GetUserPasswordElement();
                    HtUtil.SetAttrValue(element, value);
                    // Fires the change event so that page script sees the value that was set from
                    // code.
                    HtUtil.RaiseOnChange(element);
                }
            }
        }

        /// <summary>
        /// 照会ログインパスワードの要素を取得。
        /// </summary>
        /// <returns>照会ログインパスワードの要素。</returns>
        public HtmlElement GetUserPasswordElement()
        {
            return HtUtil.GetInputElements(Form)["userPassword"];
        }

        /// <summary>
        /// 新しいパスワードフィールドの値
        /// </summary>
        public string NewPassword
        {
            get
            {
                return HtUtil.GetAttrValue(GetNewPasswordElement());
            }
            set
            {
                if (!value.Equals(NewPassword))
                {
                    HtmlElement element = GetNewPasswordElement();
                    HtUtil.SetAttrValue(element, value);
                    HtUtil.RaiseOnChange(element);
                }
            }
        }

        /// <summary>
        /// 新しいパスワードフィールドの要素を取得。
        /// </summary>
        /// <returns>新しいパスワードの要素。</returns>
        public HtmlElement GetNewPasswordElement()
        {
            return HtUtil.GetInputElements(Form)["newPassword"];
        }

        /// <summary>
        /// 新しいパスワード確認フィールドの値
        /// </summary>
        public string NewPasswordCheck
        {
            get
            {
                return HtUtil.GetAttrValue(GetNewPasswordCheckElement());
            }
            set
            {
                if (!value.Equals(NewPasswordCheck))
                {
                    HtmlElement element = GetNewPasswordCheckElement();
                    HtUtil.SetAttrValue(element, value);
                    HtUtil.RaiseOnChange(element);
                }
            }
        }

        /// <summary>
        /// 新しいパスワード確認の要素を取得。
        /// </summary>
        /// <returns>新しいパスワード確認の要素。</returns>
        public HtmlElement GetNewPasswordCheckElement()
        {
            return HtUtil.GetInputElements(Form)["newPasswordCheck"];
        }

        /// <summary>
        /// 次へボタンの要素を取得。
        /// </summary>
        /// <returns>次へボタンの要素。</returns>
        public HtmlElement GetSubmitButton()
        {
            // Returns the first button in document order whose text contains 次へ or 登録, and null if
            // there is none.
            foreach (HtmlElement button in HtUtil.GetButtonElements(this.Document))
            {
                if (button.InnerText != null && (button.InnerText.IndexOf("次へ") >= 0
                    || button.InnerText.IndexOf("登録") >= 0))
                {
                    return button;
                }
            }
            return null;
        }

        public bool IsKaniTouroku
        {
            get
            {
                HtmlElement submitButton = GetSubmitButton();
                // True only when the button found contains 登録. If a 次へ button comes first in the
                // document, it is the one found, and the result is false.
                if (submitButton.InnerText.IndexOf("登録") >= 0)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
