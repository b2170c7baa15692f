/*
 * Hands Process.Start the FAQ address with a query string carrying a Base64-encoded fixed
 * authorization value, the application ID and, when the user licence has one, the HoshuID.
 */
using System;
using System.Text;
using Legal.G2Bridge.Tokinet.DataModel;
using DownloadResource = Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using System.Diagnostics;

namespace Legal.G2Bridge.G2ENV
{
    /// <summary>
    /// FAQへの接続を利用するクラス
    /// </summary>
    public class FaqUtil
    {
        private const string URI_FAQ = "http://www.faq-site.example/cgi-bin/faq/faq.cgi";

        public static void ShowFaq()
        {
            StringBuilder param = new StringBuilder();
            param.Append("?Authorization=").Append(Convert.ToBase64String(Encoding.Default.GetBytes("FAQ_USER:FAQ_PASSWORD")));
            param.Append("&LglUTYPE=").Append(LglTopicsService.Instance.AppID);
            // The LglUID parameter is left out entirely when HoshuID is null or empty.
            if (!string.IsNullOrEmpty(DownloadResource.UserLic.HoshuID))
            {
                param.Append("&LglUID=").Append(DownloadResource.UserLic.HoshuID);
            }
            Process.Start(URI_FAQ + param.ToString());
        }
    }
}
