using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Rights.Impl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Legal.G2Bridge.G2Touki
{
    /// <summary>
    /// 書類種別の定義. The host installs them in $(SysDataDir)Syosiki\SyoruiType.dat, Shift_JIS,
    /// one ESC-delimited NV record a type in the form of the rights files, keyed by the type ("t")
    /// and holding its group ("group"). Loaded once; a missing file or type gives an empty definition.
    /// </summary>
    public class SyosikiMgr
    {
        public const string FMAP_SYORUI_TYPE_FILE = @"$(SysDataDir)Syosiki\SyoruiType.dat";

        private static SyosikiMgr _instance = null;
        private static object _lock = new object();

        public static SyosikiMgr Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null) _instance = new SyosikiMgr();
                    return _instance;
                }
            }
        }

        private Dictionary<string, Dictionary<string, string>> _typeDefs =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.CurrentCultureIgnoreCase);

        private SyosikiMgr()
        {
            string path = SymbolMap.Instance.GetEvalString(FMAP_SYORUI_TYPE_FILE);
            if (!File.Exists(path)) return;

            string content = File.ReadAllText(path, Encoding.GetEncoding("shift_jis"));
            foreach (Match match in Regex.Matches(content, @"(?<=\x1BM)[^\x1B]*(?=\x1B)"))
            {
                G2NVBLoaderSaver nvb = new G2NVBLoaderSaver();
                nvb.LoadFromNVString(match.Value);
                string id;
                if (nvb.TryGetValue(ToukiConstDef.TS_PKEY_TYPE, out id) && !string.IsNullOrEmpty(id))
                {
                    _typeDefs[id] = nvb;
                }
            }
        }

        public Dictionary<string, string> getSyoruiTypeDefByID(string id)
        {
            Dictionary<string, string> def;
            if (id != null && _typeDefs.TryGetValue(id, out def)) return def;
            return new Dictionary<string, string>();
        }
    }
}
