namespace Legal.G2Bridge.Tokinet.DataModel {
    /// <summary>
    /// Says which downloaded resource to update, which items to target, and how to update them.
    /// </summary>
    public class UpdateRequest {
        /// <summary>
        /// 更新対象にするリソースの種類
        /// </summary>
        public DownloadResourceType ResourceType { get; set; }

        /// <summary>
        /// 更新対象の条件
        /// </summary>
        public DownloadResourceUpdateTarget UpdateTarget { get; set; }

        /// <summary>
        /// 更新の方法
        /// </summary>
        public DownloadResourceUpdateMode UpdateMode { get; set; }
    }
}
