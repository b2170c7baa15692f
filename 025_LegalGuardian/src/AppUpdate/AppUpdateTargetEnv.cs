/*
 * Describes the installed application's folder layout and performs the disk side of an update. The
 * executable sits in a kit folder whose parent is the AppStartup folder; that parent also holds
 * the other kit folders, RuntimeSettings.xml and the startup config file, and its own parent holds
 * Data. An update runs in a fixed order: Scavenge removes stale kit folders, the first read of
 * NewKitTmpDirPath creates an empty _NewKitDir for the caller to fill, and CommitUpdate renames it
 * after the new manifest and rewrites the startup config. CommitUpdate also records the new
 * manifest, which GetAppStartupForReboot then prefers. Manifest location and runtime settings are
 * loaded lazily and cached.
 */
using System;
using System.IO;
using System.Diagnostics;
using Legal.Guardian.AppUpdate.Net;
using JalsaLia.Util.Logging;

namespace Legal.Guardian.AppUpdate
{
    /// <summary>
    /// アプリケーションの実行環境。
    /// </summary>
    public class AppUpdateTargetEnv
    {
        static ILog Log = Logger.GetLog(typeof(AppUpdateTargetEnv));

        /// <summary>
        /// Kit folder name that Scavenge never deletes.
        /// </summary>
        private const string _initialKitDirName = "Init";

        /// <summary>
        /// Both paths stay empty until InitByCurExecutable sets them.
        /// </summary>
        string _curKitFullPath = string.Empty;

        string _appStartupDirFullPath = string.Empty;

        private DiskKitLocation _curKitLocation;
        private RuntimeSettingsValue _rtSettings;

        /// <summary>
        /// Null until CommitUpdate succeeds; GetAppStartupForReboot checks it.
        /// </summary>
        private KitManifestValue _newKitManifest;

        /// <summary>
        /// For example, an executable at X:\Root\Apps\Kit1\App.exe gives kit folder
        /// X:\Root\Apps\Kit1 and AppStartup folder X:\Root\Apps.
        /// </summary>
        public void InitByCurExecutable(string execPath)
        {
            _curKitFullPath = System.IO.Path.GetDirectoryName(execPath);
            _appStartupDirFullPath = System.IO.Path.GetDirectoryName(_curKitFullPath);
        }
        
        /// <summary>
        /// AppStartupが配置されているフォルダ
        /// </summary>
        public string AppStartupDirFullPath
        {
            get { return this._appStartupDirFullPath; }
        }

        /// <summary>
        /// 各キットを含んだルートディレクトリパス。
        /// AppStartupが配置されているAppsromeFolderの下にあることを
        /// 強要しているため、AppStartupDirFullPathと同じ結果になる。
        /// </summary>
        public string AppKitsRoot
        {
            get { return this.AppStartupDirFullPath; }
        }

        public KitLocation CurrentKitLocation
        {
            get {
                // Built on first access from the kit path as it is at that moment and then cached,
                // so a later InitByCurExecutable does not change it.
                if (this._curKitLocation == null)
                {
                    this._curKitLocation = new DiskKitLocation(this.CurrentKitDirFullPath);
                }
                return _curKitLocation;
            }
        }


        private string CurrentKitDirName
        {
            get { return Path.GetFileName(this.CurrentKitDirFullPath); }
        }

        /// <summary>
        /// キットを含んだフォルダ名
        /// </summary>
        public string CurrentKitDirFullPath
        {
            get { return this._curKitFullPath; }
        }


        private string RuntimeSettingsFilePath
        {
            get { 
                string rtSettings = System.IO.Path.Combine(this.AppStartupDirFullPath, "RuntimeSettings.xml");
                return rtSettings;
            }
        }

        public IRuntimeSettings RuntimeSettings
        {
            get
            {
                // Loaded once and cached. When the file does not exist, default settings are
                // returned, and later changes to the file on disk are not re-read.
                if (_rtSettings == null)
                {
                    _rtSettings = new RuntimeSettingsValue();
                    if (File.Exists(this.RuntimeSettingsFilePath))
                    {
                        _rtSettings.LoadFromFile(this.RuntimeSettingsFilePath);
                    }
                }
                return _rtSettings;
            }
        }

        public void SaveRuntimeSettings()
        {
            // Going through the property loads the settings first if they have not been read yet.
            this.SaveRuntimeSettings(this.RuntimeSettings);
        }

        public void SaveRuntimeSettings(IRuntimeSettings rtSettings)
        {
            if (rtSettings != null)
            {
                rtSettings.SaveToFile(RuntimeSettingsFilePath);
            }
        }

        /// <summary>
        /// 現在のキットフォルダにあるWebAppFeed.xmlのフルパスを返す
        /// 読み込まないで、Pathを返すのみ
        /// </summary>
        /// <returns></returns>
        public string GetDefaultWebAppFeedPath()
        {
            // Only builds the path; the file is not opened or checked.
            return System.IO.Path.Combine(this.CurrentKitDirFullPath, @"AppResource\WebAppFeed.xml");
        }

        /// <summary>
        /// ネットフィードのキャッシュディレクトリ
        /// </summary>
        /// <returns></returns>
        public string GetNetFeedCacheDir()
        {
            string tempRootDir = System.IO.Path.Combine(this.GetAppTempRootDir(), "NetCache");
            return tempRootDir;
        }

        /// <summary>
        /// アプリ用システムテンポラリディレクトリのルートディレクトリ
        /// 例）C:\Users\（ユーザ名）\AppData\Local\Temp\Legal\（appId）
        /// </summary>
        /// <returns></returns>
        public string GetAppTempRootDir()
        {
            // Gives <temp>\Legal\<AppId>, or <temp>\Legal when the AppId is empty or the current
            // manifest cannot be read. No directory is created here.
            string tempRootDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Legal");
            try
            {
                string appId = this.CurrentKitLocation.KitManifest.AppId.StringValue;
                if (string.IsNullOrEmpty(appId))
                {
                    return tempRootDir;
                }
                string tempAppDir = System.IO.Path.Combine(tempRootDir, appId);
                return tempAppDir;
            }
            catch(Exception ex)
            {
                Log.Write(ex);
                return tempRootDir;
            }
        }

        private KitManifestValue NewKitManifest
        {
            get { return this._newKitManifest; }
        }

        /// <summary>
        /// リブート処理に使用する新しいAppStartup情報。
        /// CommitUpdateを通して設定されたNewKitManifestが 無い場合は、
        /// 自分自身のCurrentアプリケーション情報を返す。
        /// </summary>
        /// <returns></returns>
        public AppStartupValue GetAppStartupForReboot()
        {
            // Prefers the manifest committed by CommitUpdate, so a restart after an update
            // launches the new kit's startup.
            if (this.NewKitManifest != null)
            {
                return this.NewKitManifest.AppStartup;
            }
            return this.CurrentKitLocation.KitManifest.AppStartup;
        }

        /// <summary>
        /// デフォルトのデータストアフォルダパス
        /// AppStartupDirFullPathの一つ上の階層にある"Data"フォルダを返す。
        /// </summary>
        public string GetDefaultDataStorePath()
        {
            // Parent of the AppStartup folder plus "Data". With the layout X:\Root\Apps this gives
            // X:\Root\Data.
            string root = Path.GetDirectoryName(this.AppStartupDirFullPath);
            string dataStore = Path.Combine(root, "Data");
            return dataStore;
        }


        public AppUpdateTargetEnv() { }

        private string InitialKitDirName
        {
            get { return _initialKitDirName; }
        }

        #region VUP work methods

        /// <summary>
        /// 使用されていない不要なキットディレクトリの除去
        /// </summary>
        public void Scavenge()
        {
            // Deletes every folder under the kits root except the current kit, Init, Debug and
            // Release, comparing names without regard to case. A leftover _NewKitDir is deleted
            // too, so this must run before NewKitTmpDirPath is first read. Errors are logged, and
            // the method does not throw.
            try
            {
                FilePath curKitDir = new FilePath(this.CurrentKitDirName);
                string curKitDirName = curKitDir.FileName;

                FilePath kitsRoot = new FilePath(this.AppKitsRoot);
                foreach (string subDirName in kitsRoot.GetSubDirectoryList())
                {
                    bool bTrash = true;
                    if (subDirName.Equals(curKitDirName, StringComparison.OrdinalIgnoreCase))
                    {
                        bTrash = false;
                    }
                    else if (subDirName.Equals(this.InitialKitDirName, StringComparison.OrdinalIgnoreCase))
                    {
                        bTrash = false;
                    }
                    else if (subDirName.Equals(@"Debug", StringComparison.OrdinalIgnoreCase))
                    {
                        bTrash = false;
                    }
                    else if (subDirName.Equals(@"Release", StringComparison.OrdinalIgnoreCase))
                    {
                        bTrash = false;
                    }

                    if (bTrash)
                    {
                        // Each folder is deleted inside its own try block, so one failure does not
                        // stop the remaining deletions.
                        try
                        {
                            FilePath subDir = new FilePath(kitsRoot, subDirName);
                            subDir.DeleteDirs();
                        }
                        catch (Exception ex)
                        {
                            Log.Write(ex, "Scavenge/SubDir削除で例外発生");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex, "Scavengeで例外発生");
            }
        }

        /// <summary>
        /// Null until NewKitTmpDirPath is first read; CommitUpdate needs it to be set.
        /// </summary>
        private FilePath mTmpNewKitDir;

        /// <summary>
        /// アップデート一時作業ディレクトリ。
        /// アプリケーションでこのDirに対して作業してください。
        /// </summary>
        public string NewKitTmpDirPath
        {
            get
            {
                // Only the first access wipes and recreates the folder; later accesses return the
                // same path and leave its contents alone, so files written by the updater survive
                // until CommitUpdate.
                if (this.mTmpNewKitDir == null)
                {
                    mTmpNewKitDir = new FilePath(this.AppKitsRoot, "_NewKitDir");
                    if (this.mTmpNewKitDir.IsDirectory)
                    { //ディレクトリが存在していたら消す
                        this.mTmpNewKitDir.DeleteDirs();
                    }
                    this.mTmpNewKitDir.MakeDirs();
                    if (this.mTmpNewKitDir.IsDirectory == false)
                    { // ディレクトリがつくれない場合は例外
                        string msg = this.mTmpNewKitDir.AbsoluteFile + "を作成できませんでした";
                        throw new ApplicationException(msg);
                    }
                }
                return this.mTmpNewKitDir.AbsoluteFile;
            }
        }

        /// <summary>
        /// 新しいキットのアップデート。
        /// NewKitTmpDirPathで指定されたディレクトリを、キットとしてファイルから確認し、
        /// Kitファイルのアップデートをおこないます。
        /// すでに新しいバージョンがインストールされていてもこれを実施します。
        /// </summary>
        public void CommitUpdate()
        {
            // Precondition: NewKitTmpDirPath was read and the folder still exists.
            if (this.mTmpNewKitDir == null ||
                Directory.Exists(this.mTmpNewKitDir.AbsoluteFile) == false)
            {
                throw new Exception("新しいキットが認識できません");
            }

            string mfPath = Path.Combine(this.mTmpNewKitDir.AbsoluteFile, "KitManifest.xml");
            var newKitManifest = KitManifestValue.LoadFromFile(mfPath);
            // The KitManifest.xml inside the temporary folder decides the final kit folder name.
            // The update stops if a folder with that name already exists; otherwise the temporary
            // folder is renamed to it.
            FilePath newKitDir = new FilePath(this.AppKitsRoot, newKitManifest.GetPreferredDirName());
            if (newKitDir.IsDirectory)
            {
                string msg = "既に新しいバージョンフォルダ(" + newKitDir.AbsoluteFile + ")が存在するためバージョンアップを継続できません";
                throw new ApplicationException(msg);
            }
            // NewKitTmpDirを正真正銘のAKIT名にする
            this.mTmpNewKitDir.RenameTo(newKitDir);

            // AppStartup.xmlはバックアップしてから差し替えする
            FilePath curAppStartupFile = new FilePath(this.AppStartupDirFullPath, newKitManifest.AppStartup.ConfigFile.StringValue);
            string backupAppStartup = curAppStartupFile.AbsoluteFile + "_backup";
            var backupAppStartupFile = new FilePath(backupAppStartup);

            // The previous config file is renamed to "<name>_backup", replacing any older backup;
            // for example, "AppStartup.xml" becomes "AppStartup.xml_backup". Failures here are
            // ignored so the new config is still written.
            try
            {
                if (backupAppStartupFile.IsExists)
                {
                    backupAppStartupFile.Delete();
                }
                if (curAppStartupFile.IsExists)
                {
                    curAppStartupFile.RenameTo(backupAppStartupFile);
                }
            }
            catch
            {
            }
            newKitManifest.AppStartup.SaveTo(curAppStartupFile.AbsoluteFile);
            // Recorded last, so GetAppStartupForReboot switches to the new kit only after the
            // startup config has been saved.
            this._newKitManifest = newKitManifest;
        }
        #endregion

    }
}
