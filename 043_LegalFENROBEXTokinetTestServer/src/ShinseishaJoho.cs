/*
 * Holds an agent applicant's user name, password, Shimei and ShimeiKana. ToString joins them as
 * user:Shimei/ShimeiKana and leaves out the password. MakeCloneValue builds a new object holding
 * the same four values, so changing the copy's properties does not affect the original.
 */
using System.Collections.Concurrent;
using System.Text;
using System.Linq;
using System.Data.SqlClient;
using System.Xml.XPath;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer
{
    /// <summary>
    /// 代理人申請人の情報です。
    /// </summary>
    public class ShinseishaJoho : IShinseishaJoho
    {
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(UserName);
            sb.Append(":");
            sb.Append(Shimei);
            sb.Append("/");
            sb.Append(ShimeiKana);

            return sb.ToString();
        }

        #region IShinseishaJoho メンバー

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Shimei { get; set; }

        public string ShimeiKana { get; set; }

        public ShinseishaJoho MakeCloneValue()
        {
            ShinseishaJoho clone = new ShinseishaJoho();
            clone.UserName = this.UserName;
            clone.Password = this.Password;
            clone.Shimei = this.Shimei;
            clone.ShimeiKana = this.ShimeiKana;
            return clone;
        }

        #endregion
    }
}
