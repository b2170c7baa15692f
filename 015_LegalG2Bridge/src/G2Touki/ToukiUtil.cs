/*
 * Reads the document list stored inside a storage file and wraps each record in a ToukiSyoruiInfo.
 * LoadSyoruiList has ComStorageUtil extract the list stream to a scratch file. LoadSyoruiListImpl
 * then decodes that file as Shift_JIS and cuts it into ESC-delimited name-value records.
 * LoadExportableSyoruiList runs the same load and then removes reference documents and certain
 * groups. ToukiSyoruiInfo reads keys from a record's dictionary and substitutes empty strings or
 * defaults when a key is missing.
 */
using JalsaLia.Util;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Rights.Impl;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Legal.G2Bridge.G2Touki
{
    /// <summary>
    /// Wraps one record's key/value dictionary by reference; each property checks for its key
    /// first, so a missing key yields a default rather than a KeyNotFoundException.
    /// </summary>
    public class ToukiSyoruiInfo
    {
        private Dictionary<string, string> _syoruiInfo;
        /// <summary>
        /// Cache for the parsed nested "nmk" value, built on the first WordFileName read and reused
        /// afterwards.
        /// </summary>
        private Dictionary<string, string> _nmk;
        public ToukiSyoruiInfo(Dictionary<string, string> syoruiInfo)
        {
            _syoruiInfo = syoruiInfo;
        }

        /// <summary>
        /// 書類名
        /// </summary>
        public string Title
        {
            get
            {
                if(!_syoruiInfo.ContainsKey(ToukiConstDef.TS_PKEY_TITLE))
                {
                    return string.Empty;
                }
                return _syoruiInfo[ToukiConstDef.TS_PKEY_TITLE];
            }
        }
        /// <summary>
        /// システムによって採番された書類番号
        /// </summary>
        public string Sid
        {
            get
            {
                if (!_syoruiInfo.ContainsKey(ToukiConstDef.TS_PKEY_SYO_ID))
                {
                    return string.Empty;
                }
                return _syoruiInfo[ToukiConstDef.TS_PKEY_SYO_ID];
            }
        }
        public string SyoruiType
        {
            get
            {
                if (!_syoruiInfo.ContainsKey(ToukiConstDef.TS_PKEY_TYPE))
                {
                    return string.Empty;
                }
                return _syoruiInfo[ToukiConstDef.TS_PKEY_TYPE];
            }
        }

        /// <summary>
        /// Parses the string stored under "nmk" as a nested name-value set and returns its "Item"
        /// entry; when "nmk" is absent, an empty string is parsed instead.
        /// </summary>
        public string WordFileName
        {
            get
            {
                if (_nmk == null)
                {
                    string nvStr = _syoruiInfo.ContainsKey(ToukiConstDef.TS_PKEY_NOW_MK) ?
                        (_syoruiInfo[ToukiConstDef.TS_PKEY_NOW_MK]) :
                        string.Empty;
                    G2NVBLoaderSaver nvSaver = new G2NVBLoaderSaver();
                    nvSaver.LoadFromNVString(nvStr);
                    _nmk = nvSaver;
                }
                if (_nmk == null)
                {
                    return string.Empty;
                }
                if (!_nmk.ContainsKey("Item"))
                {
                    return string.Empty;
                }
                return _nmk["Item"];
            }
        }

        /// <summary>
        /// Falls back to 148 (TOUKI_SYORUI_KOUSHIN) when "ma" is missing and passes 148 to
        /// ToInteger as its fallback value.
        /// </summary>
        public int MakeStatus
        {
            get
            {
                if (!_syoruiInfo.ContainsKey(ToukiConstDef.TS_PKEY_MAKE))
                {
                    return ToukiConstDef.TOUKI_SYORUI_KOUSHIN;
                }
                return _syoruiInfo[ToukiConstDef.TS_PKEY_MAKE].ToInteger(ToukiConstDef.TOUKI_SYORUI_KOUSHIN);
            }
        }

        public bool IsSansyoSyorui
        {
            get
            {
                if (MakeStatus != ToukiConstDef.TOUKI_SYORUI_SANSYOU)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Resolves the group by looking up the "t" type ID in SyosikiMgr and reading its "group"
        /// entry; for example, a definition with group "19" gives 19. The result is 0 when the type
        /// or the group entry is missing.
        /// </summary>
        public int SyoruiGroupType
        {
            get
            {
                string type = this.SyoruiType;
                if (string.IsNullOrEmpty(type))
                {
                    return 0;
                }
                Dictionary<string, string> syoruiTypeDef = SyosikiMgr.Instance.getSyoruiTypeDefByID(type);
                if (!syoruiTypeDef.ContainsKey("group"))
                {
                    return 0;
                }
                return syoruiTypeDef["group"].ToInteger(0);
            }
        }
    }
    public static class ToukiUtil
    {
        public static ToukiSyoruiInfo[] LoadSyoruiList(string tsgPath)
        {
            // A fresh work path is generated for each call; the delete only clears a file that
            // happens to already sit at that name.
            string tsgWorkFile = ComStorageUtil.CreateWorkPath();
            if(File.Exists(tsgWorkFile))
            {
                File.Delete(tsgWorkFile);
            }
            try
            {
                // The source argument is the storage path followed by ";/SyoruiList", so only the
                // document list stream is extracted.
                ComStorageUtil.ExportFile(tsgPath + ";/" + ToukiConstDef.PERSIST_FN_SYOLIST, tsgWorkFile);
                // The helper's result is judged only by whether it produced the file; if no file
                // appears, the method returns null.
                if (!File.Exists(tsgWorkFile))
                { 
                    return null;
                }
                return LoadSyoruiListImpl(tsgWorkFile);
            }
            catch
            { 
                return null;
            }
            finally
            {
                // The scratch file is removed on every exit path, including the successful return.
                if (File.Exists(tsgWorkFile))
                {
                    File.Delete(tsgWorkFile);
                }                
            }
        }

        public static ToukiSyoruiInfo[] LoadExportableSyoruiList(string tsgPath)
        {
            ToukiSyoruiInfo[] syoruiInfoList = LoadSyoruiList(tsgPath);
            // A null or empty result is returned unchanged, so callers still see null when the
            // load failed.
            if (syoruiInfoList == null || syoruiInfoList.Length == 0)
            {
                return syoruiInfoList;
            }
            List<ToukiSyoruiInfo> retSyoruiList = new List<ToukiSyoruiInfo>();
            foreach (ToukiSyoruiInfo info in syoruiInfoList)
            {   
                // Documents whose make status is 149 (reference documents) are never exported.
                if (info.IsSansyoSyorui)
                {
                    continue;
                }
                int groupType = info.SyoruiGroupType;
                // Groups 19 and 22 and the deletion groups 64 and 101 are skipped; any other
                // group, including 0 for an unknown type, is kept.
                switch(groupType)
                {
                    case ToukiConstDef.TOUKI_SYORUI_GROUP_NILIST:
                    case ToukiConstDef.TOUKI_SYORUI_GROUP_SILIST:
                        continue;
                    case ToukiConstDef.TOUKI_SYORUI_GROUP_TEIKEI_M:
                    case ToukiConstDef.TOUKI_SYORUI_GROUP_TEIKEI_HAN_M:
                        continue;
                }
                retSyoruiList.Add(info);
            }
            return retSyoruiList.ToArray();
        }
        private static ToukiSyoruiInfo[] LoadSyoruiListImpl(string file)
        {
            List<ToukiSyoruiInfo> retInfos = new List<ToukiSyoruiInfo>();
            string content = null;
            using (StreamReader readers = new StreamReader(file, System.Text.Encoding.GetEncoding("shift_jis")))
            {
                content = readers.ReadToEnd();
            }
            if (!string.IsNullOrEmpty(content))
            {
                //1B MXX XX1B要素1 .. 1Bは文字0x1B。 XXは16進値を文字列表現したもの。例1B 4D 42 313B 6D1B
                MatchCollection matches = Regex.Matches(content, "(?<=\\x1BM)[^\\x1B]*(?=\\x1B)");
                foreach (Match match in matches)
                {
                    string tokiXML = match.Value;
                    G2NVBLoaderSaver nvLoder = new G2NVBLoaderSaver();
                    nvLoder.LoadFromNVString(tokiXML);
                    string sid;
                    // Records without a non-empty "sid" value are dropped.
                    if (nvLoder.TryGetValue(ToukiConstDef.TS_PKEY_SYO_ID, out sid) && !string.IsNullOrEmpty(sid) )
                    {
                        // The loader itself becomes the record's dictionary, so every parsed key
                        // stays available to ToukiSyoruiInfo.
                        retInfos.Add(new ToukiSyoruiInfo(nvLoder));
                    }
                }
            }
            return retInfos.ToArray();
        }
    }
}
