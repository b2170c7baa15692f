/*
 * Each site-set category is mapped to a subfolder under a root folder. That folder's
 * site_information.csv is loaded into an in-memory list of records the first time the category is
 * requested, and the loaded set is cached per category for later requests. A lookup by procedure
 * ID goes through DaihyoTetsuzukiInfo to find the procedure's business category, then through the
 * category lookup. It handles only Fudosan and Shogyo; any other category throws. Within a set,
 * records are found by a linear, case-insensitive scan of the codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer.Resources.Site
{
    /// <summary>
    /// 登記所情報マネージャです。
    /// 具体的には「かく区分ののぼり・くだり」に「登記所情報(一式)」が対応します。
    /// </summary>
    public class TokishoSiteManager : ITokishoSiteManager
    {
        /// <summary>
        /// Root folder that holds each category's subfolder. It is not checked here, so a bad path
        /// first shows up as a FileNotFoundException from TokishoSiteSet on the first category
        /// lookup.
        /// </summary>
        string _rootFolder;

        public TokishoSiteManager(string rootFolder)
        {
            _rootFolder = rootFolder;
        }

        // 区分別サイト情報
        Dictionary<TokishoSiteSetKubun, ITokishoSiteSet> _tkSitesCache =
                new Dictionary<TokishoSiteSetKubun, ITokishoSiteSet>();

        /// <summary>
        /// Maps a category to its fixed subfolder name, for example Chizu to "information_m". Any
        /// enum value without a case throws, so a new category needs an entry here before it can be
        /// loaded.
        /// </summary>
        private string GetSubFolderName(TokishoSiteSetKubun kubun)
        {
            switch (kubun)
            {
                case TokishoSiteSetKubun.Fudosan:
                    return "information_f";

                case TokishoSiteSetKubun.Shogyo:
                    return "information_b";

                case TokishoSiteSetKubun.Chizu:
                    return "information_m";

                case TokishoSiteSetKubun.Zumen:
                    return "information_d";

                case TokishoSiteSetKubun.ShogyoOtsugo:
                    return "information_o";

                case TokishoSiteSetKubun.Kyoutaku:
                    return "information_k";

                default:
                    throw new Exception("指定の区分のサブフォルダは未定義です");
            }
        }

        public ITokishoSiteSet GetSiteSetByTetsuzukiID(string tetsuzukiId)
        {
            // The procedure's business category decides which site set applies, so two procedure
            // IDs in the same category share one cached set.
            DaihyoTetsuzukiInfo info = DaihyoTetsuzukiInfo.Get(tetsuzukiId);

            switch (info.GyomuKubun)
            {
                case ShinseiGyomuKubun.Fudosan:
                    return GetSiteSetByKubun(TokishoSiteSetKubun.Fudosan);

                case ShinseiGyomuKubun.Shogyo:
                    return GetSiteSetByKubun(TokishoSiteSetKubun.Shogyo);

                default:
                    throw new Exception("手続きに対応する登記所情報はありません");
            }
        }

        public ITokishoSiteSet GetSiteSetByKubun(TokishoSiteSetKubun kubun)
        {
            // A loaded set is never reloaded, so later changes to the CSV are not seen by this
            // manager instance.
            if (_tkSitesCache.ContainsKey(kubun))
                return _tkSitesCache[kubun];

            String subFolderName = GetSubFolderName(kubun);
            String folderOfSite = Path.Combine(_rootFolder, subFolderName);
            // Example: root "R" with Shogyo resolves to R\information_b\site_information.csv.
            String csvFile = Path.Combine(folderOfSite, "site_information.csv");
            // The constructor reads the whole file and throws if it is missing, so a failed load
            // caches nothing and the next call tries again.
            TokishoSiteSet ts = new TokishoSiteSet(kubun, csvFile);

            _tkSitesCache[kubun] = ts;

            return ts;
        }
    }

    /// <summary>
    /// 登記所情報(一式)を表すクラスです.
    /// </summary>
    class TokishoSiteSet : ITokishoSiteSet
    {
        private TokishoSiteSetKubun _kubun;
        private String _csvFile;
        private SiteHeaderRecord _header;

        /// <summary>
        /// Rows in file order; GetDataByCode and enumeration both rely on this order.
        /// </summary>
        List<ISiteDataRecord> _records = new List<ISiteDataRecord>();

        public TokishoSiteSet(TokishoSiteSetKubun kubun, String csvFile)
        {
            // Null and empty paths are rejected before the existence check.
            if (String.IsNullOrEmpty(csvFile))
                throw new ArgumentNullException("CSVファイルが指定されていません");

            if (!File.Exists(csvFile))
                throw new FileNotFoundException(csvFile + "は存在しません");

            _kubun = kubun;
            _csvFile = csvFile;
            // Loading happens in the constructor, so a constructed set already holds every row.
            Load();
        }

        private String CSVFilePath
        {
            get { return _csvFile; }
        }


        private void Load()
        {
            using (SiteInfomationReader reader = new SiteInfomationReader(CSVFilePath))
            {
                // The header is read from the reader before any rows are pulled.
                _header = reader.Header;

                while (reader.Read())
                {
                    // Each row is stored as the record that GetCloneRecord returns.
                    _records.Add((ISiteDataRecord)reader.GetCloneRecord());
                }
            }
        }

        #region ITokishoSiteSet メンバ

        public TokishoSiteSetKubun Kubun
        {
            get { return _kubun; }
        }

        public ISiteDataRecord GetDataByCode(string tcode)
        {
            // Linear scan: if codes repeat, the first row in file order wins. A null or unmatched
            // code returns null.
            foreach (ISiteDataRecord rec in _records)
            {
                if (rec.ToukisyoCode.Equals(tcode, StringComparison.OrdinalIgnoreCase))
                    return rec;
            }

            return null;
        }

        public string GetTokishoName(string tcode)
        {
            ISiteDataRecord rec = GetDataByCode(tcode);
            if (rec != null)
                return rec.ToukisyoName;

            // An unknown code gives an empty string, not null.
            return String.Empty;
        }

        public string GetFenrobexSCName(string sccode)
        {
            return String.Empty;
        }

        #endregion

        #region IEnumerable<SiteDataRecord> メンバ

        /// <summary>
        /// Enumerates the live list in file order.
        /// </summary>
        public IEnumerator<ISiteDataRecord> GetEnumerator()
        {
            return _records.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
