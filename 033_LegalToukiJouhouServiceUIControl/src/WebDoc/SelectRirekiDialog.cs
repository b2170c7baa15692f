/*
 * Builds a fixed-size dialog listing the passwords stored for the user, leaving out empty entries
 * and the rejected password. OK and Cancel act as the accept and cancel buttons, and the caller
 * reads Password after ShowDialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Legal.G2Bridge.Tokinet.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// Asks the user to pick the new password from the user's password history, when the site has
    /// rejected the password that was tried.
    /// </summary>
    internal class SelectRirekiDialog : Form
    {
        private readonly ListBox _list = new ListBox();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();
        private readonly Label _label = new Label();

        public SelectRirekiDialog(ToukijouhouUserInfo userInfo, string newPwd)
        {
            this.Text = "パスワードの選択";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(360, 260);

            this._label.Text = "パスワード「" + newPwd + "」は使用できません。履歴から新しいパスワードを選択してください。";
            this._label.SetBounds(12, 9, 336, 36);
            this._list.SetBounds(12, 48, 336, 160);
            this._ok.Text = "OK";
            this._ok.DialogResult = DialogResult.OK;
            this._ok.SetBounds(192, 220, 75, 28);
            this._cancel.Text = "キャンセル";
            this._cancel.DialogResult = DialogResult.Cancel;
            this._cancel.SetBounds(273, 220, 75, 28);
            this.AcceptButton = this._ok;
            this.CancelButton = this._cancel;
            this.Controls.AddRange(new Control[] { this._label, this._list, this._ok, this._cancel });

            // With no user info the list stays empty, so OK returns an empty Password.
            if (userInfo != null)
            {
                // Every stored password that is not empty and differs from the rejected one is
                // offered. A password repeated in the history is listed once for each time it
                // appears.
                foreach (ToukijouhouPassword pwd in ToukiJouhouSafe.GetUserPasswords(userInfo.UserName, true))
                {
                    if (!string.IsNullOrEmpty(pwd.Password) && pwd.Password != newPwd)
                        this._list.Items.Add(pwd.Password);
                }
            }
            // The first entry is preselected so that Enter accepts it; an empty list leaves
            // nothing selected.
            if (this._list.Items.Count > 0)
                this._list.SelectedIndex = 0;
        }

        /// <summary>
        /// The chosen password; empty when nothing is chosen.
        /// </summary>
        public string Password
        {
            // SelectedItem is null when nothing is selected, and this returns an empty string in
            // that case.
            get { return this._list.SelectedItem as string ?? string.Empty; }
        }
    }
}
