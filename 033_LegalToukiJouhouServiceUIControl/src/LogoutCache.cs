/*
 * Keeps a site's logout form in a fixed XML file under the temp folder, so that a logout can be
 * posted from a later Load. An instance built from the live form posts to a fixed logout URL. Save
 * writes the file, Load returns an instance only when the file exists, and Logout posts the stored
 * fields and then removes the file.
 */
using Legal.Util.Externalization;
using System.Windows.Forms;
using System.IO;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public class LogoutCache : BrowserHtmlFormCache
    {
        private const string Contents_TeikyoToken = "teikyoToken";

        private const string FILE_NAME = @"Logout.xml";

        private LogoutCache()
            : base()
        {

        }

        public LogoutCache(HtmlElement form)
            : base(form, "https://www.touki.or.jp/TeikyoUketsuke/common/logout-confirm")
        {

        }

        public string TeikyoToken
        {
            // Null when the form had no teikyoToken field; several fields with that name come back
            // comma-joined.
            get { return this.Contents.Get(Contents_TeikyoToken); }
        }

        private static string GetFilePath()
        {
            // Every static member uses this same path, so there is a single cache file per temp
            // folder.
            return Path.Combine(Path.GetTempPath(), @"Legal\TJS\FormCache\" + FILE_NAME);
        }

        /// <summary>
        /// logout用のキャッシュファイルが作成されているかどうかを返す。
        /// </summary>
        /// <returns></returns>
        public static bool ExistCache()
        {
            return File.Exists(GetFilePath());
        }

        /// <summary>
        /// キャッシュの削除
        /// </summary>
        public static void DeleteCache()
        {
            if (File.Exists(GetFilePath()))
            {
                File.Delete(GetFilePath());
            }
        }

        public static LogoutCache Load()
        {
            if (LogoutCache.ExistCache())
            {
                LogoutCache cache = new LogoutCache();
                LogoutCache.Load(GetFilePath(), cache);
                return cache;
            }
            else
            {
                // Callers must handle null when no cache file exists.
                return null;
            }
        }

        public void Save()
        {
            this.Save(GetFilePath());
        }

        public void Logout()
        {
            // The response is disposed at once because it is never read. If PostForm throws, the
            // file is not deleted and ExistCache stays true.
            using (this.PostForm())
            {
            }
            DeleteCache();
        }
    }
}
