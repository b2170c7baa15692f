/*
 * Carries context for one MTS request, holding only the requester's user name, which callers set
 * after construction.
 */
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Xml.XPath;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer
{
    /// <summary>
    /// MTSリクエストのユーザーコンテキスト情報です。
    /// </summary>
    public class MtsRequestCtx
    {
        /// <summary>
        /// 要求者のコンテキスト情報を生成します。
        /// </summary>
        public MtsRequestCtx()
        {
        }

        public string UserName { get; set; }
    }

}
