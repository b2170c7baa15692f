/*
 * Resolves registry-office names from office codes for each kind of site information, reading CSV
 * data lazily and caching matches. GetSiteName goes through one static SiteInfoCacheManager, which
 * creates one SiteInfoCache per SiteInformationKubun on first use. That cache asks
 * SiteInformationReaderFactory for a reader, scans it for the code and stores the matching record.
 * The factory first opens site_information.csv from the newest resource folder for the kind. If
 * that throws, it falls back to an embedded resource whose name contains the kind's relative path.
 * SiteInformationKubun instances compare by procedure ID, which lets them serve as dictionary
 * keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Site
{
    /// <summary>
    /// 登記所の名称をキャッシュします。
    /// </summary>
    public class SiteInfoCacheManager
    {
        /// <summary>
        /// 指定された登記所の名称を取得します。
        /// </summary>
        /// <param name="kubun">登記所の種類</param>
        /// <param name="siteCode">登記所コード</param>
        /// <returns>登記所の名称</returns>
        public static string GetSiteName(
            SiteInformationKubun kubun,
            string siteCode)
        {
            // Every caller of the static method shares the single instance in _smgr, so the caches
            // built by one call serve all later calls.
            return _smgr.GetName(kubun, siteCode);
        }

        /// <summary>
        /// 指定された登記所の名称を取得します。
        /// </summary>
        /// <param name="kubun">登記所の種類</param>
        /// <param name="siteCode">登記所コード</param>
        /// <returns>登記所の名称</returns>
        public string GetName(
            SiteInformationKubun kubun,
            string siteCode)
        {
            // The new cache starts empty; nothing is read until its GetName runs.
            if(!this._items.ContainsKey(kubun))
            {
                // 新規にキャッシュを取得する。
                this._items[kubun] = new SiteInfoCache(kubun);
            }

            return this._items[kubun].GetName(siteCode);
        }

        /// <summary>
        /// Keyed by SiteInformationKubun, whose Equals and GetHashCode use only the procedure ID.
        /// </summary>
        private Dictionary<SiteInformationKubun, SiteInfoCache> _items
            = new Dictionary<SiteInformationKubun,SiteInfoCache>();

        private static SiteInfoCacheManager _smgr = new SiteInfoCacheManager();
    }

    /// <summary>
    /// 指定された種類の登記所情報をキャッシュします。
    /// </summary>
    class SiteInfoCache
    {
        /// <summary>
        /// 指定された種類の登記所情報をキャッシュする新しいインスタンスを
        /// 初期化します。
        /// </summary>
        /// <param name="kubun">登記所の種類</param>
        public SiteInfoCache(SiteInformationKubun kubun)
        {
            // The kind is kept so that each file scan opens the CSV for this kind alone.
            this._kubun = kubun;
        }

        /// <summary>
        /// 指定された登記所の名称を取得します。
        /// </summary>
        /// <param name="siteCode">登記所コード</param>
        /// <returns>登記所の名称</returns>
        public string GetName(string siteCode)
        {
            // A null or empty code returns an empty string without touching the cache or the file.
            if (string.IsNullOrEmpty(siteCode))
            {
                return string.Empty;
            }

            try
            {
                // The dictionary uses OrdinalIgnoreCase, so a request for "abc" finds an entry
                // stored as "ABC", matching the comparison used in the file scan below.
                if (this._sites.ContainsKey(siteCode))
                {
                    return this._sites[siteCode].ToukisyoName;
                }
            }
            catch
            { 
                // キャッシュから取得できないときは、ファイルから取得する
            }

            // On a cache miss the whole CSV is scanned from the start. A code that is not found is
            // not stored, so each later request for it reads the file again.
            try
            {
                using (SiteInfomationReader reader
                    = SiteInformationReaderFactory.Create(this._kubun))
                {
                    while (reader.Read())
                    {
                        // NOTE. 
                        // 登記所コードは大文字小文字を区別せずに比較を行う
                        if (siteCode.Equals(
                            reader.ToukisyoCode,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // Stored under the code as spelled in the file. The case-insensitive
                            // comparer still lets the caller's spelling find it next time.
                            this._sites[reader.ToukisyoCode]
                                = reader.GetCloneRecord();
                            return reader.ToukisyoName;
                        }
                    }
                }
            }
            catch
            { 
                // 取得できないときは空白を返す
            }

            // Reached when the code is not in the file, or when creating or reading the reader
            // threw. This includes the case where neither the resource folder nor an embedded
            // resource supplies a CSV.
            return String.Empty;
        }

        /// <summary>
        /// サイト情報の種類
        /// </summary>
        private SiteInformationKubun _kubun;

        /// <summary>
        /// サイトレコード
        /// </summary>
        private Dictionary<string, Legal.G2Bridge.Tokinet.DataModel.Site.SiteDataRecord> _sites 
            = new Dictionary<string, Legal.G2Bridge.Tokinet.DataModel.Site.SiteDataRecord>(
                StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 登記所情報のレコードを表します。
    /// </summary>
    public class SiteDataRecord : ISiteDataRecord
    {
        /// <summary>
        /// 通番を取得または設定します。
        /// </summary>
        public string Tsuuban { get; set; }

        /// <summary>
        /// 登記所コードを取得または設定します。
        /// </summary>
        public string ToukisyoCode { get; set; }

        /// <summary>
        /// 都道府県を取得または設定します。
        /// </summary>
        public string Prefecture { get; set; }

        /// <summary>
        /// 登記所名称を取得または設定します。
        /// </summary>
        public string ToukisyoName { get; set; }

        /// <summary>
        /// 利用開始日を取得または設定します。
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// 利用終了日を取得または設定します。
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// 自分自身のクローンを作成します。
        /// </summary>
        /// <returns>クローンされたレコード</returns>
        public SiteDataRecord MakeClone()
        {
            // Copies each of the six string properties into a new record. All of them are strings,
            // so later changes to one record's properties do not show in the other.
            var ret = new SiteDataRecord();
            ret.Tsuuban = this.Tsuuban;
            ret.ToukisyoCode = this.ToukisyoCode;
            ret.Prefecture = this.Prefecture;
            ret.ToukisyoName = this.ToukisyoName;
            ret.StartDate = this.StartDate;
            ret.EndDate = this.EndDate;
            return ret;
        }
    }

    /// <summary>
    /// 登記所情報の種類を識別する識別子
    /// </summary>
    public class SiteInformationKubun :
        IEquatable<SiteInformationKubun>
    {
        /// <summary>
        /// Groups the six kinds into three categories. IsSyougyou and IsFudousan read only this
        /// value.
        /// </summary>
        private enum ToukiKubun
        {
            Fudousan,
            Syougyou,
            Kyoutaku,
        }

        /// <summary>
        /// 不動産登記の登記所の種類を表します。
        /// </summary>
        public static readonly SiteInformationKubun Fudousan
            = new SiteInformationKubun(
                "HM050000F100001",
                "不動産オンライン登記所情報",
                ToukiKubun.Fudousan,
                @"information_f\site_information.csv");


        /// <summary>
        /// 不動産登記の地図対応登記所の種類を表します。
        /// </summary>
        public static readonly SiteInformationKubun Chizu
            = new SiteInformationKubun(
                "HM050000F110001",
                "不動産地図対応登記所情報",
                ToukiKubun.Fudousan,
                @"information_m\site_information.csv");

        /// <summary>
        /// 不動産登記の図面対応登記所の種類を表します。
        /// </summary>
        public static readonly SiteInformationKubun Zumen
            = new SiteInformationKubun(
                "HM050000F120001",
                "不動産図面対応登記所情報",
                ToukiKubun.Fudousan,
                @"information_d\site_information.csv");

        /// <summary>
        /// 商業登記の登記所の種類を表します。
        /// </summary>
        public static readonly SiteInformationKubun Syougyou
            = new SiteInformationKubun(
                "HM060000F100001",
                "商業オンライン登記所情報",
                ToukiKubun.Syougyou,
                @"information_b\site_information.csv");

        /// <summary>
        /// 商業登記の乙号提出用登記所の種類を表します。
        /// </summary>
        public static readonly SiteInformationKubun SyougyouOtsugou
            = new SiteInformationKubun(
                "HM060000F110001",
                "商業乙号提出用オンライン登記所情報",
                ToukiKubun.Syougyou,
                @"information_o\site_information.csv");

        /// <summary>
        /// 供託の供託所の種類を表します。
        /// </summary>
        public static readonly SiteInformationKubun Kyoutaku
            = new SiteInformationKubun(
                "HM090000F100001",
                "供託所情報",
                ToukiKubun.Kyoutaku,
                @"information_k\site_information.csv");

        /// <summary>
        /// Private, so the six static fields above are the only instances. For Fudousan the
        /// arguments are "HM050000F100001", its title, ToukiKubun.Fudousan and
        /// @"information_f\site_information.csv".
        /// </summary>
        private SiteInformationKubun(
            string tetsuzukiId,
            string title,
            ToukiKubun kubun,
            string marsRelPath)
        {
            this._tetsuzukiId = tetsuzukiId;
            this._title = title;
            this._tkKubun = kubun;
            this._marsRelPath = marsRelPath;
        }

        private string _title;
        private ToukiKubun _tkKubun;
        private string _tetsuzukiId;
        private string _marsRelPath;

        /// <summary>
        /// 登記所情報の種類の表題を取得します。
        /// </summary>
        public string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// 商業登記の登記所の種類であるかどうかを取得します。
        /// </summary>
        public bool IsSyougyou
        {
            get
            {
                // True for Syougyou and SyougyouOtsugou, false for the other four kinds.
                if(this._tkKubun != ToukiKubun.Syougyou)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 不動産登記の登記所の種類であるかどうかを取得します。
        /// </summary>
        /// <remarks>
        /// 地図対応、図面対応もこの分類。
        /// </remarks>
        public bool IsFudousan
        {
            get
            {
                // True for Fudousan, Chizu and Zumen, which share ToukiKubun.Fudousan. Kyoutaku is
                // neither Fudousan nor Syougyou.
                if (this._tkKubun != ToukiKubun.Fudousan)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 手続IDを取得します。
        /// </summary>
        public string TetsuzukiId
        {
            get { return _tetsuzukiId; }
        }

        /// <summary>
        /// MARSの共通フォルダからの相対パスを取得します。
        /// </summary>
        public string MarsRelPath
        {
            get { return _marsRelPath; }
        }

        public bool Equals(SiteInformationKubun other)
        {
            if (other == null)
            {
                return false;
            }

            // Only the procedure ID counts; title, category and path are ignored. The six fields
            // carry distinct IDs, so no two kinds compare equal.
            return this._tetsuzukiId.Equals(other._tetsuzukiId);
        }

        public override bool Equals(object obj)
        {
            SiteInformationKubun o = obj as SiteInformationKubun;
            // The as-cast gives null for objects of any other type, so those compare unequal
            // instead of throwing.
            return o != null && this.Equals(o);
        }

        public override int GetHashCode()
        {
            // Hashes the same field that Equals compares, which keeps the two consistent for
            // dictionary lookups.
            return this._tetsuzukiId.GetHashCode();
        }
        
    }

    /// <summary>
    /// サイト情報一覧のレコードを取得するリーダーインスタンスを生成する
    /// 静的クラス。
    /// </summary>
    public static class SiteInformationReaderFactory
    {
        #region メソッド

        /// <summary>
        /// サイト情報一覧を取得するリーダーインスタンスを生成する。
        /// </summary>
        /// <param name="kubun">登記所情報の種類</param>
        /// <returns>SiteInformationReaderインスタンス</returns>
        /// <remarks>取得に失敗した場合は例外をスローします。</remarks>
        public static SiteInfomationReader Create(SiteInformationKubun kubun)
        {
            // The base-data path comes from GetLglTokishoFile. If that lookup or opening the
            // reader throws, the catch block tries the embedded copy instead.
            try
            {
                // 基盤データのCSVを探す
                return  new SiteInfomationReader(GetLglTokishoFile(kubun));
            }
            catch
            {
                // 基盤データから取得できない場合は、埋め込みリソースのCSVを探す
                var marsCsvPath = kubun.MarsRelPath.Replace('\\', '.');
                // Before this, the backslash-to-dot step turns
                // "information_f\site_information.csv" into "information_f.site_information.csv".
                // That is the dotted form that manifest resource names take for files in
                // subfolders.
                var myAssembley = Assembly.GetAssembly(typeof(SiteInformationReaderFactory));

                var names = myAssembley.GetManifestResourceNames();

                foreach (var name in names)
                {
                    // Substring match ignoring case. The first name in the order
                    // GetManifestResourceNames returns that contains the path is used.
                    if (name.IndexOf(marsCsvPath, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return 
                            new SiteInfomationReader(
                                myAssembley.GetManifestResourceStream(name));
                    }
                }

                // When no embedded resource matches, rethrows the original exception from the
                // base-data attempt with its stack trace intact.
                throw;
            }
        }
        #endregion

        #region 非メソッド
        /// <summary>
        /// 指定された登記所情報の種類に対応するCSVファイルのパスを
        ///  MARSのサイト情報フォルダからの相対パスで取得する。
        /// </summary>
        /// <param name="kubun">登記所情報の種類</param>
        /// <returns>CSVファイルのパスを取得する。</returns>
        private static string GetMarsFile(SiteInformationKubun kubun)
        {
            // Joins the Site_inf folder under the install location with the kind's relative path.
            // For Kyoutaku this gives the Site_inf folder followed by
            // information_k\site_information.csv.
            return Path.Combine(
                Legal.FENROBEX.Mars.FenrobexAplMars.GetSiteInfPath(), 
                kubun.MarsRelPath);
        }

        private static string GetLglTokishoFile(SiteInformationKubun kubun)
        {
            // Fudosan is the default. SiteInformationKubun.Fudousan, which no branch below tests,
            // therefore maps to TokishoSiteSetKubun.Fudosan.
            var kb = TokishoSiteSetKubun.Fudosan;

            if (kubun.Equals(SiteInformationKubun.Syougyou))
            {
                kb = TokishoSiteSetKubun.Shogyo;
            }
            else if (kubun.Equals(SiteInformationKubun.SyougyouOtsugou))
            {
                // The Otsugou submission kind maps to the ShogyoOtsugo resource set.
                kb = TokishoSiteSetKubun.ShogyoOtsugo;
            }
            else if (kubun.Equals(SiteInformationKubun.Chizu))
            {
                kb = TokishoSiteSetKubun.Chizu;
            }
            else if (kubun.Equals(SiteInformationKubun.Zumen))
            {
                kb = TokishoSiteSetKubun.Zumen;
            }
            else if (kubun.Equals(SiteInformationKubun.Kyoutaku))
            {
                kb = TokishoSiteSetKubun.Kyoutaku;
            }

            // The folder comes from ResourceUpdateManager for the resource type of the chosen set.
            // The file name is fixed, unlike the per-kind subfolder in MarsRelPath.
            var dirName 
                = ResourceUpdateManager.Instance.GetLastestResouceFolder(
                    ResourceUpdateManager.GetResourceType(kb));

            return Path.Combine(dirName, "site_information.csv");
        }
        #endregion
    }
}
