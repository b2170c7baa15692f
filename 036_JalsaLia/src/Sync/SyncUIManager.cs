/*
 * Shows the customer page address in a fixed dialog with a read-only box the user can select and
 * copy from. The address is passed to Process.Start only when the user presses the open button.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace JalsaLia.Sync
{
    /// <summary>
    /// 同期ホストから表示する画面
    /// </summary>
    public class SyncUIManager
    {
        private const string Caption = "リーガル・つながる・サービス";

        /// <summary>
        /// お客様ページ（マイページ）のURLを表示し、ブラウザで開けるようにする
        /// </summary>
        public void ShowUriEntryDialog()
        {
            string uri = WebClientUtility.GetUserAccessUri();
            // A null or empty address means no customer number is set, so a warning is shown and
            // no dialog opens.
            if (string.IsNullOrEmpty(uri))
            {
                MessageBox.Show("お客様番号が設定されていません。", Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The form is disposed after the dialog closes. Only the open button's OK result
            // starts the address; Cancel, Escape and the close box do nothing.
            using (Form form = CreateUriEntryForm(uri))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    Process.Start(uri);
                }
            }
        }

        /// <summary>
        /// URL を選択・コピーできる欄と「開く」「閉じる」ボタンの画面（「開く」は DialogResult.OK）
        /// </summary>
        internal static Form CreateUriEntryForm(string uri)
        {
            // Laid out in code with fixed pixel bounds. The caller owns the returned form and
            // disposes it.
            Form form = new Form();
            form.Text = Caption;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ClientSize = new Size(460, 110);

            Label label = new Label();
            label.Text = "お客様ページのURL";
            label.SetBounds(12, 12, 436, 20);

            TextBox text = new TextBox();
            text.Name = "uri";
            text.ReadOnly = true;
            text.Text = uri;
            text.SetBounds(12, 36, 436, 23);

            Button open = new Button();
            open.Text = "開く";
            open.DialogResult = DialogResult.OK;
            open.SetBounds(292, 72, 75, 26);

            Button close = new Button();
            close.Text = "閉じる";
            close.DialogResult = DialogResult.Cancel;
            close.SetBounds(373, 72, 75, 26);

            form.Controls.AddRange(new Control[] { label, text, open, close });
            // Enter presses the open button and Escape presses the close button.
            form.AcceptButton = open;
            form.CancelButton = close;
            return form;
        }
    }
}
