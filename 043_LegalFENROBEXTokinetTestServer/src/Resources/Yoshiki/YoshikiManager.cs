/*
 * Resolves a procedure ID to a two-level folder under the root: a category folder chosen by the
 * ID's prefix, then a folder named after the ID itself. That folder is opened as a YoshikiJoho.
 * The request is accepted only if the procedure ID recorded inside the folder equals the requested
 * one. The template-version lookup follows the same path and opens the folder again on every call.
 * The two folder-path members throw NotSupportedException.
 */
using System;
using System.ServiceModel.Channels;
using Legal.FENROBEX.Tokinet.DataModel;
using System.IO;

namespace Legal.FENROBEX.Tokinet.TestServer.Resources.Yoshiki
{
    /// <summary>
    /// 様式リソースのマネージャです。
    /// 様式リソース・ファイルは ResourceRootPath 配下に格納されている
    /// ものとします。
    /// </summary>
    public class YoshikiManager : IYoshikiManager
    {
        // 手続きIDフォルダの配置されているルートフォルダへのパス文字列
        private string _rootFolder;

        public YoshikiManager(string rootFolder)
        {
            _rootFolder = rootFolder;
        }

        /// <summary>
        /// 手続きIDに相当する様式リソースの最新版が配置されているフォルダへのパスを返します。
        /// </summary>
        /// <param name="tetsuzukiID">手続きID</param>
        /// <returns></returns>
        private string GetTetsuzukiFolder(String tetsuzukiID)
        {
            // Prefixes are compared ignoring case, for example "hm06…" selects 商業・法人. An unlisted
            // prefix throws, and a null ID fails at the first StartsWith call.
            String tetsuzukiFolder = String.Empty;

            // 手続きIDのプレフィックスから配置ルートフォルダへの相対フォルダを求める
            if (tetsuzukiID.StartsWith("HM05", StringComparison.OrdinalIgnoreCase))
                tetsuzukiFolder = "不動産";
            else if (tetsuzukiID.StartsWith("HM06", StringComparison.OrdinalIgnoreCase))
                tetsuzukiFolder = "商業・法人";
            else if (tetsuzukiID.StartsWith("HM08", StringComparison.OrdinalIgnoreCase))
                tetsuzukiFolder = "債権";
            else if (tetsuzukiID.StartsWith("HM12", StringComparison.OrdinalIgnoreCase))
                tetsuzukiFolder = "動産";
            else if (tetsuzukiID.StartsWith("HM10", StringComparison.OrdinalIgnoreCase))
                tetsuzukiFolder = "電子公証";
            else if (tetsuzukiID.StartsWith("HM09", StringComparison.OrdinalIgnoreCase))
                tetsuzukiFolder = "供託";
            else if (tetsuzukiID.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
                tetsuzukiFolder = "成年後見";
            else
                throw new Exception("未知の手続が指定されています");

            // ResourceRootPath配下のデータ配置フォルダを手続フォルダは2階層にしている。
            string tetsuzukiRootFolder = Path.Combine(_rootFolder, tetsuzukiFolder);
            // Example: root "R" and ID "HM05X" give R\不動産\HM05X. The ID is used with its original
            // casing as the folder name.
            return Path.Combine(tetsuzukiRootFolder, tetsuzukiID);
        }

        #region IYoshikiManager メンバ

        /// <summary>
        /// 指定の手続きIDに関する様式情報を返します
        /// </summary>
        /// <param name="tetsuzukiID"></param>
        /// <returns></returns>
        public IYoshiki GetLatestYoshikiByTetsuzukiID(string tetsuzukiID)
        {
            String tetsuzukiFolderPath = GetTetsuzukiFolder(tetsuzukiID);
            YoshikiJoho folder = new YoshikiJoho(tetsuzukiFolderPath);

            // This comparison is ordinal and case-sensitive. An ID passed in a different case than
            // the one recorded in the folder passes the prefix check but is rejected here.
            if (!folder.TetsuzukiID.Equals(tetsuzukiID))
                throw new Exception("手続様式が得られませんでした");

            return folder;
        }

        public String GetLatestTemplateVersionByTetsuzukiID(String tetsuzukiID)
        {
            // Nothing is cached, so each call reopens and rereads the form folder.
            IYoshiki yoshiki = GetLatestYoshikiByTetsuzukiID(tetsuzukiID);
            return yoshiki.TemplateVersion;
        }


        #endregion

        #region IYoshikiManager メンバ


        public string GetLastestResouceFolder()
        {
            throw new NotSupportedException();
        }

        public string GetLastestYoshikiFolder(string tetsuzukiID)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
