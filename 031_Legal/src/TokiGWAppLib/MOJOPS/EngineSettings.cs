/*
 * Holds the persisted engine options, namely whether to confirm before processing, the default
 * prefecture and whether to show the settings view, with defaults false, empty and true. Save
 * hands the whole object to EngineSettingsManager, and callers get no signal when saving fails.
 */
namespace Legal.TokiGWAppLib.MOJOPS {
    using System;


    /// <summary>
    /// エンジンの設定クラス。永続化する。
    /// </summary>
    public class EngineSettings {
        private bool confirmAction = false;
        /// <summary>
        /// 処理前に確認するための設定。
        /// </summary>
        public Boolean ConfirmAction {
            get { return confirmAction; }
            set { confirmAction = value; }
        }
        private String defaultPrefecture = string.Empty;
        /// <summary>
        /// デフォルトの管轄都道府県。
        /// </summary>
        public String DefaultPrefecture {
            get { return defaultPrefecture; }
            set { defaultPrefecture = value; }
        }
        private bool showSettingsView = true;
        /// <summary>
        /// 設定ウィンドウ表示するか否か。
        /// </summary>
        public Boolean ShowSettingsView {
            get { return showSettingsView; }
            set { showSettingsView = value; }
        }

        /// <summary>
        /// 登記・供託オンライン申請システム設定ファイル保存。
        /// </summary>
        public void Save() {
            try {
                EngineSettingsManager.Save(this);
            } catch {
                // エラー処理無し。
            }
        }
    }
}
