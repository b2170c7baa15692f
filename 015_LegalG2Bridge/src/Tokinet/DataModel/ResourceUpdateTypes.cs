using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// リソース種別更新時のイベントハンドラ
    /// </summary>
    /// <param name="info">リソース情報</param>
    /// <param name="updateTarget">更新対象</param>
    /// <param name="updateStatus">更新状態</param>
    /// <param name="message">メッセージ</param>
    public delegate void ResourceUpdateEngineHandler(
        DownloadResource.ResourceInfo info,
        DownloadResourceUpdateTarget updateTarget,
        ResourceUpdatingStatus updateStatus,
        string message);

    /// <summary>
    /// リソース情報更新対象
    /// </summary>
    public enum DownloadResourceUpdateTarget
    {
        /// <summary>
        /// 共有先
        /// </summary>
        Share,

        /// <summary>
        /// ローカル
        /// </summary>
        Local,

        /// <summary>
        /// 共有先＋ローカル
        /// </summary>
        ShareLocal
    }

    /// <summary>
    /// 更新指標
    /// </summary>
    public enum DownloadResourceUpdateMode
    {
        /// <summary>
        /// 通知時の値からチェック日時やファイル内容を比較して判定
        /// </summary>
        Compare,

        /// <summary>
        /// 判定を行わず強制で更新
        /// </summary>
        Force,
    }

    /// <summary>
    /// Progress states passed to ResourceUpdateEngineHandler. A check either stops at CheckFeedEnd
    /// or goes on into the transaction and update states. Error can stand in for any end state.
    /// </summary>
    public enum ResourceUpdatingStatus
    {
        /// <summary>
        /// 新規の情報をチェックしに行ったタイミング
        /// </summary>
        CheckFeedStart,

        /// <summary>
        /// 新規の情報をチェックしに行ったが、更新の必要がない場合
        /// になったタイミング
        /// </summary>
        CheckFeedEnd,

        /// <summary>
        /// 更新開始のタイミングで、開始に伴いローカルの情報が変更される場合がある
        /// </summary>
        TransactionStart,

        /// <summary>
        /// 終了のタイミング
        /// </summary>
        TransactionEnd,

        /// <summary>
        /// 更新処理に入ろうとした時のタイミング
        /// </summary>
        UpdateStart,

        /// <summary>
        /// 更新処理が終了した時のタイミング
        /// </summary>
        UpdateEnd,

        /// <summary>
        /// エラーになった場合
        /// </summary>
        Error,
    }

    /// <summary>
    /// リソース種別
    /// </summary>
    public enum DownloadResourceType
    {
        /// <summary>
        /// 様式
        /// </summary>
        Yoshiki = 0,

        /// <summary>
        /// サイト住宅地図
        /// </summary>
        SiteFudosan,

        /// <summary>
        /// サイト商業地図
        /// </summary>
        SiteShogyo,

        /// <summary>
        /// サイト地図
        /// </summary>
        SiteChizu,

        /// <summary>
        /// サイト図面
        /// </summary>
        SiteZumen,

        /// <summary>
        /// サイト商業地図_大阪
        /// </summary>
        SiteShogyoOtsugo,

        /// <summary>
        /// サイト競売物件地図
        /// </summary>
        SiteKyoutaku,

        /// <summary>
        /// リーガルニュース
        /// </summary>
        FenrobexNews,

        /// <summary>
        /// Xニュース情報
        /// </summary>
        LegalNews,

        /// <summary>
        /// システムパッチ情報
        /// </summary>
        LegalPatch,

        /// <summary>
        /// こう所リスト
        /// </summary>
        KoshoList,

        /// <summary>
        /// サービスセンター
        /// </summary>
        ServiceCenter,
    }
}
