/*
 * Provides a lazily created, process-wide singleton holding navigation settings read once from an
 * XML file. The settings are a wait in milliseconds, which DoWait uses as a blocking sleep, and a
 * pump flag that callers read. Any file, parse or lookup failure leaves the defaults of no wait
 * and no pump.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator {
    /// <summary>
    /// ナビゲート処理に設定処理です。
    /// </summary>
    public class TJSNavigatorConfig {
        /// <summary>インスタンス</summary>
        private static TJSNavigatorConfig _instance;
        /// <summary>どれくらい待つか</summary>
        private int _waitMilliseconds;
        /// <summary>特定メッセージの処理</summary>
        private bool _needsPump;

        /// <summary>
        /// 自クラスのインスタンスを取得します。
        /// </summary>
        public static TJSNavigatorConfig Instance {
            get {
                if (_instance == null) {
                    _instance = new TJSNavigatorConfig();
                }
                return _instance;
            }
        }

        /// <summary>
        /// ナビゲート処理設定を初期化します。
        /// </summary>
        private TJSNavigatorConfig() {
            try {
                _waitMilliseconds = 0;
                _needsPump = false;
                string strPath;
                // Takes the drive part of the system directory, so "C:\Windows\system32" gives
                // "C:\Legal\TJSNavigatorConfig.xml".
                strPath = System.Environment.SystemDirectory.Substring(0, 2) + "\\Legal\\TJSNavigatorConfig.xml";
                if (File.Exists(strPath) == true) {
                    XElement elmConfig = XElement.Load(strPath);
                    try {
                        // A missing "Wiat" element throws on .Value and a non-integer text fails
                        // to parse, and both fall back to 0.
                        _waitMilliseconds = int.Parse(elmConfig.Element("Wiat").Value);
                    } catch {
                        _waitMilliseconds = 0;          // エラーの場合は無処理
                    }
                    try {
                        _needsPump = bool.Parse(elmConfig.Element("Pump").Value);
                    } catch {
                        _needsPump = false;             // エラーの場合は無処理
                    }
                }
            } catch {       
                // エラーの場合は無制御
                // ここでのエラーは発生させない
            }
        }

        /// <summary>
        /// 待機が必要かどうかを取得します。
        /// </summary>
        public bool NeedsWait {
            get {
                // Zero and negative values both count as no wait.
                if (WaitMilliseconds > 0) {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 待機ミリ秒数を取得します。
        /// </summary>
        public int WaitMilliseconds {
            get { return _waitMilliseconds; }
        }
        /// <summary>
        /// 待機処理をします。
        /// 待機の設定がない場合は、待機処理が発生しません。
        /// </summary>
        public void DoWait() {
            if (NeedsWait == true) {
                // Blocks the calling thread, so on a UI thread the window stops responding for the
                // whole wait.
                System.Threading.Thread.Sleep(WaitMilliseconds);
            }
        }
        /// <summary>
        /// 特定メッセージの処理が必要かどうかを取得します。 
        /// </summary>
        public bool NeedsPump {
            get { return _needsPump; }
        }
    }
}
