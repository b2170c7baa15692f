/*
 * Resolves data and install locations and reads settings for the register features. It passes
 * strings containing $(...) symbols to SymbolMap.Instance.GetEvalString and returns the result.
 * Settings are read as IKVBag sections through G2ProfileService, mostly from
 * Toukibo\Jouhou\TJDef.ini, and the last user id is written back to UserInfo.ini.
 */
using Legal.G2Bridge.G2ENV;
using JalsaLia.Util;
using System;
using System.IO;

namespace JalsaLia.QUABEVIK.ToukiJoho.Util
{
    class G2DataConnectUtil
    {

        public static string GetLglDataDirPath()
        {
            string path = Legal.G2Bridge.G2ENV.SymbolMap.Instance.GetEvalString("$(UsrDataDir)");
            return path;
        }

        /// <summary>
        /// Builds a path bucketed by the last two characters of the id. A one-character id is
        /// zero-padded, so "7" gives "...\category\07\7", and "12345" gives
        /// "...\category\45\12345". An empty id matches neither branch and leaves an empty bucket
        /// segment.
        /// </summary>
        public static string GetToukiboDataPath(string category, string id)
        {
            string zeroId = id;
            if (zeroId.Length == 1)
            {
                zeroId = "0" + zeroId;
            }
            if (zeroId.Length > 2)
            {
                zeroId = zeroId.Substring(zeroId.Length - 2);
            }

            // The final segment is the original id, not the padded or trimmed bucket name.
            string envStr = @"$(UsrDataDir)Toukibo\" + category + "\\" + zeroId + "\\" + id;
            string path = Legal.G2Bridge.G2ENV.SymbolMap.Instance.GetEvalString(envStr);
            return path;
        }

        public static string LglOrgFilesPath
        {
            get
            {
                return Legal.G2Bridge.G2ENV.SymbolMap.Instance.GetEvalString("$(LglOrgFilesDir)");
            }
        }

        public static string LglDataPath
        {
            get
            {
                return Legal.G2Bridge.G2ENV.SymbolMap.Instance.GetEvalString("$(LglDataRootDir)");
            }
        }

        public static string LglClientPath
        {
            get
            {
                string dir = Legal.G2Bridge.G2ENV.SymbolMap.Instance.GetEvalString("$(LglLcRootDir)");
                return dir;
            }
        }

        public static string LglUserAppDataPath
        {
            get
            {
                string path = Legal.G2Bridge.G2ENV.SymbolMap.Instance.GetEvalString("$(UsrAppData)");
                return path;
            }
        }

        /// <summary>
        /// Every profile read in this class goes through this method.
        /// </summary>
        public static IKVBag LoadProfile(string relativePath, string section)
        {
            return G2ProfileService.LoadProfile(relativePath, section);
        }

        public static IKVBag LoadProfile_SaveConfig(bool isFudousan)
        {
            string profile = @"Toukibo\Jouhou\TJDef.ini";
            // The isFudousan flag only picks which of the two sections is read.
            string section = (isFudousan ? "TkF_SaveConfig" : "TkS_SaveConfig");
            IKVBag profileObj = LoadProfile(profile, section);
            return profileObj;
        }

        public static IKVBag LoadProfile_kakin(bool isFudousan)
        {
            string profile = @"Toukibo\Jouhou\TJDef.ini";
            string section = (isFudousan ? "kakin_hdo" : "kakin_syg");
            IKVBag profileObj = LoadProfile(profile, section);
            return profileObj;
        }

        /// <summary>
        /// Builds the program path as the system drive root, then the profile's "path" value, then
        /// its "program" value. If "path" is itself a rooted path, Path.Combine drops the drive
        /// prefix.
        /// </summary>
        public static string GetLoadProfileProgramPath()
        {
            string profile = @"Toukibo\Jouhou\TJDef.ini";
            string section = "LTKBApps";

            IKVBag profileObj = LoadProfile(profile, section);
            string result = string.Empty;

            result = System.Environment.GetEnvironmentVariable("SystemDrive") + System.IO.Path.DirectorySeparatorChar;
            result = System.IO.Path.Combine(result, profileObj["path"]);
            result = System.IO.Path.Combine(result, profileObj["program"]);
            
            return result;
        }

        public static string GetLoadProfileAppArgs(string type)
        {
            string opt = string.Empty;
            string profile = @"Toukibo\Jouhou\TJDef.ini";
            string section = "LTKBApps";
            // The section name is "LTKBApps_" followed by type. An empty string is returned when
            // that section cannot be loaded.
            section = section + "_" + type;
            IKVBag profileObj = LoadProfile(profile, section);
            if (profileObj != null)
            {
                opt = profileObj["opt"];
            }
            return opt;
        }

        /// <summary>
        /// Reads in two steps: the "section" key in BaseConfig names the section actually returned.
        /// Null is returned when that key is empty.
        /// </summary>
        public static IKVBag GetLoadProfileSetting()
        {
            string profile = @"Toukibo\Jouhou\TJDef.ini";
            string section = @"BaseConfig";

            IKVBag profileObj = LoadProfile(profile, section);

            if (!string.IsNullOrEmpty(profileObj["section"]))
            {
                section = profileObj["section"];
                return LoadProfile(profile, section);
            }
            return null;
        }

        public static string GetLoadProfileLastUser()
        {
            string profile = @"Toukibo\Jouhou\UserInfo.ini";
            string section = @"LastUser";

            IKVBag profileObj = LoadProfile(profile, section);
            // An empty string is returned when no last user id is stored.
            if (!string.IsNullOrEmpty(profileObj["id"]))
            {
                return profileObj["id"];
            }
            return string.Empty;
        }

        public static void SetProfileLastUser(string id)
        {
            string profile = @"Toukibo\Jouhou\UserInfo.ini";
            string section = @"LastUser";

            string path = string.Empty;
            // Writes straight to Profile\Toukibo\Jouhou\UserInfo.ini under the user app-data
            // directory through ProfileUtil.WriteProfile, not through G2ProfileService.
            path = System.IO.Path.Combine(LglUserAppDataPath, "Profile");
            path = System.IO.Path.Combine(path, profile);
            Legal.G2Bridge.G2ENV.ProfileUtil.WriteProfile(path, section, "id", id);
        }

        /// <summary>
        /// Returns the whole Users section as a bag for the caller to enumerate.
        /// </summary>
        public static IKVBag GetUserNameList()
        {
            string profile = @"Toukibo\Jouhou\UserInfo.ini";
            string section = @"Users";

            IKVBag profileObj = LoadProfile(profile, section);
            return profileObj;
        }
    }
}
