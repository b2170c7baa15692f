/*
 * Reads and writes INI profile sections without the Win32 profile API. Both loaders call
 * ReadSection, which scans the lines from ReadLines, tracks whether the latest section header
 * matches, and collects each key=value entry under it. WritePrivateProfileString reads the whole
 * file and edits the lines of the first matching section only. It then rewrites the file with CRLF
 * endings in the encoding it was read in. GetSectionName and SplitEntry parse lines the same way
 * for reading and for writing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JalsaLia.Util;

namespace Legal.G2Bridge.G2ENV
{
    /// <summary>
    /// プロファイル(INIファイル)の読み書きを行うクラスです。
    /// The INI format is read and written in managed code, as the Win32 profile functions do:
    /// section and key names ignore case, names and values are trimmed, lines starting with ';'
    /// are comments, and a file without a byte-order mark is Shift_JIS.
    /// </summary>
    public static class ProfileUtil
    {
        private static readonly Encoding DefaultEncoding = Encoding.GetEncoding(932);

        /// <summary>
        /// セクションの全てのキーと値を読み込む。ファイルやセクションが無ければ何も読み込まない。
        /// </summary>
        public static void LoadProfile(string file, string section, IDictionary values)
        {
            foreach (KeyValuePair<string, string> kv in ReadSection(file, section))
            {
                // Entries are applied in file order, so for a duplicate key the last one wins.
                values[kv.Key] = kv.Value;
            }
        }

        /// <summary>
        /// セクションの全てのキーと値を読み込む。ファイルやセクションが無ければ何も読み込まない。
        /// </summary>
        public static void LoadProfile(string file, string section, IKVBag values)
        {
            foreach (KeyValuePair<string, string> kv in ReadSection(file, section))
            {
                values.SetValue(kv.Key, kv.Value);
            }
        }

        /// <summary>
        /// キーの値を書き込む。
        /// </summary>
        public static bool WriteProfile(string file, string section, string key, string value)
        {
            return WritePrivateProfileString(section, key, value, file);
        }

        /// <summary>
        /// WritePrivateProfileString と同じ働きをする。key が null ならセクションを、value が null ならキーを削除する。
        /// A missing file is created, but not its folder: as with the Win32 function, a file that
        /// cannot be written gives false.
        /// </summary>
        public static bool WritePrivateProfileString(string section, string key, string value, string file)
        {
            // A new file is written in Shift_JIS, and an existing one keeps the encoding that
            // ReadLines detected.
            Encoding encoding = DefaultEncoding;
            List<string> lines = new List<string>();
            if (File.Exists(file))
            {
                lines.AddRange(ReadLines(file, out encoding));
            }

            // セクションの範囲 [start, end) を探す(start は見出し行)
            int start = -1;
            int end = lines.Count;
            // Once start is set, the next header of any name ends the range. For example, [A],
            // x=1, [B], y=2 with section "a" gives start 0 and end 2.
            for (int i = 0; i < lines.Count; i++)
            {
                string name = GetSectionName(lines[i]);
                if (name == null)
                {
                    continue;
                }
                if (start >= 0)
                {
                    end = i;
                    break;
                }
                if (string.Equals(name, section, StringComparison.OrdinalIgnoreCase))
                {
                    start = i;
                }
            }

            // With key null, the header and every line up to the next header are removed, comment
            // lines included.
            if (key == null)
            {
                if (start >= 0)
                {
                    lines.RemoveRange(start, end - start);
                }
            }
            else if (start < 0)
            {
                // A missing section is appended at the end only when there is a value to write.
                // Otherwise the lines are written back unchanged.
                if (value != null)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(key + "=" + value);
                }
            }
            else
            {
                int found = -1;
                // last tracks the last non-blank line of the section, so a new key goes after the
                // final entry and not after the blank lines that come before the next header.
                int last = start;
                for (int i = start + 1; i < end; i++)
                {
                    string k, v;
                    if (lines[i].Trim().Length > 0)
                    {
                        last = i;
                    }
                    // Only the first matching key is changed or removed, and key is compared
                    // trimmed and ignoring case.
                    if (found < 0 && SplitEntry(lines[i], out k, out v) && string.Equals(k, key.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        found = i;
                    }
                }
                if (value == null)
                {
                    if (found >= 0)
                    {
                        lines.RemoveAt(found);
                    }
                }
                else if (found >= 0)
                {
                    lines[found] = key + "=" + value;
                }
                else
                {
                    // For example, with [A], x=1, a blank line and [B], last is 1, so the new
                    // entry is inserted at index 2, before the blank line.
                    lines.Insert(last + 1, key + "=" + value);
                }
            }

            try
            {
                // Passing false truncates the file. A missing folder raises
                // DirectoryNotFoundException, which is an IOException and so gives false.
                using (StreamWriter writer = new StreamWriter(file, false, encoding))
                {
                    foreach (string line in lines)
                    {
                        writer.Write(line);
                        writer.Write("\r\n");
                    }
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static List<KeyValuePair<string, string>> ReadSection(string file, string section)
        {
            List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();
            if (!File.Exists(file))
            {
                return entries;
            }
            Encoding encoding;
            bool inSection = false;
            foreach (string line in ReadLines(file, out encoding))
            {
                string name = GetSectionName(line);
                if (name != null)
                {
                    // Each header resets inSection. Entries under a later header with the same
                    // name are read too, and entries before any header are never read.
                    inSection = string.Equals(name, section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                string k, v;
                if (inSection && SplitEntry(line, out k, out v))
                {
                    entries.Add(new KeyValuePair<string, string>(k, v));
                }
            }
            return entries;
        }

        /// <summary>
        /// ファイルの行を読む。BOM があればその文字コード、無ければ Shift_JIS。
        /// </summary>
        private static string[] ReadLines(string file, out Encoding encoding)
        {
            using (StreamReader reader = new StreamReader(file, DefaultEncoding, true))
            {
                string text = reader.ReadToEnd();
                // The detected encoding is only known after reading, so it is taken after
                // ReadToEnd.
                encoding = reader.CurrentEncoding;
                List<string> lines = new List<string>(text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None));
                // Split always returns at least one element, so an empty file gives one empty
                // string, which is removed here and leaves no lines.
                if (lines[lines.Count - 1].Length == 0)
                {
                    // 末尾の改行の後は行ではない
                    lines.RemoveAt(lines.Count - 1);
                }
                return lines.ToArray();
            }
        }

        /// <summary>
        /// "[名前]" の行なら名前を、そうでなければ null を返す。
        /// </summary>
        private static string GetSectionName(string line)
        {
            string s = line.Trim();
            // Text after the closing bracket is ignored: " [ Main ] ;x" gives "Main".
            if (s.StartsWith("[") && s.IndexOf(']') > 0)
            {
                return s.Substring(1, s.IndexOf(']') - 1).Trim();
            }
            return null;
        }

        /// <summary>
        /// "キー=値" の行を分ける。値を囲む引用符は外す。注釈(;)や '=' の無い行は false。
        /// </summary>
        private static bool SplitEntry(string line, out string key, out string value)
        {
            key = null;
            value = null;
            int eq = line.IndexOf('=');
            // eq <= 0 rejects lines that have no '=' or that start with it. A ';' line is rejected
            // even when it holds '='.
            if (eq <= 0 || line.TrimStart().StartsWith(";"))
            {
                return false;
            }
            key = line.Substring(0, eq).Trim();
            value = line.Substring(eq + 1).Trim();
            // Only matching outer quotes are removed: "a b" gives a b, while 'a" stays as it is.
            if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
            {
                value = value.Substring(1, value.Length - 2);
            }
            return key.Length > 0;
        }
    }
}
