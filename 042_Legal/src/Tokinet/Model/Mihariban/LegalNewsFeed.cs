namespace Legal.Tokinet.Model.Mihariban
{
    /// <summary>
    /// Legalニュース フィードモデル: the same RSS/Atom feed reading as the 重要お知らせ feed.
    /// </summary>
    public class LegalNewsFeed : FenrobexNewsFeed
    {
    }
}
