/*
 * An abstract base for the web service implementations, with helpers that read details of the
 * current caller from the WCF operation context. OnRevicedMsg builds a WSReceivedMsg from the
 * session id, the caller's identity name and the API name, and hands it to the server's
 * OnReceiveMsg. GetRequestCtx packages the user name into an MtsRequestCtx, and MakeFaultException
 * turns an exception into a FaultException.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Security.Principal;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    [DispatchByBodyBehavior]
    public abstract class ServiceImplBase
    {
        #region Util

        protected void OnRevicedMsg(string apiName)
        {
            string sessionId = this.GetCurrentSessionId();
            string userName = this.GetCurrentUserName();

            WSReceivedMsg msg = new WSReceivedMsg(sessionId, userName, apiName);
            ModelManager.Instance.TokinetWServer.OnReceiveMsg(new WSReceivedMsgEventArgs(msg));
        }

        protected string GetCurrentUserName()
        {
            // ServiceSecurityContext.Current is only available during a service call that has a
            // security context, so this helper must run inside an operation.
            return ServiceSecurityContext.Current.PrimaryIdentity.Name;
        }

        protected string GetCurrentSessionId()
        {
            return SessionCookieMessageInspector.GetCurrentSessionIdValue();
        }

        protected FaultException MakeFaultException(Exception ex)
        {
            // Only the exception message is sent, after the "例外:" prefix; the exception type and
            // stack trace are not included.
            return new FaultException(String.Format("例外:{0}", ex.Message));
        }

        /// <summary>
        /// 呼び出し側の情報を取得する
        /// </summary>
        /// <returns></returns>
        protected MtsRequestCtx GetRequestCtx()
        {
            //ユーザ情報取得
            return new MtsRequestCtx() { UserName = GetCurrentUserName() };
        }

        #endregion
    }//#endog class
}
