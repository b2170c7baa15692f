namespace JalsaLia.UI.Core.Tools {
    /// <summary>
    /// Kind of password. PlainText and Hash tell whether a value holds the text itself or a hash
    /// of it; the others name the password that a PasswordTools dialog asks for.
    /// </summary>
    public enum EnumPasswordType { 
        PlainText=0,
        Hash=1,
        /// <summary>ハッシュで保存する簡易パスワード（システム管理者パスワードなど）</summary>
        Simple=2,
        /// <summary>入力だけを求め、照合はExtendCheckに任せるパスワード</summary>
        INPUT=3,
        /// <summary>登記情報提供サービスのパスワード</summary>
        ToukiJouhouServicePassword=4
    }
}
