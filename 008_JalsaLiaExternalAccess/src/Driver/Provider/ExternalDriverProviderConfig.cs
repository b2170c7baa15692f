/*
 * Keeps the table of access-driver information, keyed by application ID without regard to case,
 * and saves it as XML in a Legal\Driver folder under the temp path. The table loads lazily on
 * first use. It reads the saved file if one exists; otherwise it scans the system drive's Legal
 * folder for installed applications. Adding and removing entries raise ChangedConfig and
 * DeletedConfig. Nothing reaches disk until Save is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using JalsaLia.Util.Xml;

namespace JalsaLia.ExternalAccess.Driver.Provider
{
    /// <summary>外部情報アクセス設定プロバイダの実データクラス
    /// </summary>
    public class ExternalDriverProviderConfig
    {
        #region Private定義
        /// <summary>アプリケーション情報ディクショナリ</summary>
        private Dictionary<string, IJalsaLiaAccessDriverInfo> _driverInfos;

        /// <summary>データ保存ファイルパス</summary>
        private string _dataFile;
        #endregion

        #region プロパティ
        /// <summary>アプリケーション情報ディクショナリを取得します </summary>
        /// <remarks>ディクショナリが空の場合は再検索を実施します</remarks>
        private Dictionary<string, IJalsaLiaAccessDriverInfo> DriverInfos
        {
            get
            {
                if (_driverInfos == null)
                {
                    // The dictionary is assigned before loading or searching because
                    // SearchAppStartDriverInfo reads DriverInfos again. If the field were still
                    // null, that read would re-enter this getter and recurse. Keys compare without
                    // regard to case, so "App" and "app" are one entry.
                    _driverInfos = new Dictionary<string, IJalsaLiaAccessDriverInfo>(StringComparer.CurrentCultureIgnoreCase);
                    if (File.Exists(DataFilePath))
                    {
                        // Each child of the saved root is rebuilt by AccessDriverInfoFactory.
                        // SetDriverInfo drops entries that are null, unusable, or whose AppId is
                        // already present.
                        XElement root = DataFilePath.LoadByTransactStream();
                        foreach (XElement element in root.Elements())
                        {
                            SetDriverInfo(_driverInfos, AccessDriverInfoFactory.Load(element));
                        }
                    }
                    else
                    {
                        // With no saved file, the table is filled from installed applications.
                        // ChangedConfig fires for each one found, and the result is not written to
                        // disk until Save runs.
                        SearchAppStartDriverInfo();
                    }
                }
                return _driverInfos;
            }
        }

        /// <summary>データを保存する空ファイルパスを取得する</summary>
        /// <returns></returns>
        private string DataFilePath
        {
            get
            {
                // The path is built once and cached. The folder is created on first access, so
                // just reading the path can create directories. For example, a temp path of
                // C:\Temp gives C:\Temp\Legal\Driver\ExternalDriverConfig.xml.
                if (String.IsNullOrEmpty(_dataFile))
                {
                    string folder = Path.Combine(Path.Combine(Path.GetTempPath(), "Legal"), "Driver");
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                    _dataFile = Path.Combine(folder, "ExternalDriverConfig.xml");
                }
                return _dataFile;
            }
        }

        #endregion

        #region publicメソッド

        /// <summary>設定をファイルに保存します </summary>
        public void Save()
        {
            // Rebuilds the whole file from the current table, so entries removed in memory also
            // disappear from disk.
            XElement root = new XElement("ExternalDriverConfig");
            try
            {
                // If an entry fails to serialise, the file is not written and the error is passed
                // to the caller.
                foreach (IJalsaLiaAccessDriverInfo info in DriverInfos.Values)
                {
                    root.Add(info.ToXml());
                }
            }
            catch { throw; }
            root.SaveByTransactStream(DataFilePath);
        }

        /// <summary>設定情報を追加する</summary>
        /// <param name="targets">登録先ディレクトリ</param>
        /// <param name="driverInfo">ドライバー情報</param>
        /// <returns>情報に登録したアプリケーションを小文字に直したID）</returns>
        private string SetDriverInfo(Dictionary<string, IJalsaLiaAccessDriverInfo> targets, IJalsaLiaAccessDriverInfo driverInfo)
        {
            // Adds only non-null, usable info whose AppId is not yet present, so the first entry
            // for an ID wins. A duplicate or rejected entry returns an empty string, which callers
            // read as "not added".
            if (driverInfo != null && driverInfo.isUsableInfo())
            {
                if (!targets.ContainsKey(driverInfo.AppId))
                {
                    targets[driverInfo.AppId] = driverInfo;
                    return driverInfo.AppId;
                }
            }
            return string.Empty;
        }

        /// <summary>アプリケーション起動設定情報を追加する</summary>
        /// <param name="appStartPath">アプリケーション起動設定ファイルパス</param>
        /// <returns></returns>
        public string SetAppStartDriverInfo(string appStartPath)
        {
            // The ID returned and passed to ChangedConfig is lowercased, while the dictionary key
            // keeps its original case. Lookups still match because the comparer ignores case. For
            // example, AppId "Foo" is stored as "Foo" and reported as "foo".
            string id = SetDriverInfo(DriverInfos, AccessDriverInfoFactory.CreateByAppStartFile(appStartPath));
            if (!String.IsNullOrEmpty(id))
            {
                id = id.ToLower();
                OnChangedConfig(id);
                return id;
            }
            return string.Empty;
        }

        /// <summary>指定したアプリケーションの設定を削除します</summary>
        /// <param name="appId">削除対象アプリケーションID</param>
        public void DeleteDriverInfo(string appId)
        {
            if (!DriverInfos.ContainsKey(appId))
            {
                return;
            }
            // An unknown ID returns early and raises no event. DeletedConfig fires only when an
            // entry was actually removed.
            if (DriverInfos.Remove(appId))
            {
                OnDeletedConfig(appId);
            }
        }

        /// <summary>登録している設定をすべて削除します</summary>
        public void DeleteDriverInfoAll()
        {
            if (DriverInfos.Keys.Count > 0)
            {
                // Keys are copied to an array first, because removing from a Dictionary while
                // enumerating its Keys throws InvalidOperationException. Each removal goes through
                // DeleteDriverInfo, so DeletedConfig fires once per ID.
                string[] ids = DriverInfos.Keys.ToArray();
                foreach (string appId in ids)
                {
                    DeleteDriverInfo(appId);
                }
            }
        }

        /// <summary>登録している設定を配列で返します </summary>
        /// <returns></returns>
        public IJalsaLiaAccessDriverInfo[] GetDriverInfos()
        {
            // ToArray returns a snapshot, so later changes to the table do not alter it.
            return DriverInfos.Values.ToArray();
        }

        /// <summary>アプリケーションIDを指定して設定を取得します</summary>
        /// <param name="appId">アプリケーションID</param>
        /// <returns></returns>
        public IJalsaLiaAccessDriverInfo GetDriverInfo(string appId)
        {
            // Returns null for an unknown ID. A null appId throws from the dictionary.
            if (DriverInfos.ContainsKey(appId))
            {
                return DriverInfos[appId];
            }
            return null;
        }

        /// <summary>ドライブ直下のLegalフォルダのインストール状況からアプリケーション起動設定情報を追加する</summary>
        /// <returns></returns>
        public void SearchAppStartDriverInfo()
        {
            // Clears the table first and raises DeletedConfig for every entry, so a search
            // replaces the table rather than merging into it.
            DeleteDriverInfoAll();

            // Uses the root of the drive that holds the system directory. C:\Windows\system32
            // gives C:\, so the folder scanned is C:\Legal.
            string TopDrive = Path.GetPathRoot(Environment.SystemDirectory);
            string legalFolder = Path.Combine(TopDrive, "Legal");
            if (!Directory.Exists(legalFolder))
            {
                return;
            }
            // An immediate subfolder counts as an install when it has a bin folder holding a file
            // ending in AppStart.xml with a matching .exe beside it. For example,
            // Foo\Bin\FooAppStart.xml needs Foo\Bin\FooAppStart.exe.
            string[] dirs = Directory.GetDirectories(legalFolder, "*", SearchOption.TopDirectoryOnly);
            foreach (string dir in dirs)
            {
                string execFolder = Path.Combine(dir, "bin");
                if (Directory.Exists(execFolder))
                {
                    string[] files = Directory.GetFileSystemEntries(Path.Combine(dir, "Bin"), "*AppStart.xml");
                    if (files != null)
                    {
                        foreach (string xmlFile in files)
                        {
                            string exeFile = Path.ChangeExtension(xmlFile, "exe");
                            if (File.Exists(exeFile))
                            {
                                SetAppStartDriverInfo(xmlFile);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region イベント
        /// <summary>設定追加・変更時のイベントハンドラ</summary>
        public DriverConfigEventHandler ChangedConfig;

        /// <summary>ドライバー情報の変更時にイベントを発行する</summary>
        /// <param name="appId">呼出対象アプリケーションID</param>
        private void OnChangedConfig(string appId)
        {
            // Handlers get the lowercased ID from SetAppStartDriverInfo. With no subscribers
            // nothing happens.
            if (ChangedConfig != null)
            {
                ChangedConfig(appId);
            }
        }

        
        /// <summary>設定削除イベントハンドラ</summary>
        public DriverConfigEventHandler DeletedConfig;

        /// <summary>ドライバー情報の削除時にイベントを発行する</summary>
        /// <param name="appId">呼出対象アプリケーションID</param>
        private void OnDeletedConfig(string appId)
        {
            if (DeletedConfig != null)
            {
                // Handlers get the ID exactly as passed to DeleteDriverInfo. When
                // DeleteDriverInfoAll is the caller, that is the key in its stored case.
                DeletedConfig(appId);
            }
        }


        #endregion
    }
}
