/*
 * Locates a .ttc font collection in the Windows Fonts folder, found through SHGetFolderPath, and
 * returns its full path. GetTTFfile asks FontFileSearch for a file name that begins with a
 * backslash and appends it to the folder path. FontFileSearch prefers msmin90.ttc, then
 * msmincho.ttc, then the first file matching *msmin*.ttc.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Legal.Util.Font
{
    public class getTTFfile
    {
        const Int32 CSIDL_FONTS = (0x0014);  // フォント フォルダ

        const UInt32 SHGFP_TYPE_CURRENT = 0;
        [DllImport("shell32.dll", EntryPoint = "SHGetFolderPath")]
        public static extern int SHGetFolderPath(
            IntPtr hwndOwner,
            int nFolder,
            IntPtr hToken,
            UInt32 dwFlags,
            System.Text.StringBuilder pszPath);

        /// <summary>
        /// Fontsフォルダ取得
        /// </summary>
        /// <returns></returns>
        public static String GetFontsFolderPath()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(260);

            SHGetFolderPath(IntPtr.Zero, CSIDL_FONTS,
                IntPtr.Zero, SHGFP_TYPE_CURRENT, sb);
            return sb.ToString();
        }

        public string GetTTFfile()
        {
            try
            {
                string FontDir = GetFontsFolderPath();
                string strJIS2004 = FontFileSearch(FontDir);

                // The search result carries its own leading backslash, so plain concatenation
                // gives "<Fonts folder>\msmincho.ttc". When the search returns empty, the result
                // is the bare folder path, not an empty string.
                string strmyFile = FontDir + strJIS2004;

                return strmyFile;
            }
            catch (Exception)
            {
                // Any exception raised here becomes an empty string, with no message box.
                return string.Empty;
            }
        }
        private string FontFileSearch(string dir)
        {
            try
            {

                // The two fixed names are checked first, so they win over any other match. Only
                // when both are absent is the folder scanned.
                if (System.IO.File.Exists(dir + @"\msmin90.ttc"))
                {
                    return @"\msmin90.ttc";
                }
                if (System.IO.File.Exists(dir + @"\msmincho.ttc"))
                {
                    return @"\msmincho.ttc";
                }
                // Directory.GetFiles returns full paths, so only the file name is kept below. With
                // several matches the first in the returned order is used, and that order is not
                // guaranteed.
                String[] filesArray = System.IO.Directory.GetFiles(dir, "*msmin*.ttc");

                Int32 suu = filesArray.Length;
                // Only the no-match case shows a message; an exception during the scan returns
                // empty silently.
                if (suu == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Fontファイルが見つかりません");
                    return string.Empty;
                }

                string strwFile = System.IO.Path.GetFileName(filesArray[0]);
                return @"\" + strwFile;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }


    }
}
