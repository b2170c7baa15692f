/*
 * Reads AppResource\ExternalDriver\ServiceManager.xml under a driver's application folder as a
 * key-value bag. It exposes the manager assembly path, the manager type and the configuration file
 * name. All reading happens in the constructor, and the properties only return the stored values.
 * A value that was never found is null.
 */
using System.IO;
using JalsaLia.Util;

namespace JalsaLia.ExternalAccess.Driver
{
    /// <summary>
    /// 配信ファイル格納フォルダに格納されているServiceManager.xmlを表すオブジェクトです。
    /// </summary>
    public class ServiceManagerDefinition
    {
        private string _assemblyPath;
        private string _managerType;
        private string _configurationFile;

        /// <summary>
        /// ドライバー情報を使用して初期化します。
        /// </summary>
        public ServiceManagerDefinition(IJalsaLiaAccessDriverInfo driverInfo)
        {
            var applicationFolderPath = driverInfo.ApplicationFolderPath;
            // The relative location is fixed. Only the application folder varies between drivers.
            var serviceManagerFile = Path.Combine(applicationFolderPath, @"AppResource\ExternalDriver\ServiceManager.xml");
            // Anything this throws leaves the constructor. The callers in AppStartAccessDriverInfo
            // catch it.
            var kv = KVBag.LoadXmlFile(serviceManagerFile);
            string value = null;
            if (kv.GetValue("assemblyFileName", out value))
            {
                // assemblyFileName is relative to the application folder. For example, "Mgr.dll"
                // becomes "<folder>\Mgr.dll"; a rooted value is kept as it is by Path.Combine.
                this._assemblyPath = Path.Combine(applicationFolderPath, value);
            }
            if (kv.GetValue("managerType", out value))
            {
                this._managerType = value;
            }
            // This must run after assemblyFileName is read, because the fallback below builds on
            // _assemblyPath.
            if (kv.GetValue("configurationFile", out value))
            {
                this._configurationFile = value;
            }
            else
            {
                if (!string.IsNullOrEmpty(this._assemblyPath))
                {
                    // Fallback: "<folder>\Mgr.dll" gives "<folder>\Mgr.dll.config". Only the file
                    // name "Mgr.dll.config" is stored, and only if that file exists.
                    var configPath = this._assemblyPath + ".config";
                    if (File.Exists(configPath))
                    {
                        this._configurationFile = Path.GetFileName(configPath);
                    }
                }
            }
        }

        /// <summary>
        /// アセンブリのパスを取得します。
        /// </summary>
        public string AssemblyPath
        {
            get
            {
                return this._assemblyPath;
            }
        }
        /// <summary>
        /// サービス管理クラスのタイプを取得します。
        /// </summary>
        public string ManagerType
        {
            get
            {
                return this._managerType;
            }
        }

        /// <summary>
        /// Holds either the configurationFile value as written or the detected file name, never a
        /// combined full path. It is null when neither was found.
        /// </summary>
        public string ConfigurationFile
        {
            get
            {
                return this._configurationFile;
            }
        }

    }
}
