/*
 * Describes a driver found through an application start file. That file names an application
 * folder beside it, and the folder's manifest supplies the id, title, versions and location. The
 * driver assembly is taken to have the same file name as the assembly running this code, placed in
 * that location. Only the start file path is saved to XML, and restoring it reruns LoadProperties.
 * IsExistNewDriver re-reads the start file at most once a minute to see whether it now names a
 * different folder. CanUsable and GetConfigurationFile read ServiceManagerDefinition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using JalsaLia.ExternalAccess.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.ExternalAccess.Driver.Info
{
    /// <summary>
    /// アプリケーションスタートへのパスを保持するアクセスドライバーです。
    /// </summary>
    public class AppStartAccessDriverInfo : AbstractAccessDriverInfo
    {

        /// <summary>
        /// クラスの型名
        /// </summary>
        public const string InfoTypeName = "AppStartFilePath";

        /// <summary>
        /// Last result of the folder comparison in IsExistNewDriver. It starts false and is
        /// returned unchanged between checks.
        /// </summary>
        private bool _isExistNewDriver;
        // 前回キャッシュした時間
        private DateTime _cacheTime = DateTime.MinValue;

        /// <summary>
        /// 初期化
        /// </summary>
        public AppStartAccessDriverInfo()
            : base()
        {
        }

        /// <summary>
        /// アプリケーションスタートファイルパスを使用して初期化する
        /// </summary>
        /// <param name="appStartFilePath">アプリケーションスタートファイルパス</param>
        public AppStartAccessDriverInfo(string appStartFilePath)
        {
            // Must be set before LoadProperties, which reads it to locate the start file.
            this.AppStartFilePath = appStartFilePath;
            this.LoadProperties();
        }

        /// <summary>
        /// アプリケーションスタートファイルパスを取得する
        /// </summary>
        public string AppStartFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// プロパティの値を読み込む。
        /// </summary>
        private void LoadProperties()
        {
            // Resolves the folder named by the start file first, then reads that folder's
            // manifest. Any failure in either step propagates out of LoadProperties.
            var appFolderPath = this.GetCurrentAppTargetFolder(this.AppStartFilePath);
            var data = KitmanifestUtil.LoadSimpleData(appFolderPath);
            this.AppId = data.AppId;
            this.AppTitle = data.AppTitle;
            this.AppVersion = data.Version;
            this.DataVersion = data.DataStoreVersion;
            // Comes from the manifest's Location, not from appFolderPath. IsExistNewDriver
            // compares against this value.
            this.ApplicationFolderPath = data.Location;
            // For example, with Location "D:\Apps\A1" and the running assembly file "Driver.dll",
            // this becomes "D:\Apps\A1\Driver.dll".
            this.DriverAssemblyPath = Path.Combine(data.Location, GetDefaultDriverAssemblyFileName());
            // This is always the AppAccessDriver type name, whatever the manifest contains.
            this.DriverType = typeof(AppAccessDriver).FullName;
            // With AppId "A1" and "Driver.dll", the domain name becomes "A1.Driver".
            this.DriverDomainName = data.AppId + "." + Path.GetFileNameWithoutExtension(GetDefaultDriverAssemblyFileName());
        }

        /// <summary>
        /// 実行中のアセンブリのファイル名を取得する。
        /// </summary>
        /// <returns>ファイル名</returns>
        public string GetDefaultDriverAssemblyFileName()
        {
            // GetExecutingAssembly is the assembly that contains this code, so the name is the
            // same for every instance.
            return System.IO.Path.GetFileName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// アプリケーションフォルダのパスを取得する。
        /// </summary>
        /// <param name="appStartPath">アプリケーションスタートのパス</param>
        /// <returns>【アプリケーションスタートのパス】の場所にあるアプリケーションフォルダのパス</returns>
        private string GetCurrentAppTargetFolder(string appStartPath)
        {
            // Reads the start file and takes its "AppFolderName" value.
            var source = LXLinqExtentions.LoadByTransactStream(appStartPath);
            var folderName = source.GetStringValue("AppFolderName");
            // The folder name is resolved against the start file's own directory. For example,
            // "D:\Apps\start.xml" with AppFolderName "v3" gives "D:\Apps\v3".
            var appFolder = Path.Combine(Path.GetDirectoryName(appStartPath), folderName);
            return appFolder;
        }

        /// <summary>
        /// 現在保持している情報をXMLオブジェクトに変換する。
        /// </summary>
        /// <returns>現在保持している情報を表すXMLオブジェクトのコンテナ</returns>
        protected override IEnumerable<XElement> ToXMLImpl()
        {
            // Only the path is written out. Every other property is rebuilt from the files when
            // the state is restored.
            return new List<XElement>{
                new XElement(InfoTypeName, this.AppStartFilePath) 
            };
        }

        /// <summary>
        /// XMLより保持する情報を取得する。
        /// </summary>
        /// <param name="elements">保持する情報を表すXMLのコンテナ</param>
        protected override void FromXMLImpl(System.Collections.Generic.IEnumerable<XElement> elements)
        {
            // If elements is null or holds no element with this name, nothing is set and the
            // properties stay empty.
            if (elements != null)
            {
                foreach (var element in elements)
                {
                    if (element.Name == InfoTypeName)
                    {
                        // Only the first matching element is used. The loop stops after it so
                        // LoadProperties runs once.
                        this.AppStartFilePath = element.Value;
                        this.LoadProperties();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 実装クラスのタイプ名を取得する。
        /// </summary>
        /// <returns>ドライバー情報のタイプ名</returns>
        protected override string GetClassType()
        {
            return InfoTypeName;
        }

        /// <summary>
        /// 実装クラスを使用できるかどうか
        /// </summary>
        protected override bool CanUsable()
        {
            // Every exception, including a failure to read ServiceManager.xml, makes the driver
            // count as unusable.
            try
            {
                // ドライバーのアセンブリを格納しているフォルダで利用可能かどうかを判断する。
                var serviceManager = new ServiceManagerDefinition(this);
                // Returns true only when both assemblyFileName and managerType are present and the
                // assembly file exists on disk.
                if (string.IsNullOrEmpty(serviceManager.AssemblyPath) ||
                    string.IsNullOrEmpty(serviceManager.ManagerType))
                {
                    return false;
                }
                if (!File.Exists(serviceManager.AssemblyPath))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ドライバー用のサービス管理クラスが利用する構成ファイルパス
        /// </summary>
        public override string GetConfigurationFile()
        {
            // Returns an empty string if the definition cannot be read. It can still return null
            // when the definition has no configurationFile and no ".config" file sits beside the
            // assembly.
            try
            {
                var serviceManager = new ServiceManagerDefinition(this);
                return serviceManager.ConfigurationFile;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// さらに新しいアプリケーションがあるかどうかを示す値を取得する。
        /// </summary>
        public override bool IsExistNewDriver
        {
            get
            {
                try
                {
                    // Throttles the file check. After a check at 12:00:00, a call at 12:00:30
                    // gives now minus one minute = 11:59:30, which is not later than the cache
                    // time, so the cached value is returned. A call at 12:01:05 checks again.
                    // _cacheTime starts at DateTime.MinValue, so the first read always checks.
                    var now = DateTime.Now;
                    // 前回キャッシュした時間から一定時間（現在は1分間）経過している場合にアプリケーションフォルダのチェックを実施
                    if (now.AddMinutes(-1) > this._cacheTime)
                    {
                        // The time is stored before the folder is read. If the read fails, the
                        // next check still waits a minute and the previous result is kept.
                        this._cacheTime = now;
                        var currentAppFolder = GetCurrentAppTargetFolder(this.AppStartFilePath);
                        // Object.Equals on strings is an ordinal, case-sensitive comparison, so a
                        // path that differs only in casing or a trailing separator counts as a new
                        // driver.
                        if (!Object.Equals(currentAppFolder, this.ApplicationFolderPath))
                        {
                            this._isExistNewDriver = true;
                        }
                        else
                        {
                            this._isExistNewDriver = false;
                        }
                    }
                }
                catch
                {
                }
                // Read errors are swallowed, so this returns the last known result, or false if no
                // check has ever succeeded.
                return this._isExistNewDriver;
            }
        }

        /// <summary>
        /// ドライバー情報をリロードする。
        /// </summary>
        public override void Reload()
        {
            // Re-reads the start file and manifest so ApplicationFolderPath matches the current
            // folder. _isExistNewDriver and _cacheTime are not reset, so IsExistNewDriver can keep
            // returning true until its next once-a-minute check.
            this.LoadProperties();
        }

    }
}
