/*
 * Reads KitManifest.xml from a folder into a KitmanifestSimpleData holding the title, AppId,
 * Version, DataStoreVersion and folder path. LoadSimpleData starts from the data class's defaults
 * of empty strings and 0.0.0 versions, and overwrites them only when the file exists. A missing
 * file therefore returns the defaults instead of raising an error.
 */
using System;
using System.IO;
using JalsaLia.Util.Xml;

namespace JalsaLia.ExternalAccess.Util
{
    /// <summary>
    /// キットマニフェスト情報管理ユーティリティクラスです。
    /// </summary>
    public static class KitmanifestUtil
    {
        /// <summary>
        /// フォルダー内の簡易キットマニフェストファイルを読み込みます。
        /// </summary>
        /// <param name="folder">キットマニフェストファイルが含まれるフォルダー</param>
        /// <returns>簡易キットマニフェスト情報</returns>
        public static KitmanifestSimpleData LoadSimpleData(string folder)
        {
            var data = new KitmanifestSimpleData();

            var file = Path.Combine(folder, "KitManifest.xml");
            // Location is set only inside this branch, so an empty Location tells the caller that
            // no manifest was found.
            if (File.Exists(file))
            {
                var doc = file.LoadByTransactStream();
                data.AppTitle = doc.GetStringValue("AppTitle");
                data.AppId = doc.GetStringValue("AppId");
                // new Version(string) needs at least major.minor numeric parts: "1.2.3" parses,
                // but "1", empty or non-numeric text throws. A present but malformed file
                // therefore raises an exception instead of returning the defaults.
                data.Version = new Version(doc.GetStringValue("Version"));
                data.DataStoreVersion = new Version(doc.GetStringValue("DataStoreVersion"));
                data.Location = folder;
            }
            return data;
        }
    }
    /// <summary>
    /// 簡易キットマニフェスト情報のクラスです。
    /// </summary>
    public class KitmanifestSimpleData
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public KitmanifestSimpleData()
        {
            // Every property starts non-null, so callers can compare versions or read strings
            // without null checks even when no file was loaded.
            this.Location = string.Empty;
            this.Version = new Version(0, 0, 0);
            this.AppTitle = string.Empty;
            this.AppId = string.Empty;
            this.DataStoreVersion = new Version(0, 0, 0);
        }
        /// <summary>
        /// キットマニフェストファイルが含まれるフォルダーを取得します。
        /// </summary>
        public string Location
        {
            get;
            set;
        }
        /// <summary>
        /// Nextシステムのバージョンを取得します。
        /// </summary>
        public Version Version
        {
            get;
            set;
        }
        /// <summary>
        /// Nextシステムのタイトル取得します。
        /// </summary>
        public string AppTitle
        {
            get;
            set;
        }
        /// <summary>
        /// NextシステムのAppIDを取得します。
        /// </summary>
        public string AppId
        {
            get;
            set;
        }
        /// <summary>
        /// データストアバージョンを取得します。
        /// </summary>
        public Version DataStoreVersion
        {
            get;
            set;
        }
    }
}
