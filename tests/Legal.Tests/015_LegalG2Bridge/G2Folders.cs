using System;
using System.IO;
using System.Text;
using JalsaLia.Util;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Storage;

namespace Legal.Tests.LegalG2Bridge
{
    /// <summary>
    /// Points this machine's data folders (Mono reads them from XDG_DATA_HOME and XDG_CONFIG_HOME),
    /// and so SymbolMap's $(LocalApplicationData) and $(ApplicationData), at one folder under %TEMP%
    /// for the test run, and writes the settings files the tests need where SymbolMap puts them.
    /// The folders are process-wide: the tests that use them share the collection "UserFolders"
    /// and call Use first.
    /// </summary>
    internal static class G2Folders
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "g2-" + Guid.NewGuid().ToString("N"));

        static G2Folders()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(Root, true); } catch (IOException) { } };
        }

        public static void Use()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "local"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "roaming"));
        }

        /// <summary>The path of "$(Symbol)name" on this machine.</summary>
        public static string Eval(string symbolPath)
        {
            return SymbolMap.Instance.GetEvalString(symbolPath);
        }

        /// <summary>Writes a Shift_JIS text file, creating its folder.</summary>
        public static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text, Encoding.GetEncoding("shift_jis"));
        }

        /// <summary>
        /// Writes a section of a profile of the user's profile folder, as StorageSetting saves one.
        /// </summary>
        public static void WriteProfile(string relativePath, string section, params string[] keyValues)
        {
            var kvb = new KVBag();
            for (int i = 0; i < keyValues.Length; i += 2) kvb.SetValue(keyValues[i], keyValues[i + 1]);
            StorageSetting.SaveProfile(relativePath, section, kvb);
        }
    }
}
