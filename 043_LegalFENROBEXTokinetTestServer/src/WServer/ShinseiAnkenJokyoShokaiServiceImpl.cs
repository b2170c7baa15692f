/*
 * Answers queries about application cases that were already submitted. Each case is found through
 * the shared ModelManager instance, and the found case object is asked for the requested data.
 * Every operation follows the same path: call OnRevicedMsg with the operation name, look the case
 * up by its number within the context that GetRequestCtx returns, call one method on the case, and
 * wrap the result in the operation's response type. Any exception becomes a FaultException that
 * carries only the original message text. retrieveShoriJokyo handles a batch of numbers within
 * size limits, and retrieveMishikkou checks the case's procedure id before answering.
 */
using Legal.FENROBEX.Tokinet.WSDLProxy;
using System;
using System.ServiceModel;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    /// <summary>
    /// 申請案件経過照会モジュールのサービス実装クラス
    /// </summary>
    public class ShinseiAnkenJokyoShokaiServiceImpl : ServiceImplBase , ShinseiAnkenJokyoShokai
    {
        /// <summary>
        /// 手続完了時に登記官が通知した情報を登記所に照会する
        /// </summary>
        /// <param name="request">手続完了時に登記官が通知した情報を登記所に照会する要求</param>
        /// <returns>手続完了時に登記官が通知した情報を登記所に照会する応答</returns>
        public completeTetsuzukiResponse completeTetsuzuki(completeTetsuzukiRequest request)
        {
            // In this service OnRevicedMsg runs before the try block, so an exception it throws is
            // not converted into a FaultException here.
            OnRevicedMsg("completeTetsuzuki");
            tetsuzukiCompleteResponse tResponse = null;
            try {
                // The case is found by shinseiBango within the context returned by GetRequestCtx.
                MtsShinseiAnken shinseiAnken = ModelManager.Instance.ShinseiAnkenManager.FindAnken(this.GetRequestCtx(), request.shinseiBango);
                // The case itself builds the completion reply, and it is wrapped unchanged.
                tResponse = shinseiAnken.CompleteTetsuzuki();
            } catch (Exception e) {
                // Only the message text reaches the client; the exception's type and stack trace
                // are dropped.
                throw new FaultException(e.Message);
            }
            return new completeTetsuzukiResponse(tResponse);
        }

        /// <summary>
        /// （照会）納付情報を登記所に照会する
        /// </summary>
        /// <param name="request">（照会）納付情報を登記所に照会する要求</param>
        /// <returns>（照会）納付情報を登記所に照会する応答</returns>
        public retrieveNofuJohoResponse retrieveNofuJoho(retrieveNofuJohoRequest request)
        {
            OnRevicedMsg("retrieveNofuJoho");
            nofuJohoResponse[] res = null;

            try {
                MtsShinseiAnken shinseiAnken = ModelManager.Instance.ShinseiAnkenManager.FindAnken(this.GetRequestCtx(), request.shinseiBango);
                // Returns the case's payment data as an array, passed on as it is.
                res = shinseiAnken.GetNofuJohoResponse();
            } catch (Exception e) {
                // Failures surface in the same way as in completeTetsuzuki: a FaultException
                // carrying the message text.
                throw new FaultException(e.Message);
            }
            return new retrieveNofuJohoResponse(res);
        }

        /// <summary>
        /// 申請に係る処理状況の情報を登記所に照会する
        /// </summary>
        /// <param name="request">申請に係る処理状況の情報を登記所に照会する要求</param>
        /// <returns>申請に係る処理状況の情報を登記所に照会する応答</returns>
        public retrieveShoriJokyoResponse retrieveShoriJokyo(retrieveShoriJokyoRequest request)
        {
            OnRevicedMsg("retrieveShoriJokyo");
            shoriJokyoResponce[] res = null;

            try {
                // A null or empty number list is rejected before any lookup.
                if (request.shinseiBangos == null || request.shinseiBangos.Length < 1) {
                    throw new Exception("申請番号が指定されていない");
                }
                // Upper bound check: 1000 numbers pass, while 1001 are rejected.
                if (request.shinseiBangos.Length > 1000) {
                    throw new Exception("申請案件が1000を超えている");
                }
                System.Collections.Generic.List<shoriJokyoResponce> reslist 
                    = new System.Collections.Generic.List<shoriJokyoResponce>();
                // FindAnkens resolves all the numbers in one call, and one status entry is added
                // for each case it yields, in the order it yields them.
                foreach ( MtsShinseiAnken shinseiAnken in
                        ModelManager.Instance.ShinseiAnkenManager.FindAnkens(this.GetRequestCtx(), request.shinseiBangos)){
                    reslist.Add(shinseiAnken.GetSyoriJokyoResponse());
                }
                res = reslist.ToArray();
            } catch (Exception e) {
                // The two limit checks throw plain exceptions so that their messages reach the
                // client through this same FaultException.
                throw new FaultException(e.Message);
            }
            return new retrieveShoriJokyoResponse(res);
        }

        /// <summary>
        /// 申請書に添付された電子化された効力を有する公文書情報を登記所に照会する
        /// </summary>
        /// <param name="request">添付された電子化された効力を有する公文書情報を登記所に照会する要求</param>
        /// <returns>添付された電子化された効力を有する公文書情報を登記所に照会する応答</returns>
        public retrieveKobunshoResponse retrieveKobunsho(retrieveKobunshoRequest request)
        {
            OnRevicedMsg("retrieveKobunsho");
            byte[] res = null;
            
            try {
                MtsShinseiAnken shinseiAnken = ModelManager.Instance.ShinseiAnkenManager.FindAnken(this.GetRequestCtx(), request.shinseiBango);
                // The case returns the document as a raw byte array, which goes back unchanged.
                res = shinseiAnken.GetKobunsho();
            } catch (Exception e) {
                throw new FaultException(e.Message);
            }
            return new retrieveKobunshoResponse(res);
        }

        /// <summary>
        /// 登記完了証明書等の交付の状況及び内容を登記所に照会する
        /// </summary>
        /// <param name="request">登記完了証明書等の交付の状況及び内容を登記所に照会する要求</param>
        /// <returns>登記完了証明書等の交付の状況及び内容を登記所に照会する応答</returns>
        public retrieveTotatsuJohoResponse retrieveTotatsuJoho(retrieveTotatsuJohoRequest request)
        {
            OnRevicedMsg("retrieveTotatsuJoho");
            totatsuJohoResponse res = null;

            try {
                MtsShinseiAnken shinseiAnken = ModelManager.Instance.ShinseiAnkenManager.FindAnken(this.GetRequestCtx(), request.shinseiBango);
                // The delivery-status reply is built by the case and wrapped unchanged.
                res = shinseiAnken.GetTotasuJohoResponse();
            } catch (Exception e) {
                throw new FaultException(e.Message);
            }
            return new retrieveTotatsuJohoResponse(res);
        }

        /// <summary>
        /// 受領の状況及び内容を登記所に照会する
        /// </summary>
        /// <param name="request">受領の状況及び内容を登記所に照会する要求</param>
        /// <returns>受領の状況及び内容を登記所に照会する応答</returns>
        public retrieveJuryoJohoResponse retrieveJuryoJoho(retrieveJuryoJohoRequest request)
        {
            OnRevicedMsg("retrieveJuryoJoho");
            juryoJohoResponse res = null;

            try {
                MtsShinseiAnken shinseiAnken = ModelManager.Instance.ShinseiAnkenManager.FindAnken(this.GetRequestCtx(), request.shinseiBango);
                // The receipt-status reply is built by the case and wrapped unchanged.
                res = shinseiAnken.GetJuryoJohoResponse();
            } catch (Exception e) {
                throw new FaultException(e.Message);
            }
            return new retrieveJuryoJohoResponse(res);
        }

        /// <summary>
        /// 2に登記識別情報の通知が含まれる場合、3の登記識別情報等の秘密情報を登記所に照会する
        /// </summary>
        /// <param name="request">2に登記識別情報の通知が含まれる場合、3の登記識別情報等の秘密情報を登記所に照会する要求</param>
        /// <returns>2に登記識別情報の通知が含まれる場合、3の登記識別情報等の秘密情報を登記所に照会する応答</returns>
        public retrieveOshiraseResponse retrieveOshirase(retrieveOshiraseRequest request)
        {
            OnRevicedMsg("retrieveOshirase");
            oshiraseResponse res = null;

            try {
                MtsShinseiAnken shinseiAnken = ModelManager.Instance.ShinseiAnkenManager.FindAnken(this.GetRequestCtx(), request.shinseiBango);
                // oshiraseTsuban from the request selects which notice of the case is returned.
                res = shinseiAnken.GetOshiraseResponse(request.oshiraseTsuban);
            } catch (Exception e) {
                throw new FaultException(e.Message);
            }
            return new retrieveOshiraseResponse(res);
        }

        /// <summary>
        /// 登記識別情報の通知を受領した際に添付された電子化された効力を有する公文書情報を登記所に照会する
        /// </summary>
        /// <param name="request">登記識別情報の通知を受領した際に添付された電子化された効力を有する公文書情報を登記所に照会する要求</param>
        /// <returns>登記識別情報の通知を受領した際に添付された電子化された効力を有する公文書情報を登記所に照会する応答</returns>
        public retrieveOshiraseTempuResponse retrieveOshiraseTempu(retrieveOshiraseTempuRequest request)
        {
            OnRevicedMsg("retrieveOshiraseTempu");
            byte[] res = null;

            try {
                MtsShinseiAnken shinseiAnken = ModelManager.Instance.ShinseiAnkenManager.FindAnken(this.GetRequestCtx(), request.shinseiBango);
                // The same oshiraseTsuban selects whose attachment bytes are returned.
                res = shinseiAnken.GetOshiraseTempu(request.oshiraseTsuban);
            } catch (Exception e) {
                throw new FaultException(e.Message);
            }
            return new retrieveOshiraseTempuResponse(res);
        }

        /// <summary>
        /// 登記識別情報の通知（未失効照会）を行うため、受領開始日時後であるか否かを、登記所に照会する
        /// </summary>
        /// <param name="request">受領開始日時後であるか否かを、登記所に照会する要求</param>
        /// <returns>受領開始日時後であるか否かを、登記所に照会する応答</returns>
        public retrieveMishikkouResponse retrieveMishikkou(retrieveMishikkouRequest request)
        {
            OnRevicedMsg("retrieveMishikkou");
            oshiraseResponse res = null;

            try {
                MtsShinseiAnken shinseiAnken = ModelManager.Instance.ShinseiAnkenManager.FindAnken(this.GetRequestCtx(), request.shinseiBango);
                // This existence check gives an unknown number a clear message in the fault.
                if (shinseiAnken == null) {
                    throw new Exception("指定された申請番号は存在しません");
                }
                // Only cases whose TetsuzukiID equals this fixed id, compared with case ignored,
                // may be queried here; every other procedure is rejected before any reply is
                // built.
                if (!"HM0504000300001".Equals(shinseiAnken.TetsuzukiID , StringComparison.OrdinalIgnoreCase)) {
                    throw new Exception("手続IDが不正です(手続ID が登記識別情報通知・未失効照会以外)");
                }
                // Uses the case's own builder for this query instead of GetOshiraseResponse, and
                // needs no notice number.
                res = shinseiAnken.GetMishikkouOshiraseResponse();
            } catch (Exception e) {
                throw new FaultException(e.Message);
            }
            return new retrieveMishikkouResponse(res);
        }

        /// <summary>
        /// 受領開始日時後であるか否かを、登記所に照会する
        /// </summary>
        /// <param name="request">受領開始日時後であるか否かを、登記所に照会する要求</param>
        /// <returns>受領開始日時後であるか否かを、登記所に照会する応答</returns>
        public completeMishikkouResponse completeMishikkou(completeMishikkouRequest request)
        {
            OnRevicedMsg("completeMishikkou");
            mishikkouCompleteResponse  mResponse = null;
            try {
                MtsShinseiAnken shinseiAnken = ModelManager.Instance.ShinseiAnkenManager.FindAnken(this.GetRequestCtx(), request.shinseiBango);
                // Delegates to the case's completeMishikkou, and its result is wrapped unchanged.
                mResponse = shinseiAnken.completeMishikkou();
            } catch (Exception e) {
                // Failures reach the client as a FaultException carrying the message text.
                throw new FaultException(e.Message);
            }
            return new completeMishikkouResponse(mResponse);
        }
    }
}
