/*
 * Finds the Windows Fonts folder through the shell's SHGetFolderPath and copies eudc.tte from it
 * into a Legal\Font folder under the temp path, renamed eudc.ttf. GetEUDCfile returns the copy's
 * path. If the font is missing or any step throws, it shows a message box and returns an empty
 * string.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Legal.Util.Font
{
    public class gaijiUtil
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
            // The buffer is sized to MAX_PATH (260), the capacity that SHGetFolderPath writes
            // into.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(260);

            SHGetFolderPath(IntPtr.Zero, CSIDL_FONTS,
                IntPtr.Zero, SHGFP_TYPE_CURRENT, sb);
            return sb.ToString();
        }
        public string GetEUDCfile()
        {
            try
            {
                string sEUDCfile = GetFontsFolderPath() + @"\eudc.tte";
                string strworkDir = System.IO.Path.GetTempPath() + @"\Legal\Font";
                string strTFile = strworkDir + @"\eudc.ttf";

                // The work folder is created before the font is checked, so it exists even when no
                // eudc.tte is found.
                if (!System.IO.Directory.Exists(strworkDir))
                {
                    System.IO.Directory.CreateDirectory(strworkDir);
                }
                if (!System.IO.File.Exists(sEUDCfile))
                {
                    System.Windows.Forms.MessageBox.Show("外字Fontがありません");
                    return string.Empty;
                }
                //tempフォルダにコピー
                System.IO.File.Copy(sEUDCfile, strTFile, true);
                // Reaching this line means the copy succeeded. Any earlier eudc.ttf in the work
                // folder is overwritten on every call, so callers always get a fresh copy.
                return strTFile;
            }
            catch (Exception ex)
            {
                // Any IO or permission failure, such as a locked target file, is shown to the user
                // and returns the same empty string as the missing-font case.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return string.Empty;
            }

        }
    }
}
