namespace JalsaLia.UI.Core.Tools {
    /// <summary>
    /// パスワードツールの結果
    /// </summary>
    public class PasswordToolResult {
        /// <summary>
        /// OKで閉じられたときtrue、キャンセルされたときfalse
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 入力されたパスワード。編集ツールでCreateHashStringがあるときはそのハッシュ、
        /// パスワードを消したときは空文字
        /// </summary>
        public string Password { get; set; }
    }
}
