/*
 * Gathers the bridge's file and folder locations as read-only static properties, each worked out
 * again on every read rather than stored. Most getters pass a fixed template, a $(...) token
 * followed by a relative path, to SymbolMap.Instance.GetEvalString and return the result
 * unchanged. The download-resource getters work differently. They start from one of two private
 * roots, one under UsrDataDir and one under LocalWorkDir, and append fixed subfolders with
 * Path.Combine. No state is held here, so each string reflects whatever the symbol map yields at
 * the moment of the call, and the properties can be read in any order.
 */
using System.IO;

namespace Legal.G2Bridge.G2ENV
{
    /// <summary>
    /// リーガル運用に関するPathの定義を保持するクラスです。
    /// </summary>
    public static class G2ConnectionPath
    {
        /// <summary>
        /// 処理状況照会排他ロックファイル
        /// </summary>
        public static string ShorijokyoLockFilePath
        {
            // No backslash separates the $(UsrDataDir) token from the relative part, so the
            // boundary between them comes from the token's resolved value. Every template in this
            // class follows the same layout.
            get { return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Tokinet\\Shorijokyo\\Lock"); }
        }

        /// <summary>
        /// 処理状況照会セッションファイル格納
        /// </summary>
        public static string ShoriJokyoSessionRootPath
        {
            // The session root is under LocalWorkDir, while the lock file above is under
            // UsrDataDir, so the lock and the sessions it guards sit under different roots.
            get { return SymbolMap.Instance.GetEvalString("$(LocalWorkDir)Tokinet\\Shorijokyo"); }
        }

        /// <summary>
        /// ID/パスワードSafeファイルパス
        /// </summary>
        public static string IDPasswordSafeFilePath
        {
            // Differs from TkjIDPasswordSafeFilePath only in the leaf name. Both live in the Safe
            // folder of UsrDataDir.
            get { return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Safe\\tokinet"); }
        }

        /// <summary>
        /// ID/パスワードSafeファイルパス
        /// </summary>
        public static string TkjIDPasswordSafeFilePath
        {
            get { return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Safe\\tkjouhou"); }
        }

        /// <summary>
        /// 特定情報のオプションの設定ファイルパス
        /// </summary>
        public static string TkjIDPasswordOptionPath
        {
            // Shares the leaf TkjConfig\Option.xml with TKJLocalSetttingFilePath. This one sits
            // under LglDataRootDir plus SysConfig, while that one is under LocalWorkDir, so the
            // two properties point at separate files.
            get { return SymbolMap.Instance.GetEvalString("$(LglDataRootDir)SysConfig\\TkjConfig\\Option.xml"); }
        }

        /// <summary>
        /// 特定情報のID/パスワードのファイルパス
        /// </summary>
        public static string TkjIDPasswordSettingPath
        {
            // Password.xml sits beside Option.xml in the same SysConfig\TkjConfig folder under
            // LglDataRootDir.
            get { return SymbolMap.Instance.GetEvalString("$(LglDataRootDir)SysConfig\\TkjConfig\\Password.xml"); }
        }

        /// <summary>
        /// 管理者設定ファイルパス
        /// </summary>
        public static string AdminSettingPath
        {
            get { return SymbolMap.Instance.GetEvalString("$(LglDataRootDir)SysConfig\\Admin\\Setting.xml"); }
        }

        /// <summary>
        /// 処理状況照会排他ガードファイル
        /// </summary>
        public static string ShoriJokyoGuardFilePath
        {
            // A separate file from ShorijokyoLockFilePath in the same UsrDataDir
            // Tokinet\Shorijokyo folder; the two differ only in the leaf name.
            get { return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Tokinet\\Shorijokyo\\ShoriJokyoGuard"); }
        }

        /// <summary>
        /// 不動産未者返却通知ファイルパス
        /// </summary>
        public static string MiharibanNotifyFilePath
        {
            // Notify.xml and the four Mihariban files after it all sit in the LocalWorkDir
            // Tokinet\Mihariban folder, so moving that folder means editing five templates.
            get { return SymbolMap.Instance.GetEvalString("$(LocalWorkDir)Tokinet\\Mihariban\\Notify.xml"); }
        }

        /// <summary>
        /// 不動産未者返却ローカルキャッシュファイルパス
        /// </summary>
        public static string MiharibanLocalCacheFilePath
        {
            get { return SymbolMap.Instance.GetEvalString("$(LocalWorkDir)Tokinet\\Mihariban\\LocalCache.xml"); }
        }

        /// <summary>
        /// 不動産未者返却ローカル設定ファイルパス
        /// </summary>
        public static string MiharibanLocalSetttingFilePath
        {
            get { return SymbolMap.Instance.GetEvalString("$(LocalWorkDir)Tokinet\\Mihariban\\LocalSetting.xml"); }
        }

        /// <summary>
        /// リクエスト情報保存ファイルパス
        /// </summary>
        public static string RequestSetttingFilePath
        {
            // Despite the Request prefix, the template places this file in the Mihariban folder
            // with the other four.
            get { return SymbolMap.Instance.GetEvalString("$(LocalWorkDir)Tokinet\\Mihariban\\RequestSetting.xml"); }
        }

        /// <summary>
        /// 不動産未者返却連携設定ファイルパス
        /// </summary>
        public static string MiharibanConnectPath
        {
            get { return SymbolMap.Instance.GetEvalString("$(LocalWorkDir)Tokinet\\Mihariban\\Connection.xml"); }
        }

        /// <summary>
        /// バックアップ中ファイルパス
        /// </summary>
        public static string BackupLockFilePath
        {
            // This lock and the maintenance lock below both sit under LglDataRootDir SysConfig, in
            // BkupInfo and Maintenance respectively.
            get { return SymbolMap.Instance.GetEvalString("$(LglDataRootDir)SysConfig\\BkupInfo\\LglBkup.lock"); }
        }

        /// <summary>
        /// メンテナンス中ファイルパス
        /// </summary>
        public static string MaintenanceLockFilePath
        {
            get { return SymbolMap.Instance.GetEvalString("$(LglDataRootDir)SysConfig\\Maintenance\\Lock"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（お知らせ・サイト情報格納場所）
        /// </summary>
        private static string DownloadResourceRootSharePath
        {
            // Private root for the shared download tree. It is re-evaluated on each read, so each
            // public Share path below makes one GetEvalString call followed by one Path.Combine.
            get { return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Tokinet\\DownloadResource"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（サイト情報格納場所）
        /// </summary>
        public static string DownloadResourceSiteSharePath
        {
            // Path.Combine puts the platform separator between parts and adds none where the root
            // already ends in one. For a root of C:\U\Tokinet\DownloadResource this yields
            // C:\U\Tokinet\DownloadResource\Fenrobex\Site. A null root would make Path.Combine
            // throw ArgumentNullException.
            get { return Path.Combine(DownloadResourceRootSharePath, "Fenrobex", "Site"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（様式格納場所）
        /// </summary>
        public static string DownloadResourceYoshikiSharePath
        {
            get { return Path.Combine(DownloadResourceRootSharePath, "Fenrobex", "Yoshiki"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（移動局お知らせ格納場所）
        /// </summary>
        public static string DownloadResourceFenrobexNewsSharePath
        {
            get { return Path.Combine(DownloadResourceRootSharePath, "Fenrobex", "News"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（公証リスト格納場所）
        /// </summary>
        public static string DownloadResourceKoshoListSharePath
        {
            get { return Path.Combine(DownloadResourceRootSharePath, "Fenrobex", "Kosho"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（LGLパッチ格納場所）
        /// </summary>
        public static string DownloadResourceLegalPatchSharePath
        {
            // The Legal subtree, holding Patch and News, is a sibling of Fenrobex under the same
            // root.
            get { return Path.Combine(DownloadResourceRootSharePath, "Legal", "Patch"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（LGLお知らせ格納場所）
        /// </summary>
        public static string DownloadResourceLegalNewsSharePath
        {
            get { return Path.Combine(DownloadResourceRootSharePath, "Legal", "News"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（お知らせ・サイト情報格納除法）
        /// </summary>
        private static string DownloadResourceRootLocalPath
        {
            // Local counterpart of DownloadResourceRootSharePath: the same relative part, but
            // under LocalWorkDir. The six local getters below mirror the six shared ones subfolder
            // for subfolder, so a change to one layout needs the same change in the other.
            get { return SymbolMap.Instance.GetEvalString("$(LocalWorkDir)Tokinet\\DownloadResource"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（サイト情報格納場所）
        /// </summary>
        public static string DownloadResourceSiteLocalPath
        {
            get { return Path.Combine(DownloadResourceRootLocalPath, "Fenrobex", "Site"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（様式格納場所）
        /// </summary>
        public static string DownloadResourceYoshikiLocalPath
        {
            get { return Path.Combine(DownloadResourceRootLocalPath, "Fenrobex", "Yoshiki"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（移動局お知らせ格納場所）
        /// </summary>
        public static string DownloadResourceFenrobexNewsLocalPath
        {
            get { return Path.Combine(DownloadResourceRootLocalPath, "Fenrobex", "News"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（公証リスト格納場所）
        /// </summary>
        public static string DownloadResourceKoshoListLocalPath
        {
            get { return Path.Combine(DownloadResourceRootLocalPath, "Fenrobex", "Kosho"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（LGLパッチ格納場所）
        /// </summary>
        public static string DownloadResourceLegalPatchLocalPath
        {
            get { return Path.Combine(DownloadResourceRootLocalPath, "Legal", "Patch"); }
        }

        /// <summary>
        /// ダウンロードLGL/移動局保存用のフォルダパス設定（LGLお知らせ格納場所）
        /// </summary>
        public static string DownloadResourceLegalNewsLocalPath
        {
            get { return Path.Combine(DownloadResourceRootLocalPath, "Legal", "News"); }
        }

        /// <summary>
        /// What's New情報格納パス取得(What's Newファイル格納場所)
        /// </summary>
        public static string WhatsNewIniFilePath
        {
            // The only path resolved from the $(ProfSysRoot) token; it points at WhatsNew.ini in
            // its misc folder.
            get { return SymbolMap.Instance.GetEvalString("$(ProfSysRoot)misc\\WhatsNew.ini"); }
        }

        /// <summary>
        /// 識別番号鍵ファイル
        /// </summary>
        public static string SikibetuKeyPairSafeFilePath
        {
            // One of four entries in the UsrDataDir Safe folder, alongside tokinet, tkjouhou and
            // lcloud.
            get { return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Safe\\sikibetu"); }
        }

        /// <summary>
        /// 送付書テンプレートファイルパス
        /// </summary>
        public static string OkugakiKobunshoTemplateFilePath
        {
            // This template and the next differ only in the leaf file name and both sit under
            // Tokinet\Okugaki. The kenshou template below is under Tokinet\Kobunsho instead.
            get { return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Tokinet\\Okugaki\\template_kobunsho.xml"); }
        }

        /// <summary>
        /// 送付書テンプレートファイルパス
        /// </summary>
        public static string OkugakiUketsukeTemplateFilePath
        {
            get { return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Tokinet\\Okugaki\\template_uketsuke.xml"); }
        }

        /// <summary>
        /// 添付書面テンプレートファイルパス
        /// </summary>
        public static string KenshouTemplateFilePath
        {
            get { return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Tokinet\\Kobunsho\\template_kenshou.xml"); }
        }

        /// <summary>
        /// KSマニフェストファイルパス
        /// </summary>
        public static string KSManifestFilePath
        {
            get { return SymbolMap.Instance.GetEvalString("$(LglDataRootDir)SysConfig\\Version\\KSManifest.xml"); }
        }

        /// <summary>
        /// 案件共通設定ファイルパス
        /// </summary>
        public static string AnkenSetttingFilePath
        {
            get { return SymbolMap.Instance.GetEvalString("$(LocalWorkDir)Tokinet\\Anken\\Setting.xml"); }
        }

        /// <summary>
        /// LEGAL WIN PROFILE(ユーザフォルダ内)
        /// </summary>
        public static string LegalWinProfilePath
        {
            // The template is the bare token with nothing appended, so the result is exactly what
            // the symbol map yields for WinProfile.
            get { return SymbolMap.Instance.GetEvalString("$(WinProfile)"); }
        }

        /// <summary>
        /// 特定情報_連携オプション設定ファイルパス
        /// </summary>
        public static string TKJLocalSetttingFilePath
        {
            get { return SymbolMap.Instance.GetEvalString("$(LocalWorkDir)TkjConfig\\Option.xml"); }
        }

        /// <summary>
        /// 戸籍文字変換用データパス
        /// </summary>
        public static string LegalKosekiCharPath
        {
            // The only path built from $(ProfLcRoot); it names a folder, not a single file.
            get { return SymbolMap.Instance.GetEvalString("$(ProfLcRoot)Tokinet\\KosekiChar"); }
        }

        /// <summary>
        /// 送付処理用オプションファイル格納場所
        /// </summary>
        public static string LegalOtsugouOptionDirPath
        {
            // Names a folder under the Touki profile area rather than a file.
            get { return SymbolMap.Instance.GetEvalString("$(LglDataRootDir)SysConfig\\Profile\\Touki\\XMLUITool"); }
        }

        /// <summary>
        /// 特定情報_LCloud認証ファイル格納場所
        /// </summary>
        public static string LCloudAuthSafeFilePath
        {
            get { return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Safe\\lcloud"); }
        }

        /// <summary>
        /// G2外部連携起動用ファイルパス
        /// </summary>
        public static string ExternalActionInfoDirPath
        {
            // Ends in a folder name with no trailing separator, so a caller adding a file name
            // must insert one, for example with Path.Combine.
            get { return SymbolMap.Instance.GetEvalString("$(LocalWorkDir)TempFiles\\ExtAction"); }
        }
    }
}
