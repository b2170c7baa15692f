/*
 * Keeps a small XML manifest at KSManifestFilePath that records the highest data store version
 * seen, and compares it with the version the current kit reports. SetDataStoreVersion only ever
 * raises the stored version. CheckDataStoreVersion reports whether the kit's version is at least
 * the stored one. The nested KSManifestInfo reads and writes the single DataStoreVersion element,
 * logging and swallowing its own errors.
 */
using System;
using System.IO;
using System.Xml.Linq;
using JalsaLia.Util;
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;
using JalsaLia.Util.Xml;
using Legal.G2Bridge.G2ENV;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// ＫＳ用Manifestファイルの管理
    /// </summary>
    public static class KSManifest
    {
        /// <summary>
        /// KSManifestInfoクラス
        /// </summary>
        class KSManifestInfo
        {
            /// <summary>
            /// This stays null until the version is loaded or set, and the getter then supplies
            /// 0.0.
            /// </summary>
            private Version _ver = null;

            /// <summary>
            /// ダウンロードに必要なデータストアのバージョン
            /// </summary>
            public Version DataStoreVersion
            {
                get
                {
                    // A missing or unreadable manifest therefore acts as version 0.0, which any
                    // kit version meets or exceeds.
                    if (_ver == null)
                    {
                        _ver = new Version();
                    }
                    return _ver;
                }
                set { _ver = value; }
            }

            /// <summary>
            /// 指定したパスから読み込む
            /// </summary>
            /// <param name="fpath">対象となるパス</param>
            public void LoadFrom(string fpath)
            {
                try
                {
                    // If reading or parsing the element fails, for example on empty or malformed
                    // text, the error is logged and the previous version stays in place.
                    var rootElement = fpath.LoadByTransactStream();
                    string ver = rootElement.GetStringValue("DataStoreVersion");
                    _ver = new Version(ver);
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
            }

            /// <summary>
            /// 指定したパスに保存する
            /// </summary>
            /// <param name="fpath">対象となるパス</param>
            public void SaveTo(string fpath)
            {
                try
                {
                    // Writes a KSManifest root holding one DataStoreVersion element with the
                    // version text.
                    XElement rootElement = new XElement("KSManifest",
                        new XElement("DataStoreVersion", DataStoreVersion.ToString()));
                    rootElement.SaveByTransactStream(fpath);
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
            }
        }

        /// <summary>
        /// Shared by the nested class's load and save error handlers and by the static methods.
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(KSManifest));

        /// <summary>
        /// データストアが最新か
        /// </summary>
        public static bool CheckDataStoreVersion()
        {
            try
            {
                Version currentKitVer = GetCurrentKitDataStoreVersion();

                KSManifestInfo info = new KSManifestInfo();
                string filePath = GetKSManifestPath();
                if (File.Exists(filePath))
                {
                    info.LoadFrom(filePath);
                }

                // A kit at 3.2 against a stored 3.1 gives true, and against a stored 3.3 gives
                // false. With no manifest the stored value is 0.0, so the result is true.
                return currentKitVer >= info.DataStoreVersion;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }

            // Any exception, such as one from reading the kit version, is logged and treated as
            // not up to date.
            return false;
        }

        /// <summary>
        /// データストアのバージョンを指定したものに設定する
        /// </summary>
        public static void SetDataStoreVersion(Version setVersion)
        {
            // A null version is ignored and nothing is written.
            if (setVersion == null)
            {
                return;
            }

            bool needToWrite = false;
            KSManifestInfo info = new KSManifestInfo();
            string filePath = GetKSManifestPath();
            if (File.Exists(filePath))
            {
                info.LoadFrom(filePath);
            }
            else
            {
                // A missing file is always created, even when the requested version is not above
                // the default 0.0.
                needToWrite = true;
            }

            // The stored version only moves up: with 2.1 stored, a request for 2.0 leaves the file
            // untouched, while 2.2 replaces it.
            if (setVersion > info.DataStoreVersion)
            {
                info.DataStoreVersion = setVersion;
                needToWrite = true;
            }

            if (needToWrite)
            {
                // Save errors are logged inside SaveTo and do not reach the caller.
                info.SaveTo(filePath);
            }
           
        }

        /// <summary>
        /// 指定されたManifestファイルのパス取得
        /// </summary>
        static string GetKSManifestPath()
        {
            return G2ConnectionPath.KSManifestFilePath;
        }

        /// <summary>
        /// 現在のKitのデータストアバージョン取得
        /// </summary>
        static Version GetCurrentKitDataStoreVersion()
        {
            return SymbolMap.GetCurrentKitDataStoreVersion();
        }


    }
}
