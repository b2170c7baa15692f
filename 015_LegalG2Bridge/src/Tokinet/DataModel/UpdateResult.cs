/*
 * Result of an update: the request's three settings plus the resources before and after the update
 * and a message.
 */
namespace Legal.G2Bridge.Tokinet.DataModel {
    public class UpdateResult: UpdateRequest {
        /// <summary>
        /// Copies the request's values one by one; the request object itself is not kept.
        /// </summary>
        public UpdateResult(UpdateRequest request) {
            ResourceType = request.ResourceType;
            UpdateTarget = request.UpdateTarget;
            UpdateMode = request.UpdateMode;
        }

        /// <summary>
        ///更新前のリソース
        /// </summary>
        public DownloadResource.ResourceFeed Before { get; set; }

        /// <summary>
        /// 更新後のリソース
        /// </summary>
        public DownloadResource.ResourceFeed After { get; set; }

        /// <summary>
        /// 更新不可理由
        /// </summary>
        public string Message { get; set; }
    }
}
