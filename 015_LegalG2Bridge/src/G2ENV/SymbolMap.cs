using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using JalsaLia.ExternalAccess.Util;

namespace Legal.G2Bridge.G2ENV
{
    /// <summary>
    /// リーガル運用のシンボル("$(名前)")を展開するクラスです。
    /// The symbols are read from SymbolMap.xml beside the program. A symbol's value may use other
    /// symbols and the folders of this machine by their Environment.SpecialFolder name, e.g.
    /// $(LocalApplicationData); $(ComputerName) and $(UserName) give the machine and user names.
    /// An unknown symbol is left in the string as it is.
    /// </summary>
    public class SymbolMap
    {
        private const string SettingFileName = "SymbolMap.xml";

        private static readonly Regex SymbolPattern = new Regex(@"\$\(([^()]+)\)");

        private static object _lock = new object();

        private static SymbolMap _instance;

        private readonly Dictionary<string, string> _symbols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// インスタンス
        /// </summary>
        public static SymbolMap Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new SymbolMap();
                        }
                    }
                }
                return _instance;
            }
        }

        private SymbolMap()
        {
            XElement root = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SettingFileName));
            foreach (XElement symbol in root.Elements("Symbol"))
            {
                _symbols[(string)symbol.Attribute("name")] = symbol.Value;
            }
        }

        /// <summary>
        /// 文字列中のシンボルを展開する。
        /// The folders given with '\' become folders of this machine: where the separator is '/',
        /// a string in which a symbol was expanded has its '\' turned into '/'.
        /// </summary>
        /// <param name="str">"$(UsrDataDir)Safe\tokinet" のような文字列</param>
        /// <returns>展開した文字列</returns>
        public string GetEvalString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            bool expanded = false;
            string result = Expand(str, ref expanded);
            if (expanded && Path.DirectorySeparatorChar != '\\')
            {
                result = result.Replace('\\', Path.DirectorySeparatorChar);
            }
            return result;
        }

        /// <summary>
        /// キットマニフェスト(プログラムのフォルダのKitManifest.xml)のAppIDを取得する。無ければ空文字。
        /// </summary>
        public string GetKitManifestAppID()
        {
            return LoadKitManifest().AppId;
        }

        /// <summary>
        /// 現在のキットのデータストアバージョンを取得する。キットマニフェストが無ければ 0.0.0。
        /// </summary>
        public static Version GetCurrentKitDataStoreVersion()
        {
            return LoadKitManifest().DataStoreVersion;
        }

        /// <summary>
        /// プログラムのフォルダのキットマニフェストを読み込む。
        /// </summary>
        internal static KitmanifestSimpleData LoadKitManifest()
        {
            return KitmanifestUtil.LoadSimpleData(AppDomain.CurrentDomain.BaseDirectory);
        }

        private string Expand(string str, ref bool expanded)
        {
            bool found = false;
            string result = SymbolPattern.Replace(str, m =>
            {
                string value = Resolve(m.Groups[1].Value);
                if (value == null)
                {
                    return m.Value;
                }
                found = true;
                return value;
            });
            expanded |= found;
            return result;
        }

        /// <summary>
        /// シンボルの値。未知のシンボルは null。
        /// </summary>
        private string Resolve(string name)
        {
            string value;
            if (_symbols.TryGetValue(name, out value))
            {
                bool expanded = false;
                return Expand(value, ref expanded);
            }
            if (string.Equals(name, "ComputerName", StringComparison.OrdinalIgnoreCase))
            {
                return Environment.MachineName;
            }
            if (string.Equals(name, "UserName", StringComparison.OrdinalIgnoreCase))
            {
                return Environment.UserName;
            }
            Environment.SpecialFolder folder;
            if (Enum.TryParse(name, false, out folder) && !char.IsDigit(name[0]))
            {
                return Environment.GetFolderPath(folder);
            }
            return null;
        }
    }
}
