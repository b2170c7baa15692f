/*
 * Shows the password dialog in a check mode or an edit mode, and holds the checks for each mode.
 * ShowAuthTool and ShowEditTool both go through Show, which builds PasswordToolDialog with the
 * mode flag and turns its result into a PasswordToolResult. IsCurrentPassword compares the stored
 * value with the entry, hashed first when CreateHashString is set. CheckAuth and CheckEdit both
 * run it before ExtendCheck.
 */
using JalsaLia.UI.Core.Tools.Password;

namespace JalsaLia.UI.Core.Tools {
    /// <summary>
    /// パスワードの確認・変更ダイアログを表示するツール
    /// </summary>
    public static class PasswordTools {
        /// <summary>
        /// パスワードを入力させ、現在のパスワードとExtendCheckで確認する。結果のPasswordは入力された文字列
        /// </summary>
        public static PasswordToolResult ShowAuthTool(PasswordToolCtx ctx) {
            return Show(ctx, false);
        }

        /// <summary>
        /// 現在のパスワード（設定されているとき）と新しいパスワードを入力させる。
        /// 結果のPasswordは新しいパスワード（CreateHashStringがあればそのハッシュ、消したときは空文字）
        /// </summary>
        public static PasswordToolResult ShowEditTool(PasswordToolCtx ctx) {
            return Show(ctx, true);
        }

        private static PasswordToolResult Show(PasswordToolCtx ctx, bool isEdit) {
            PasswordToolDialog dlg = new PasswordToolDialog(ctx, isEdit);
            PasswordToolResult result = new PasswordToolResult();
            // ShowDialog returns a nullable bool, and only true counts as OK, so a window closed
            // without a result reads as cancelled.
            result.Status = dlg.ShowDialog() == true;
            // On cancel the password is empty, whatever the dialog holds.
            result.Password = result.Status ? dlg.ResultPassword : string.Empty;
            return result;
        }

        /// <summary>
        /// 入力されたパスワードが現在のパスワードと一致するか。現在のパスワードが空なら常に一致とする
        /// </summary>
        internal static bool IsCurrentPassword(PasswordToolCtx ctx, string password) {
            // With no stored password there is nothing to match, so any entry passes, null
            // included.
            if (string.IsNullOrEmpty(ctx.Password)) return true;
            string value = password ?? string.Empty;
            // The entry is brought to the form the stored value was saved in: with
            // CreateHashString set, "abc" is compared as CreateHashString("abc").
            if (ctx.CreateHashString != null) value = ctx.CreateHashString(value);
            return ctx.Password == value;
        }

        /// <summary>
        /// 確認ツールのチェック
        /// </summary>
        internal static bool CheckAuth(PasswordToolCtx ctx, string password, out string message) {
            message = string.Empty;
            if (!IsCurrentPassword(ctx, password)) {
                message = "パスワードが正しくありません。";
                return false;
            }
            // ExtendCheck runs only after the current password matched, and then sets both the
            // result and the message.
            if (ctx.ExtendCheck != null) return ctx.ExtendCheck(password, out message);
            return true;
        }

        /// <summary>
        /// 変更ツールのチェック。通ったときresultPasswordに結果として返す値を入れる
        /// </summary>
        internal static bool CheckEdit(PasswordToolCtx ctx, string current, string newPassword, string confirm, out string message, out string resultPassword) {
            message = string.Empty;
            resultPassword = string.Empty;
            if (!IsCurrentPassword(ctx, current)) {
                message = "現在のパスワードが正しくありません。";
                return false;
            }
            // Null and empty count as the same, so leaving both new fields blank passes and leads
            // to an empty result, which clears the password.
            if ((newPassword ?? string.Empty) != (confirm ?? string.Empty)) {
                message = "新しいパスワードと確認用のパスワードが一致しません。";
                return false;
            }
            // ExtendCheck is given the new password, not the current one, and its message is
            // passed out as it is.
            if (ctx.ExtendCheck != null && !ctx.ExtendCheck(newPassword, out message)) return false;
            // An empty new password clears it, so no hash is made of it.
            if (!string.IsNullOrEmpty(newPassword)) {
                resultPassword = ctx.CreateHashString != null ? ctx.CreateHashString(newPassword) : newPassword;
            }
            return true;
        }
    }
}
