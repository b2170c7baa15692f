namespace JalsaLia.TemplateEngine
{
    /// <summary>
    /// テンプレートエンジンが式で値を引くデータコンテキスト
    /// </summary>
    public interface ITEDataCtx
    {
        /// <summary>式の値の文字列</summary>
        string GetStringValue(string expr);

        /// <summary>式が指すコレクションの要素数</summary>
        long GetCollectionCount(string expr);

        /// <summary>式が指すコレクションを走査するコンテキスト</summary>
        ITEDataEnumCtx GetEnumCtx(string expr);
    }
}
