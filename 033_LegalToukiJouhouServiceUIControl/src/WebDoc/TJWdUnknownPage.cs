namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// <see cref="ITJSWebDoc"/>
    /// を実装した、
    /// 情報サービスの文書はブラウザに表示されているが、その文書
    /// の型が対応していない（=文書型で対応しているクラスが無い）
    /// ことを表すクラスです。
    /// </summary>
    internal class TJWdUnknownPage : TJWdPageBase
    {
        /// <summary>
        /// <see cref="TJSWebDocType.Unknown"/> 型の
        /// <see cref="TJWdUnknownPage"/>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TJWdUnknownPage()
            : base(TJSWebDocType.Unknown)
        {
        }
    }
}
