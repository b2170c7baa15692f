namespace JalsaLia.TemplateEngine
{
    /// <summary>
    /// テンプレートエンジンに渡すデータソース
    /// </summary>
    public interface ITEDataSource
    {
    }
}
