/*
 * Keeps a shortcut in the current user's Startup folder that points at the running program's
 * executable, so it starts at logon. The shortcut is named after the application name plus 見張り番.
 * CreateShortcut rebuilds any existing shortcut unless exist is true and the current one already
 * targets this executable, and DeleteShortcut removes it. Every error is swallowed, so callers get
 * no sign of failure.
 */
using System;
using System.IO;
using System.Reflection;
using Legal.G2Bridge.G2ENV;

namespace Legal.Tokinet.Model.Mihariban
{
    /// <summary>
    /// 見張り番スタートアップショートカットクラス
    /// </summary>
    public class MiharibanShortcut
    {
        #region ショートカットの作成
        /// <summary>
        /// ショートカットが存在しないならば作成する
        /// </summary>
        /// <param name="exist">既に存在していたら確認する場合はtrue、そうでない場合はfalse</param>
        public static void CreateShortcut(bool exist)
        {
            try
            {
                string shortcutfilepath = MiharibanShortcutPath;

                // Uses the entry assembly, the process's executable, rather than the assembly
                // holding this class.
                var assembly = Assembly.GetEntryAssembly();
                var filepath = assembly.Location;

                if (File.Exists(shortcutfilepath))
                {
                    if (exist)
                    {
                        try
                        {
                            using (ShellLink link = new ShellLink(shortcutfilepath))
                            {
                                // The target is compared without regard to case; on a match the
                                // shortcut is left as it is, while a mismatch or any read error
                                // falls through to delete and recreate.
                                if (link.TargetPath.ToLower() == filepath.ToLower())
                                {
                                    return;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // With exist false, an existing shortcut is always deleted and rebuilt,
                    // whatever its target.
                    File.Delete(shortcutfilepath);
                }

                using (ShellLink link = new ShellLink())
                {
                    link.Description = MiharibanShortcutName;
                    // filepathにパスが含まれています。
                    link.TargetPath = "\"" + filepath + "\"";
                    link.ShowCommand = SW.NORMAL;
                    // Uses the first icon in the executable, index 0.
                    link.IconLocation = new IconLocation(filepath, 0);

                    link.Save(shortcutfilepath);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// ショートカットを削除する
        /// </summary>
        public static void DeleteShortcut()
        {
            try
            {
                string shortcutfilepath = MiharibanShortcutPath;
                if (File.Exists(shortcutfilepath))
                {
                    File.Delete(shortcutfilepath);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 見張り番ショートカットの表示名を取得する
        /// </summary>
        private static string MiharibanShortcutName
        {
            get
            {
                return LglTopicsService.Instance.AppName + "見張り番";
            }
        }
        /// <summary>
        /// 見張り番ショートカットのパスを取得する
        /// </summary>
        private static string MiharibanShortcutPath
        {
            get
            {
                // The file name is the display name with .lnk added; for an application named X,
                // this gives X見張り番.lnk in the Startup folder.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), MiharibanShortcutName + ".lnk");
            }
        }
        #endregion
    }
}
