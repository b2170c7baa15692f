/*
 * Describes one incoming web-service call for a logger: WSReceivedMsg records the session ID, the
 * caller name and the API name, and stamps the local time when it is constructed.
 * WSReceivedMsgEventArgs carries one such message to event handlers. The time can be read either
 * as a fixed-width compact string or through ToString.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Linq;
using System.Data.SqlClient;
using System.Xml.XPath;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer
{
    /// <summary>
    /// WCFサービスロガーに渡される情報の一つです。
    /// </summary>
    public class WSReceivedMsg
    {
        /// <summary>
        /// 着信時の処理情報を組み立てます。
        /// </summary>
        public WSReceivedMsg(string sessionId, string userName, string apiName)
        {
            // The timestamp is taken here, once, so it reflects when the message object was built
            // rather than when it is later read.
            this._dt = DateTime.Now;
            this._sid = sessionId;
            this._userName = userName;
            this._apiName = apiName;
        }

        DateTime _dt;
        string _sid, _userName, _apiName;

        /// <summary>
        /// 着信時刻です。
        /// </summary>
        public string RecievedDT
        {
            get
            {
                // Zero-pads each part to a fixed width: year, month and day, a literal T, then
                // hour, minute and second, a dot and milliseconds. For example, month 3 becomes 03
                // and millisecond 7 becomes 007.
                string dt = string.Format("{0:D4}{1:D2}{2:D2}T{3:D2}{4:D2}{5:D2}.{6:D03}",
                            _dt.Year, _dt.Month, _dt.Day,
                            _dt.Hour, _dt.Minute, _dt.Second, _dt.Millisecond);

                return dt;
            }
        }

        /// <summary>
        /// 着信時のセッションIDです。
        /// </summary>
        public string SessionID { get { return this._sid; } }

        /// <summary>
        /// WSの呼出者名です。
        /// </summary>
        public string UserName { get { return this._userName; } }

        /// <summary>
        /// 要求命令です。
        /// </summary>
        public string ApiName { get { return this._apiName; } }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Unlike RecievedDT, the time here uses DateTime's default string form, which depends
            // on the current culture.
            sb.Append(_dt);
            sb.Append("/");
            sb.Append(_sid);
            sb.Append("/");
            sb.Append(_userName);
            sb.Append("/");
            sb.Append(_apiName);
            return sb.ToString();
        }
    }


    /// <summary>
    /// WCFサービス受信イベントです。
    /// </summary>
    public class WSReceivedMsgEventArgs : EventArgs
    {
        readonly WSReceivedMsg _msg;

        public WSReceivedMsgEventArgs(WSReceivedMsg msg)
        {
            _msg = msg;
        }

        public WSReceivedMsg ReceivedMsg { get { return _msg; } }
    };



}
