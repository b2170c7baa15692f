/*
 * Keeps engine settings as XML in one fixed file under the temporary folder, so they carry over
 * between runs for the same user. Save overwrites that file, Load reads it back and falls back to
 * defaults, and DeleteCacheFile removes it. All three use the path from GetFilePath.
 */
namespace Legal.TokiGWAppLib.MOJOPS {
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// 設定を保存するクラス
    /// </summary>
    internal class EngineSettingsManager {
        /// <summary>
        /// 設定情報の保存
        /// </summary>
        /// <param name="settings"></param>
        public static void Save(EngineSettings settings) {
            string path = GetFilePath();

            // FileMode.Create truncates an existing file, so each save replaces the whole document
            // rather than appending to it.
            using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create)) {
                var serializer = new XmlSerializer(typeof(EngineSettings));
                serializer.Serialize(stream, settings);
            }
        }

        /// <summary>
        /// 設定情報の読込
        /// </summary>
        /// <returns></returns>
        public static EngineSettings Load() {
            EngineSettings ret = null;
            try {
                string path = GetFilePath();
                if (System.IO.File.Exists(path)) {
                    using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open)) {
                        XmlSerializer serializer = new XmlSerializer(typeof(EngineSettings));
                        ret = (EngineSettings)serializer.Deserialize(stream);
                    }
                }
            }
            catch {
                // 設定情報の読込が正しくできなかった場合
            }

            // Null here means the file was missing or reading failed. Replacing it with defaults
            // means callers get an instance, never null.
            if (ret == null) {
                // 読込が出来なかった場合は規定値
                ret = new EngineSettings();
            }

            return ret;
        }

        /// <summary>
        /// 取得済みの設定ファイルを削除する
        /// </summary>
        public static void DeleteCacheFile() {
            string path = GetFilePath();
            if (File.Exists(path)) {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Save, Load and DeleteCacheFile all go through this path, so changing the file name moves
        /// all three together.
        /// </summary>
        private static string GetFilePath() {
            string fileName = "LglMOJOPSSettings.xml";
            return System.IO.Path.Combine(Path.GetTempPath(), fileName);
        }
    }
}
