/*
 * Runs one character lookup session. It reads the favorites and history paths from the session
 * file, shows the selector dialog bound to a view model built from them, and writes the outcome
 * back into the same session file. ExitCode ends as 0 when a character was confirmed and 1 when
 * the dialog threw. It stays -1 when the dialog was closed without confirming.
 */
using JalsaLia.Util.Xml;
using Legal.FENROBEX.Tokinet.WSClient;
using System;

namespace Legal.Tokinet.LTokinetCharset
{
    /// <summary>
    /// 文字情報参照用コンテキストクラス
    /// </summary>
    public class CharsetInfoCtx
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CharsetInfoCtx()
        {
            //  戻り値
            this.ExitCode = -1;
        }

        /// <summary>
        /// セッションファイル名
        /// </summary>
        public String SessionFileName { get; set; }

        /// <summary>
        /// 処理実行結果
        /// </summary>
        public Int32 ExitCode { get; set; }

        /// <summary>
        /// 文字情報参照処理実行
        /// </summary>
        public void Run()
        {
            //  セッション情報クラス
            CharsetInfoSesstion session = new CharsetInfoSesstion() { SessionFileName = this.SessionFileName };

            //  セッションファイルロード
            session.LoadSessionFile();

            //  文字情報VMクラス（パスを渡してVMクラスで利用ファイルの読み込む）
            CharsetInfoSelectorVM vm = new CharsetInfoSelectorVM(session.FavoritesPath, session.HistoriesPath);

            //  格納用文字情報
            TokinetCharacterInfo resultInfo = null;

            //  エラーメッセージ
            string resultError = string.Empty;

            // Loading the session file happens before this try, so a missing file or a load
            // failure escapes Run and no result is saved.
            try
            {
                //  文字情報ダイアログの生成
                CharInfoSelectorDialog dialog = new CharInfoSelectorDialog();

                //  文字情報ダイアログビューにVMのデータセット
                dialog.DataContext = vm;

                //  ダイアログ表示
                dialog.ShowDialog();

                // Only an explicit true, set by the dialog's OK handler, counts; false or null
                // leaves ExitCode at -1 and no character info.
                if (dialog.DialogResult == true && dialog.DialogResult != null)
                {
                    this.ExitCode = 0;
                    resultInfo = vm.ResultInfo; // 選択した文字情報
                }
            }
            catch (Exception ex)
            {
                //  1の場合はエラーが発生したこと
                this.ExitCode = 1;
                //  エラーの場合何かが起きたことを返す
                resultError = ex.Message;
            }

            // 処理結果の保存
            session.SaveSessionFile(this.ExitCode, resultInfo, resultError);
        }
    }
}
