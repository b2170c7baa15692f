/*
 * Static helpers that send anchor commands to another application through the shared DoCmdRouter
 * instance. Each method fixes its command path ("Anchor/CreateTarget", "Anchor/SelectTarget" or
 * "Anchor/SelectTargetList") in the '/'-separated form DoCmdCommandReader splits. The caller's
 * appId, serviceName and parameter are passed through unchanged. Only the create command can carry
 * a request; both select commands pass null.
 */
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.Router;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;

namespace JalsaLia.ExternalAccess.Anchor
{
    /// <summary>ExternalAnchorTargetを取得するユーティリティクラス
    /// </summary>
    public static class ExternalAnchorTargetFactory
    {
        /// <summary>外部Anchorの作成
        /// </summary>
        /// <param name="appId">アプリケーションID</param>
        /// <param name="serviceName">サービス名</param>
        /// <param name="parameter">パラメータ</param>
        /// <returns>外部Anchor作成結果</returns>
        public static IJalsaLiaDoCmdResponse DoCmdCreateAnchorTarget(
            string            appId,
            string            serviceName,
            DoCmdParameter    parameter,
            CommonDataAccessor commonData
            )
        {
            // リクエスト作成
            DoCmdRequest request = null;
            // Without common data no request object is built, so the router receives null rather
            // than an empty DoCmdRequest.
            if (commonData != null)
            {
                // The common data is attached to a new request before forwarding to the overload
                // that takes a ready-made request.
                request = new DoCmdRequest();
                request.SetCommonDataBody(commonData);
            }

            // コマンド実行
            return DoCmdCreateAnchorTarget(
                appId, serviceName, parameter, request);
        }

        /// <summary>
        /// For callers that build their own request, for example with extra headers. The overload
        /// above passes null here when it has no common data.
        /// </summary>
        public static IJalsaLiaDoCmdResponse DoCmdCreateAnchorTarget(
            string            appId,
            string            serviceName,
            DoCmdParameter    parameter,
            IJalsaLiaDoCmdRequest request
            )
        {
            // コマンド実行
            return DoCmdRouter.Instance.DoCmdResuest(
                appId, serviceName, "Anchor/CreateTarget",
                parameter, request);
        }

        /// <summary>外部Anchorの単一Target選択
        /// </summary>
        /// <param name="appId">アプリケーションID</param>
        /// <param name="serviceName">サービス名</param>
        /// <param name="parameter">パラメータ</param>
        /// <returns>外部Anchorターゲット選択結果</returns>
        public static IJalsaLiaDoCmdResponse DoCmdSelectAnchorTarget(
            string            appId,
            string            serviceName,
            DoCmdParameter    parameter
            )
        {
            // コマンド実行
            return DoCmdRouter.Instance.DoCmdResuest(
                appId, serviceName, "Anchor/SelectTarget",
                parameter, null);
        }

        /// <summary>外部Anchorの複数Target選択
        /// </summary>
        /// <param name="appId">アプリケーションID</param>
        /// <param name="serviceName">サービス名</param>
        /// <param name="parameter">パラメータ</param>
        /// <returns>外部Anchorターゲット選択結果</returns>
        public static IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetList(
            string            appId,
            string            serviceName,
            DoCmdParameter    parameter
            )
        {
            // コマンド実行
            return DoCmdRouter.Instance.DoCmdResuest(
                appId, serviceName, "Anchor/SelectTargetList",
                parameter, null);
        }
    }
}
