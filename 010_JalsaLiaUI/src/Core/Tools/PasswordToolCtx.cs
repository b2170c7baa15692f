namespace JalsaLia.UI.Core.Tools {
    /// <summary>
    /// パスワードツール（確認・変更ダイアログ）に渡す設定
    /// </summary>
    public class PasswordToolCtx {
        public PasswordToolCtx(EnumPasswordType type)
            : this(type, null) {
        }

        /// <param name="type">パスワードの種類</param>
        /// <param name="password">現在のパスワード。CreateHashStringを設定するときはそのハッシュ。未設定はnullか空文字</param>
        public PasswordToolCtx(EnumPasswordType type, string password) {
            this.PasswordType = type;
            this.Password = password;
        }

        /// <summary>
        /// パスワードの種類
        /// </summary>
        public EnumPasswordType PasswordType { get; private set; }

        /// <summary>
        /// 現在のパスワード。空のときは照合しない
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// ダイアログのタイトル
        /// </summary>
        public string Tilte { get; set; }

        /// <summary>
        /// ダイアログに表示する説明
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 入力中のパスワードを伏せずに表示するかどうか
        /// </summary>
        public bool IsShowPassword { get; set; }

        /// <summary>
        /// 入力されたパスワードの追加チェック
        /// </summary>
        public ExtendCheckCallback ExtendCheck { get; set; }

        /// <summary>
        /// パスワードからハッシュ文字列を作る。設定されていればPasswordはハッシュとして照合する
        /// </summary>
        public CreateHashStringCallback CreateHashString { get; set; }
    }
}
