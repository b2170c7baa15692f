namespace JalsaLia.JALBEVIK {
    /// <summary>
    /// とにかく定数をこのクラスにまとめる
    /// </summary>
    public static class Constants {

        #region 定数

        //G2の起動引数"AppID"はLegalIdentityと連携してログイン中のアプリケーションに適したConfigを選択する。
        public const string APPID = "DORSAREXApps";

        #endregion
    }
}
