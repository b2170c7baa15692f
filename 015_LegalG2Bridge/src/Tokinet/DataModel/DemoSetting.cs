/*
 * Gives static access to demo-environment settings. The URL properties and the existence check
 * pass straight through to TokinetDemoSetting. TestDiff and AutoChangePassword re-read
 * LTokinetDemoSetting.xml from the root of the system drive on every access. Any read failure, or
 * a missing file or node, falls back to each property's default: false for TestDiff and true for
 * AutoChangePassword.
 */
using Legal.FENROBEX.Tokinet.DataModel;
using System;
using System.IO;
using System.Xml;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    public static class DemoSetting
    {
        /// <summary>
        /// Tokinetのデモセッティングがあるか
        /// </summary>
        public static bool IsExistTokinetDemoSetting
        {
            get { return TokinetDemoSetting.ExistTokinetDemoSetting(); }
        }

        /// <summary>
        /// Patchファイルの提供元URLを返す
        /// </summary>
        public static Uri PatchResourceURL
        {
            get { return TokinetDemoSetting.GetPatchResourceURL(); }
        }

        /// <summary>
        /// Newsファイルの提供元URLを返す
        /// </summary>
        public static Uri NewResourceURL
        {
            get { return TokinetDemoSetting.GetNewsResourceURL(); }
        }

        /// <summary>
        /// 法務省の提供元URLを返す
        /// </summary>
        public static Uri LegalFenrobexURL
        {
            get { return TokinetDemoSetting.GetLegalFenrobexURL(); }
        }

        /// <summary>
        /// デモ環境で、同じImportファイルをImportできる設定が入っているかを返す
        /// </summary>
        public static bool TestDiff
        {
            get
            {
                // The drive comes from the System folder; for example, C:\Windows\System32 gives
                // the root C:\ and the file C:\Legal\LTokinetDemoSetting.xml.
                string systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
                string pathRoot = Path.GetPathRoot(systemFolder);
                string inifile = Path.Combine(pathRoot, "Legal\\LTokinetDemoSetting.xml");
                if (File.Exists(inifile))
                {
                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(inifile);
                        XmlNode testDiffNode = doc.SelectSingleNode("/LTokinetDemoSetting/TestDiff");
                        // Only the exact text "1" enables the setting; a missing node makes
                        // SelectSingleNode return null, and the resulting exception is caught, so
                        // the result is false.
                        if (testDiffNode.InnerText == "1")
                        {
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// デモ環境で、現在使用しているパスワードのままログインできるか
        /// </summary>
        public static bool AutoChangePassword
        {
            // Defaults to true; only the exact, case-sensitive text "false" turns it off, so
            // "False", a missing node or a parse error all yield true.
            get
            {
                string systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
                string pathRoot = Path.GetPathRoot(systemFolder);
                string inifile = Path.Combine(pathRoot, "Legal\\LTokinetDemoSetting.xml");
                if (File.Exists(inifile))
                {
                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(inifile);
                        XmlNode testDiffNode = doc.SelectSingleNode("/LTokinetDemoSetting/AutoChangePassword");
                        if (testDiffNode.InnerText == "false")
                        {
                            return false;
                        }
                    }
                    catch
                    {
                    }
                }
                return true;
            }
        }
    }
}
