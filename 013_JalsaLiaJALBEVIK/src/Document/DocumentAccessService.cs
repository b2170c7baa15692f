/*
 * Exposes document storage as the service named "Document". The only command it answers is a
 * stream request: it takes a document ID from the request parameters, asks DocumentFileInfo for
 * the stored file path of that ID's current revision, and passes that path to the response as its
 * stream body. Every other command handler returns a NotImplemented response without reading its
 * arguments. Any exception raised while answering the stream request becomes an error response and
 * is not passed to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.JALBEVIK.Document.Model;

namespace JalsaLia.JALBEVIK.Document
{
    /// <summary>
    /// 文書サービス。
    /// </summary>
    public class DocumentAccessService : AbstractDoCmdService
    {
        #region プロパティ・コンストラクタ

        /// <summary>
        /// Name reported through GetServiceName. ServiceMgr registers this service under its own
        /// key "document", and its lookup ignores case.
        /// </summary>
        private const string SERVICE_NAME = "Document";
        protected override string GetServiceName() { return SERVICE_NAME; }

        #endregion

        #region 仮想メソッド・オーバーライド

        /// <summary>
        /// Builds the stream response for one document. A request without a "documentid" key makes
        /// the dictionary indexer throw, which lands in the catch below and yields an error
        /// response.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorGetStreamImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            // Starts as OK. The only way it changes is being replaced by an error response in the
            // catch.
            IJalsaLiaDoCmdResponse resp = new DoCmdResponse(ResponseStatus.OK);

            try
            {
                //------------------------------------------
                //パラメータ取得
                //------------------------------------------
                string documentid = paramList["documentid"];

                //------------------------------------------
                //ドキュメントファイルからデータを取得
                //------------------------------------------
                DocumentFileInfo docInfo = new DocumentFileInfo(documentid);
                // For ID 123 at revision 3 with extension pdf this is
                // <base>\Document\0000\00\01\23\003.pdf. An empty string comes back when that file
                // does not exist or its control data cannot be read, and it is still passed on as
                // the body.
                string path = docInfo.GetRemoteFileName();

                //------------------------------------------
                //返信データ構築
                //------------------------------------------
                resp.SetStreamBody(path);
            }
            catch (Exception e)
            {
                // Replaces the OK response entirely, so a failure never reaches the caller as an
                // exception.
                resp = new DoCmdResponseError(e);
            }

            return resp;
        }

        // 文書サービスが扱うのはストリーム取得のみです。その他の要求は未実装を返します。
        protected override IJalsaLiaDoCmdResponse DoCmdCreateAnchorTargetImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, CommonDataAccessor commonData)
        {
            return new DoCmdResponse(ResponseStatus.NotImplemented);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter)
        {
            return new DoCmdResponse(ResponseStatus.NotImplemented);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetListImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter)
        {
            return new DoCmdResponse(ResponseStatus.NotImplemented);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdGetCommonFormatDatasImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, string[] formats)
        {
            return new DoCmdResponse(ResponseStatus.NotImplemented);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAddCommonFormatDatasImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, CommonDataAccessor commonData)
        {
            return new DoCmdResponse(ResponseStatus.NotImplemented);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAnchorEditTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, IntPtr hParentWnd, bool modeless, Dictionary<string, string> options)
        {
            return new DoCmdResponse(ResponseStatus.NotImplemented);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAnchorDeleteTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            return new DoCmdResponse(ResponseStatus.NotImplemented);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAnchorCanDeleteTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            return new DoCmdResponse(ResponseStatus.NotImplemented);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAnchorGetStatusImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            return new DoCmdResponse(ResponseStatus.NotImplemented);
        }

        /// <summary>
        /// Generic command entry point. This service recognizes no named commands, so every command
        /// string gets NotImplemented.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdImpl(string command, IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, IJalsaLiaDoCmdRequest request)
        {
            return new DoCmdResponse(ResponseStatus.NotImplemented);
        }
        #endregion

    }
}
