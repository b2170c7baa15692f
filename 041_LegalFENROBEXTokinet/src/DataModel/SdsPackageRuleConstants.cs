/*
 * Maps the tag names used in package-rule XML to Japanese display names, so rule items and
 * messages can show a readable name for each tag.
 */
using System.Collections.Generic;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// パッケージルール(pkg_rule.xml)のタグ名と表示名。
    /// </summary>
    public static class SdsPackageRuleConstants
    {
        /// <summary>
        /// Keys compare case-insensitively, so "sizecheck" and "SizeCheck" give the same display
        /// name.
        /// </summary>
        static readonly Dictionary<string, string> _jpNames = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
        {
            { "SizeCheck", "送信ファイル容量チェック" },
            { "AnnexCheck", "添付ファイルチェック" },
            { "AnnexMarkCheck", "添付ファイル拡張子チェック" },
            { "SignatureCheck", "電子署名チェック" },
            { "CharCheck", "利用可能文字チェック" },
            { "SiteCheck", "提出先チェック" },
            { "PaymentFlag", "電子納付" },
            { "PackageChain", "連件申請" },
            { "Correct", "補正" },
            { "Withdraw", "取下げ" },
            { "Acquire", "取得" },
            { "Represent", "受付代行" },
            { "WebMene", "Web納付" },
            { "DownloadYoshiki", "様式ダウンロード" },
        };

        /// <summary>
        /// タグ名の表示名を返す。未知のタグはタグ名をそのまま返す。
        /// </summary>
        public static string GetJpName(string tagName)
        {
            string jp;
            // A null tag name skips the lookup, because TryGetValue throws on a null key, and
            // comes back as null.
            if (tagName != null && _jpNames.TryGetValue(tagName, out jp)) return jp;
            return tagName;
        }
    }
}
