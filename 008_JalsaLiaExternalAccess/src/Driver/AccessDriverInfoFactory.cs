/*
 * Builds driver-info objects for access drivers, either from an application start file path or by
 * restoring saved state from an XML element. Load chooses the concrete type from the element's
 * "class-type" attribute and recognizes only the AppStartFilePath type. For anything else it
 * returns null.
 */
using System.Xml.Linq;
using AccessDriverInfo = JalsaLia.ExternalAccess.Driver.Info.AbstractAccessDriverInfo;

using IJalsaLiaAccessDriverInfo = JalsaLia.ExternalAccess.IJalsaLiaAccessDriverInfo;

namespace JalsaLia.ExternalAccess.Driver
{
    /// <summary>
    /// アクセスドライバーのドライバー情報を生成するファクトリです。
    /// </summary>
    public static class AccessDriverInfoFactory
    {
        /// <summary>
        /// アプリケーションスタートファイルを使用してドライバー情報を生成する
        /// </summary>
        /// <param name="appStartFilePath">アプリケーションスタートファイルのパス</param>
        /// <returns>アプリケーションスタートファイルが示すドライバー情報</returns>
        public static IJalsaLiaAccessDriverInfo CreateByAppStartFile(string appStartFilePath)
        {
            // The constructor reads the start file and the application manifest at once and
            // catches nothing, so any read error reaches the caller of this method.
            var accessDriverInfo = new Info.AppStartAccessDriverInfo(appStartFilePath);
            return accessDriverInfo;
        }

        /// <summary>
        /// 現在のドライバー情報の状態をロードして生成する
        /// </summary>
        /// <param name="loadInfo">ロードするドライバー情報が格納されているXMLのコンテナ</param>
        /// <returns>ドライバー情報のインスタンス</returns>
        public static IJalsaLiaAccessDriverInfo Load(XElement loadInfo)
        {
            // Stays null when the attribute is missing or names an unknown type, because the catch
            // swallows the resulting exception. If FromXml throws, the object was already
            // assigned, so it is returned in whatever state it had reached.
            AccessDriverInfo driverInfo = null;
            try
            {
                var classType = loadInfo.Attribute("class-type").Value;
                switch (classType)
                {
                    // Matches the constant "AppStartFilePath", the same name GetClassType returns
                    // for that type.
                    case Info.AppStartAccessDriverInfo.InfoTypeName:
                        // The parameterless constructor reads nothing; the object gets its path
                        // and loaded properties only from FromXml on the next line.
                        driverInfo = new Info.AppStartAccessDriverInfo();
                        driverInfo.FromXml(loadInfo);
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }
            return driverInfo;
        }
    }
}
