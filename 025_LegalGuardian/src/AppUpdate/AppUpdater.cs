/*
 * Runs one application update from a source kit location into an AppUpdateTargetEnv. DoUpdateTask
 * checks whether the source manifest is newer, and if it is, raises StartUpdate and runs Scavenge,
 * the download step and CommitUpdate in that order; Finished is raised at the end of every call.
 * The download step fills the temporary kit folder from the manifest's resources. A resource is
 * copied from the current kit when its version and hash match, and downloaded and hash-checked
 * otherwise. AppStartup resources are then refreshed in the AppStartup folder. The outcome is
 * reported through the status properties, which share one description string.
 */
using System;
using System.IO;

using Legal.Guardian.AppUpdate.Net;
using Legal.Guardian.Model.SDM;
using JalsaLia.Util.Logging;

namespace Legal.Guardian.AppUpdate
{
    /// <summary>
    /// アプリケーションアップデートを実施するクラス
    /// </summary>
    public class AppUpdater
    {
        static ILog Log = Logger.GetLog(typeof(AppUpdater));

        //kit作成元のネット上のURL
        private KitLocation _vupSrcKitLocation;

        //インストール先
        AppUpdateTargetEnv _appUpdateTargetEnv;

        public AppUpdater(KitLocation vupSrcKitLocation, AppUpdateTargetEnv targetEnv)
        {
            this._vupSrcKitLocation = vupSrcKitLocation;
            this._appUpdateTargetEnv = targetEnv;
        }

        /// <summary>
        /// 新しいキットの参照情報。
        /// </summary>
        public KitLocation VUPSrcKitLocation
        {
            get { return this._vupSrcKitLocation; }
        }
        /// <summary>
        /// アップデート対象の実行環境情報
        /// </summary>
        public AppUpdateTargetEnv TargetEnv
        {
            get { return this._appUpdateTargetEnv; }
        }

        #region VUP event

        public event EventHandler<AppUpdateEventArgs> AppUpdateEvent;
        protected virtual void OnAppUpdateEvent(AppUpdateEventArgs e)
        {
            EventHandler<AppUpdateEventArgs> handler = AppUpdateEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion


        AppVersionCheckStatus mVerCheckStatus;
        AppUpdateStatus mUpdateStatus;
        /// <summary>
        /// Written by both SetVerCheckStatus and SetUpdateStatus, so it holds the description from
        /// whichever ran last.
        /// </summary>
        string mStatusDescription = string.Empty;
        Version _newVer;

        public AppVersionCheckStatus VersionCheckStatus
        {
            get { return this.mVerCheckStatus; }
        }

        public AppUpdateStatus UpdateStatus
        {
            get { return this.mUpdateStatus; }
        }

        public string StatusDescription
        {
            get { return this.mStatusDescription; }
        }

        private void SetVerCheckStatus(AppVersionCheckStatus stat, string desc)
        {
            this.mVerCheckStatus = stat;
            this.mStatusDescription = desc;
        }

        private void SetUpdateStatus(AppUpdateStatus stat, string errMsg)
        {
            this.mUpdateStatus = stat;
            this.mStatusDescription = errMsg;
        }

        /// <summary>
        /// 新しいバージョン。
        /// どのタイミングでも返す
        /// </summary>
        public Version NewVersion{
            get { return _newVer; }
        }

        /// <summary>
        /// Finished is raised even when the update is skipped, already up to date, or fails;
        /// StartUpdate is raised only when a newer version is found.
        /// </summary>
        public void DoUpdateTask()
        {
            // 既にアップデートが終わっている場合は何もせず終了
            if( this.UpdateStatus != AppUpdateStatus.UpdateCompleted ){

                CheckForUpdate();
                if (this.mVerCheckStatus == AppVersionCheckStatus.NewerVersionExist)
                {
                    this.OnAppUpdateEvent(new AppUpdateEventArgs(AppUpdateEventType.StartUpdate));
                    ExecuteUpdateTasks();
                }
            }
            this.OnAppUpdateEvent(new AppUpdateEventArgs(AppUpdateEventType.Finished));
        }

        public void CheckForUpdate()
        {
            // Once a newer version has been found, later calls keep that result without reading
            // the manifests again. After UpToDate or Error, the check runs again.
            if (this.mVerCheckStatus == AppVersionCheckStatus.NewerVersionExist)
            {
                return;
            }
            try
            {
                // Reading the source manifest may download it (NetKitLocation), so network
                // failures end up in the Error status.
                if (this.VUPSrcKitLocation.KitManifest.IsNewVersion(this.TargetEnv.CurrentKitLocation.KitManifest))
                {
                    SetVerCheckStatus(AppVersionCheckStatus.NewerVersionExist, "新しいバージョンを検出しました");
                    _newVer = this.VUPSrcKitLocation.KitManifest.Version.VersionValue;
                }
                else
                {
                    SetVerCheckStatus(AppVersionCheckStatus.UpToDate, "最新のバージョンです");
                }
            }
            catch(Exception ex)
            {
                SetVerCheckStatus(AppVersionCheckStatus.Error, "更新確認に失敗しました");
                Log.Write(ex, "CheckForUpdateで例外発生");
            }
        }

        /// <summary>
        /// 実際のアップデート処理
        /// </summary>
        private void ExecuteUpdateTasks()
        {
            // Order matters: Scavenge must run before DownloadCopyNewKit first reads
            // NewKitTmpDirPath, otherwise it would delete the freshly created temporary folder.
            // Any exception sets the Error status; a partly filled _NewKitDir left behind is
            // removed by the next Scavenge.
            try
            {
                this.TargetEnv.Scavenge();
                this.DownloadCopyNewKit();
                this.TargetEnv.CommitUpdate();
                SetUpdateStatus(AppUpdateStatus.UpdateCompleted, "アップデートを完了しました");
                _newVer = this.VUPSrcKitLocation.KitManifest.Version.VersionValue;
            }
            catch (Exception ex)
            {
                SetUpdateStatus(AppUpdateStatus.Error, "アップデート処理中のエラーにより処理を中止しました");
                Log.Write(ex, "ExecuteUpdateTasksエラー");
            }
        }

        string newKitTmpDir = string.Empty;

        private void DownloadCopyNewKit()
        {
            // The first read wipes and creates the temporary folder. The stored path is used
            // afterwards by MakeNewKitTmpFullPath.
            this.newKitTmpDir = this.TargetEnv.NewKitTmpDirPath;
            IKitManifest newKitManifest;
            using (var dlClient = UriConnection.CreateUriConnection(this.VUPSrcKitLocation.KitManifestUri))
            {
                string dlManifest = MakeLocalFullPath(this.newKitTmpDir, "KitManifest.xml");
                var upd = new UriFileResourceUpdater();
                upd.DoUpdate(dlClient, dlManifest, true);
                newKitManifest = KitManifestValue.LoadFromFile(dlManifest);
            }
            // The freshly downloaded manifest is checked again rather than the cached one. This
            // same file is the KitManifest.xml that CommitUpdate later reads.
            if (newKitManifest.IsNewVersion(this.TargetEnv.CurrentKitLocation.KitManifest) == false)
            {
                throw new ApplicationException("ダウンロードしたManifestは最新ではありません");
            }
            this.DownloadOrCopyContents(newKitManifest);
            this.UpdateAppStartContents(newKitManifest);
        }

        /// <summary>
        /// Normalizes both separators, combines the paths, and rejects any result that resolves
        /// outside the parent. For example, parent X:\K\_NewKitDir with "bin/a.dll" gives
        /// X:\K\_NewKitDir\bin\a.dll, while "../a.dll" resolves to X:\K\a.dll and throws. An empty
        /// parent means the current directory.
        /// </summary>
        private static string MakeLocalFullPath(string parentPath, string reletivePath)
        {
            char sep = System.IO.Path.DirectorySeparatorChar;
            string pp = parentPath.Replace('/', sep).Replace('\\', sep);
            string rp = reletivePath.Replace('/', sep).Replace('\\', sep);
            string fullPath = System.IO.Path.Combine(pp, rp);

            // 親フォルダの外を指すパスは受け付けない
            string baseDir = System.IO.Path.GetFullPath(string.IsNullOrEmpty(pp) ? "." : pp);
            // The trailing separator stops a sibling folder such as X:\K\_NewKitDir2 from passing
            // the prefix test.
            if (baseDir.EndsWith(sep.ToString()) == false)
            {
                baseDir += sep;
            }
            if (System.IO.Path.GetFullPath(fullPath).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) == false)
            {
                throw new ApplicationException("フォルダ外のパスは指定できません(" + reletivePath + ")");
            }
            return fullPath;
        }

        private string MakeNewKitTmpFullPath(IKitResource kres)
        {
            return MakeLocalFullPath(this.newKitTmpDir, SDMValueUtil.ConvertToString(kres.Path));
        }
        private string MakeCurrentKitFullPath(IKitResource kres)
        {
            return MakeLocalFullPath(this.TargetEnv.CurrentKitDirFullPath, SDMValueUtil.ConvertToString(kres.Path));
        }

        private void DownloadOrCopyContents(IKitManifest newKitManifest)
        {
            // Any resource that fails its hash check throws and aborts the whole update.
            foreach (KitResourceValue kres in newKitManifest.KitResources)
            {
                if (this.CopyFromSameContentsFile(kres) == false)
                {
                    string dlSaveFullPath = this.MakeNewKitTmpFullPath(kres);
                    // The resource path is resolved against the source BaseUri using standard
                    // relative-URI rules.
                    Uri u = new Uri(this.VUPSrcKitLocation.BaseUri, SDMValueUtil.ConvertToString(kres.Path));
                    using (var dlClient = UriConnection.CreateUriConnection(u))
                    {
                        var upd = new UriFileResourceUpdater();
                        upd.DoUpdate(dlClient, dlSaveFullPath, true);
                    }
                    if (this.CheckFileHashData(kres, dlSaveFullPath) == false)
                    {
                        string errMsg = "ダウンロードしたファイルのハッシュ値が一致しません(" + dlSaveFullPath + ")";
                        throw new ApplicationException(errMsg);
                    }
                }
            }
        }

        private bool CopyFromSameContentsFile(IKitResource fe)
        {
            // 現在のKitに指定ファイルが含まれているかどうか
            IKitResource curKres = this.TargetEnv.CurrentKitLocation.KitManifest.KitResources.FindKitResource(fe);
            // A current file is reused only when the current manifest has the same resource, the
            // versions are equal, the file exists and its hash matches. In every other case,
            // including a failed copy, false is returned and the caller downloads the file
            // instead.
            if (curKres == null)
            {
                return false;
            }

            // バージョンの比較。一つでも異なっていればコピー不可。
            if (fe.IsEqualVersion(curKres) == false)
            {
                return false;
            }

            // chekcsumのチェック
            FilePath curKresFile = new FilePath(this.MakeCurrentKitFullPath(fe));
            if (curKresFile.IsExists == false)
            {
                return false;
            }
            if (this.CheckFileHashData(fe, curKresFile.AbsoluteFile) == false)
            {
                return false;
            }

            // 現在のキット上にあるファイルを、新キットに設定しコピーする。
            FilePath newKresFile = new FilePath(MakeNewKitTmpFullPath(fe));
            try
            {
                string newFileDir = Path.GetDirectoryName(newKresFile.AbsoluteFile);
                curKresFile.CopyFileToDir(newFileDir, true);
            }
            catch
            {
                return false;
            }

            // The copy is confirmed by checking that the file exists at the expected path in the
            // new kit.
            if (newKresFile.IsExists == false)
            {
                return false;
            }
            // コピー成功
            return true;
        }

        private void UpdateAppStartContents(IKitManifest newKitManifest)
        {
            // Each AppStartup resource is looked up in the new kit's resource list. Resources with
            // no entry there are skipped, because IsNeedUpdateAppStartContent returns false for
            // null.
            foreach (IKitResource resc in newKitManifest.AppStartup.AppStartupResources)
            {
                IKitResource newResc = newKitManifest.KitResources.FindKitResource(resc);
                if (this.IsNeedUpdateAppStartContent(newResc))
                {
                    // The target path comes from the AppStartup entry and the source path from the
                    // matching kit resource, copied out of the temporary kit folder.
                    FilePath appStartupFile = new FilePath(this.MakeAppStartupFullPath(resc));
                    FilePath newFile = new FilePath(this.MakeNewKitTmpFullPath(newResc));
                    newFile.CopyFile(appStartupFile.AbsoluteFile, true);
                }
            }
        }

        private string MakeAppStartupFullPath(IKitResource kres)
        {
            return MakeLocalFullPath(this.TargetEnv.AppStartupDirFullPath, SDMValueUtil.ConvertToString(kres.Path));
        }

        /// <summary>
        /// An update is needed only when the file in the AppStartup folder is missing or its hash
        /// differs.
        /// </summary>
        private bool IsNeedUpdateAppStartContent(IKitResource fe)
        {
            if (fe == null)
            {
                return false;
            }
            FilePath f = new FilePath(this.MakeAppStartupFullPath(fe));
            if (f.IsExists == false)
            {
                return true;
            }
            if (this.CheckFileHashData(fe, f.AbsoluteFile) == false)
            {
                return true;
            }
            return false;
        }

        private bool CheckFileHashData(IKitResource fe, string targetFile)
        {
            try
            {
                string checkSum = SDMValueUtil.ConvertToString(fe.HashData);
                // A resource with no hash counts as a match, and any exception while hashing
                // counts as a mismatch.
                if (string.IsNullOrEmpty(checkSum))
                {
                    return true;
                }

                return HashData.CheckFileHashData(targetFile, checkSum);
            }
            catch
            {
                return false;
            }
        }

    }
}
