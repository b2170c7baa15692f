/*
 * Accepts new applications into the shared model. For each submission it builds a case context
 * from the session id, the user name, the tokishoCode and the part's position within a linked
 * group, then passes that context with the submitted data to ShinseiAnkenManager and reports the
 * assigned application numbers and last update times. A TokinetErrorException comes back as a
 * status code inside a normal reply, while any other exception becomes a fault.
 * respondToRenkenIshiKakunin forwards a decision on a linked group and returns the manager's
 * success flag.
 */
using Legal.FENROBEX.Tokinet.WSDLProxy;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    /// <summary>
    /// 申請案件受付モジュールのサービス実装クラス
    /// </summary>
    public class ShinseiAnkenUketsukeServiceImpl : ServiceImplBase , ShinseiAnkenUketsuke
    {
        /// <summary>
        /// 単独の申請用の申請案件コンテキストを作成する
        /// </summary>
        private MtsShinseiAnkenCtx GetShinseiAnkenCtx(string tokishoCode)
        {
            // A single submission is treated as part 1 of a group of 1, with dojuniBango also set
            // to 1.
            return GetShinseiAnkenCtx(tokishoCode, 1, 1, 1);
        }

        /// <summary>
        /// 申請案件コンテキストを作成する
        /// </summary>
        private MtsShinseiAnkenCtx GetShinseiAnkenCtx(string tokishoCode, int seq, int total, int dojuniBango)
        {
            MtsShinseiAnkenCtx shinseiAnkenCtx = new MtsShinseiAnkenCtx();
            // The session id and user name are read through the ServiceImplBase helpers when the
            // context is built.
            shinseiAnkenCtx.SessionId = this.GetCurrentSessionId();
            shinseiAnkenCtx.UserName = this.GetCurrentUserName();
            shinseiAnkenCtx.TokishoCode = tokishoCode;
            shinseiAnkenCtx.Seq = seq;
            shinseiAnkenCtx.Total = total;
            shinseiAnkenCtx.DojuniBango = dojuniBango;
            return shinseiAnkenCtx;
        }

        /// <summary>
        /// 申請を受け付ける
        /// </summary>
        /// <param name="request">申請を受け付ける要求</param>
        /// <returns>申請を受け付ける応答</returns>
        public submitShinseiAnkenResponse submitShinseiAnken(submitShinseiAnkenRequest request)
        {
            OnRevicedMsg("submitShinseiAnken");
            shinseiAnkenSubmitResponse shinseiAnkenSubmitResponse = new shinseiAnkenSubmitResponse();
            try {
                // The manager receives the context and the submitted data, and returns the stored
                // case with its number and update time.
                MtsShinseiAnken anken = ModelManager.Instance.ShinseiAnkenManager.Uketsuke(
                     this.GetShinseiAnkenCtx(request.tokishoCode), request.data);
                // The Specified flag has to be true for the serializer to write
                // saishuKoshinNichiji; without it the date is left out of the reply.
                shinseiAnkenSubmitResponse.saishuKoshinNichiji = anken.SaishuKoshinNichiji;
                shinseiAnkenSubmitResponse.saishuKoshinNichijiSpecified = true;
                shinseiAnkenSubmitResponse.shinseiBango = anken.ShinseiBango;
                // A status of 0 marks success. On error the number and date fields stay unset.
                shinseiAnkenSubmitResponse.status = 0;        // ok

            } catch (TokinetErrorException tex) {
                // This case is not a fault: the reply is still sent, with the error's code in
                // status.
                shinseiAnkenSubmitResponse.status = tex.TokinetErrorCode;
            } catch (Exception) {
                // Any other exception becomes a fault with a fixed message, and the original
                // message is not passed on.
                throw  new FaultException("submitShinseiAnkenの一般例外");
            }
            return new submitShinseiAnkenResponse(shinseiAnkenSubmitResponse);
        }

        /// <summary>
        /// 連携した申請を受け付ける
        /// </summary>
        /// <param name="request">連携した申請を受け付ける要求</param>
        /// <returns>連携した申請を受け付ける応答</returns>
        public submitRenkenShinseiAnkenResponse submitRenkenShinseiAnken(submitRenkenShinseiAnkenRequest request)
        {
            OnRevicedMsg("submitRenkenShinseiAnken");
            renkenShinseiAnkenSubmitResponse renkenShinseiAnkenSubmitResponse = new renkenShinseiAnkenSubmitResponse();
            try {
                MtsShinseiAnken[] ankens = ModelManager.Instance.ShinseiAnkenManager.UketsukeRenken(
                    this.GetShinseiAnkenCtx(request.tokishoCode, request.seq, request.total, request.dojuniBango), request.data);
                // A null result leaves both arrays unset, while status still reports 0.
                if (ankens != null) {
                    List<DateTime?> dates = new List<DateTime?>();
                    List<String> shinseiBangos = new List<string>();
                    // Both arrays are filled in the same loop, so index i in each belongs to the
                    // same case.
                    foreach (MtsShinseiAnken anken in ankens) {
                        dates.Add(anken.SaishuKoshinNichiji);
                        shinseiBangos.Add(anken.ShinseiBango);
                    }
                    renkenShinseiAnkenSubmitResponse.saishuKoshinNichijis = dates.ToArray();
                    renkenShinseiAnkenSubmitResponse.shinseiBangos = shinseiBangos.ToArray();
                }

                renkenShinseiAnkenSubmitResponse.status = 0;        // ok

            } catch (TokinetErrorException tex) {
                renkenShinseiAnkenSubmitResponse.status = tex.TokinetErrorCode;
            } catch (Exception) {
                // The same fixed message as submitShinseiAnken is used for this operation.
                throw new FaultException("submitShinseiAnkenの一般例外");
            }
            return new submitRenkenShinseiAnkenResponse(renkenShinseiAnkenSubmitResponse);
        }

        /// <summary>
        /// 連携して送信した申請の意思確認結果を登記官に通知する
        /// </summary>
        /// <param name="request">連携して送信した申請の意思確認結果を登記官に通知する要求</param>
        /// <returns>連携して送信した申請の意思確認結果を登記官に通知する応答</returns>
        public respondToRenkenIshiKakuninResponse respondToRenkenIshiKakunin(
                    respondToRenkenIshiKakuninRequest request)
        {
            try {
                OnRevicedMsg("respondToRenkenIshiKakunin");
                // Unlike the two submit operations, every failure here, TokinetErrorException
                // included, goes through MakeFaultException.
                bool success = ModelManager.Instance.ShinseiAnkenManager.RespondToRenkenIshiKakunin(
                        this.GetRequestCtx(), request.renkenBango, request.decision);
                return new respondToRenkenIshiKakuninResponse(success);
            } catch (Exception ex) {
                throw MakeFaultException(ex);
            }
        }

    }
}
