/*
 * Loads service-center site sets from CSV files on demand and answers lookups against them.
 * FenrobexSCSiteManager maps a procedure ID or a site-set kind to a CSV path under its root
 * folder, builds a FenrobexSCSiteSet for it and caches the set per kind. Each FenrobexSCSiteSet
 * reads its whole file once in its constructor. It then serves linear, case-insensitive lookups by
 * registry-office code or service-center code, and enumeration over the loaded rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Data.SqlClient;
using System.Xml.XPath;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer.Resources.FenrobexSC
{
    /// <summary>
    /// サービスセンターセットのデータベースマネージャーです。
    /// </summary>
    public class FenrobexSCSiteManager : ITokishoSiteManager
    {
        public FenrobexSCSiteManager(string rootFolder)
        {
            _rootFolder = rootFolder;
        }

        string _rootFolder;

        /// <summary>
        /// Keyed by kind, so Shogyo and Fudosan each get their own set object even though both
        /// resolve to the same subfolder and file.
        /// </summary>
        Dictionary<TokishoSiteSetKubun, ITokishoSiteSet> _tkSitesCache = new Dictionary<TokishoSiteSetKubun, ITokishoSiteSet>();

        string GetSubFolderName(TokishoSiteSetKubun kubun)
        {
            // Any kind other than Shogyo and Fudosan has no folder and throws.
            switch (kubun)
            {
                case TokishoSiteSetKubun.Shogyo:
                case TokishoSiteSetKubun.Fudosan:
                    return "information_sc";

                default:
                    throw new Exception("指定の区分のサブフォルダは未定義です");
            }
        }


        public ITokishoSiteSet GetSiteSetByTetsuzukiID(string tetsuzukiId)
        {
            // The procedure's GyomuKubun chooses the kind; any category other than Fudosan or
            // Shogyo throws.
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
            // A set that loaded is reused, so a file that loads successfully is read only once per
            // kind for the life of this manager.
            if (_tkSitesCache.ContainsKey(kubun))
            {
                return _tkSitesCache[kubun];
            }

            string subFolderName = GetSubFolderName(kubun);
            string subFolder = Path.Combine(_rootFolder, subFolderName);

            string csvPath = Path.Combine(subFolder, "service_center_information.csv");

            // The constructor reads the file right away and throws if the file is missing. A
            // failed load therefore leaves nothing in the cache, and the next call tries again.
            FenrobexSCSiteSet resource = new FenrobexSCSiteSet(kubun, csvPath);
            _tkSitesCache[kubun] = resource;
            return resource;
        }

    }

    /// <summary>
    /// サービスセンターセットです。
    /// </summary>
    class FenrobexSCSiteSet : ITokishoSiteSet
    {
        const string CONST_CODETYPE_Tokisho = "tokisho";
        const string CONST_CODETYPE_FenrobexSc = "mojsc";

        public FenrobexSCSiteSet(TokishoSiteSetKubun kubun, string csvFile)
        {
            // Both checks happen before any field is set, so an empty path or a missing file stops
            // construction before Load.
            if(string.IsNullOrEmpty(csvFile)){
                throw new ArgumentNullException("CSVファイルが指定されていません");
            }

            if(!File.Exists(csvFile)){
                throw new FileNotFoundException(csvFile +"は存在しません");
            }

            _kubun = kubun;
            _csvFile = csvFile;

            Load();
        }

        TokishoSiteSetKubun _kubun;
        string _csvFile;

        SiteHeaderRecord _header;


        List<ISiteDataRecord> _records = new List<ISiteDataRecord>();

        void Load()
        {
            // Keeps the reader's header and appends the record from GetCloneRecord for each row
            // that Read reports, in file order, disposing of the reader afterwards.
            using (FenrobexSCInfomationReader reader = new FenrobexSCInfomationReader(this._kubun, this.CSVFilePath))
            {
                _header = reader.Header;
                while (reader.Read())
                {
                    this._records.Add(reader.GetCloneRecord());
                }
            }
        }

        string CSVFilePath
        {
            get { return _csvFile; }
        }

        public Legal.FENROBEX.Tokinet.DataModel.TokishoSiteSetKubun Kubun
        {
            get { return _kubun; }
        }

        public ISiteDataRecord GetDataByCode(string code)
        {
            // With no type given, the code is matched against ServiceCenterCode.
            return GetDataByCode(CONST_CODETYPE_FenrobexSc, code);
        }

        public ISiteDataRecord GetDataByCode(string type, string code)
        {
            foreach (var data in this._records)
            {
                string s =string.Empty;
                // The type is lowercased first, so TOKISHO or MojSC select the same fields as
                // their lowercase constants. Any other type leaves s empty, so only an empty code
                // can match.
                switch (type.ToLower())
                {
                    case CONST_CODETYPE_Tokisho:
                        s = data.ToukisyoCode;
                        break;
                    case CONST_CODETYPE_FenrobexSc:
                        s = data.ServiceCenterCode;
                        break;

                    default:
                        break;
                }
                // The first record in file order that matches, ignoring case, is returned; no
                // match gives null.
                if (s.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    return data;
                }
            }
            return null;
        }

        public string GetTokishoName(string tcode)
        {
            ISiteDataRecord key = GetDataByCode(CONST_CODETYPE_Tokisho, tcode);
            // An unknown code yields an empty name rather than null.
            if (key != null)
            {
                return key.ToukisyoName;
            }
            return string.Empty;
        }

        public string GetFenrobexSCName(string sccode)
        {
            ISiteDataRecord key = GetDataByCode(CONST_CODETYPE_FenrobexSc, sccode);
            if (key != null)
            {
                return key.ServiceCenterName;
            }
            return string.Empty;
        }



        #region IEnumerable<ITokishoSiteDataRecord> メンバー

        public IEnumerator<ISiteDataRecord> GetEnumerator()
        {
            return _records.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバー

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
