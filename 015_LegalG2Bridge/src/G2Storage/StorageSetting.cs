/*
 * Static accessors for Legal Plan folder paths and database connection settings read from ini
 * profiles. The folder paths are SymbolMap expansions done on every read. A connection's provider
 * is chosen in two layers. The ActiveDA section of DataSet\Config.ini picks the active provider,
 * and DARouter.ini's ProviderMap section, merged with the section for that provider, maps
 * connection names to providers. GetDBProviderCtx then builds a Jet or SQL connect context from
 * the matching provider ini section. Profile loading and saving are forwarded to G2ProfileService.
 */
using System;
using JalsaLia.Util;
using Legal.G2Bridge.G2ENV;
using JalsaLia.Database.Provider;



namespace Legal.G2Bridge.G2Storage
{
    public class StorageSetting
    {

        /// <summary>
        /// Legal Planに登録しているデータファイルへのフルパスです。
        /// </summary>
        public static string LglOrgFilesPath
        {
            get
            {
                string ret = SymbolMap.Instance.GetEvalString("$(LglOrgFilesDir)");
                return ret;
            }
        }

        /// <summary>
        /// Legal Planのデータフォルダへのフルパスです。
        /// </summary>
        public static string LglDataPath
        {
            get
            {
                string ret = SymbolMap.Instance.GetEvalString("$(LglDataRootDir)");
                return ret;
            }
        }

        /// <summary>
        /// Legal PlanのClientフォルダへのフルパスです。
        /// </summary>
        public static string LglClientPath
        {
            get
            {
                string ret = SymbolMap.Instance.GetEvalString("$(LglLcRootDir)");
                return ret;
            }
        }


        public static string LglUserAppDataPath
        {
            get
            {
                string ret = SymbolMap.Instance.GetEvalString("$(UsrAppData)");
                return ret;
            }
        }

        /// <summary>
        /// データベースとの接続方法です。
        /// </summary>
        public static DBProviderType DBProviderType
        {
            get
            {
                // Read from the profile on every access, not cached.
                IKVBag data = LoadProfile("DataSet\\Config.ini", "ActiveDA");
                // Upper-casing makes the match case-insensitive, so daojet36 also selects
                // DaoJet36; any other value gives NotSpecified.
                switch (data["DAConfig"].ToUpper())
                {
                    case "ADOSQL70":
                        return DBProviderType.AdoSQL70;
                    case "DAOJET36":
                        return DBProviderType.DaoJet36;
                    default:
                        return DBProviderType.NotSpecified;
                }
            }
        }

        /// <summary>
        /// Maps a connection name through the merged provider map; unknown values fall through to
        /// NotSpecified, and any exception thrown by the lookup or ToUpper also ends as
        /// NotSpecified.
        /// </summary>
        public static DBProviderType GetDBProviderType(string connectionName)
        {
            DBProviderType dbProviderType = DBProviderType.NotSpecified;
            IKVBag map = LoadDAProviderMap();
            try
            {
                switch (map[connectionName].ToUpper())
                {
                    case "ADOSQL70":
                        return DBProviderType.AdoSQL70;
                    case "DAOJET36":
                        return DBProviderType.DaoJet36;
                }
            }
            catch
            {
                dbProviderType = DBProviderType.NotSpecified;
            }

            return dbProviderType;
        }

        /// <summary>
        /// プロバイダのマッピング情報を読み込みます。
        /// </summary>
        /// <returns>プロバイダのマッピング情報です。</returns>
        public static IKVBag LoadDAProviderMap()
        {
            // Starts from the common ProviderMap section; with NotSpecified as the active
            // provider, only this base map is returned.
            IKVBag data = LoadProfile("DataAccess\\DARouter.ini", "ProviderMap");
            IKVBag dtmp;
            switch (StorageSetting.DBProviderType)
            {
                case DBProviderType.DaoJet36:
                    dtmp = LoadProfile("DataAccess\\DARouter.ini", "ProviderMap.DaoJet36");
                    // CopyFrom merges the provider-specific section into the base map before it is
                    // returned.
                    data.CopyFrom(dtmp);
                    break;
                case DBProviderType.AdoSQL70:
                    dtmp = LoadProfile("DataAccess\\DARouter.ini", "ProviderMap.AdoSQL70");
                    data.CopyFrom(dtmp);
                    break;
            }
            return data;
        }

        /// <summary>
        /// 接続名からコネクション接続情報を取得します。
        /// </summary>
        /// <param name="connectionName">接続名です。ini ファイルのセクション名を指定します。</param>
        /// <returns>show the connect info</returns>
        public static IConnectCtx GetDBProviderCtx(string connectionName)
        {
            // Stays null when the connection's provider is NotSpecified, so callers get null for
            // unmapped names.
            IConnectCtx ret = null;

            IKVBag data;
            switch (GetDBProviderType(connectionName))
            {
                case DBProviderType.DaoJet36:

                    // The connection name doubles as the section name inside the provider's ini
                    // file.
                    data = LoadProfile(@"DataAccess\Provider\DaoJet36.ini",
                                                   connectionName);

                    ret = new JetConnectCtx(data);
                    // The name is set after construction, on the context built from that section.
                    ret.ConnectionName = connectionName;
                    break;
                case DBProviderType.AdoSQL70:

                    data = LoadProfile(@"DataAccess\Provider\AdoSql70.ini",
                                                   connectionName);
                    ret = new SQLConnectCtx(data);
                    ret.ConnectionName = connectionName;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// プロファイルから所定情報を取得する
        /// </summary>
        /// <param name="relativePath">ini file,like. DataSet\Config.ini</param>
        /// <param name="section">取得対象のセクション名です。</param>
        /// <returns>show the config data</returns>
        public static IKVBag LoadProfile(string relativePath, string section)
        {
            // The path is relative, for example DataSet\Config.ini, and is resolved by
            // G2ProfileService.
            return G2ProfileService.LoadProfile(relativePath, section);
        }

        /// <summary>
        /// Profileを保存する
        /// </summary>
        /// <param name="relativePath">ini file</param>
        /// <param name="section">保存するセクション名</param>
        /// <param name="kvb">保存内容</param>
        public static void SaveProfile(string relativePath, string section, IKVBag kvb)
        {
            G2ProfileService.SaveProfile(relativePath, section, kvb);
        }
        /// <summary>
        /// ProfileをSharedフォルダに保存する
        /// </summary>
        /// <param name="relativePath">ini file</param>
        /// <param name="section">保存するセクション名</param>
        /// <param name="kvb">保存内容</param>
        public static void SaveSharedProfile(string relativePath, string section, IKVBag kvb)
        {
            // Same arguments as SaveProfile, but the call goes to
            // G2ProfileService.SaveSharedProfile.
            G2ProfileService.SaveSharedProfile(relativePath, section, kvb);
        }
    }
}
