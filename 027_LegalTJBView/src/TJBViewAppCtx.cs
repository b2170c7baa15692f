/*
 * Holds launch settings for a viewer of a registry information box, with subclasses supplying the
 * main window and box view model through _appWin and _boxvm. OnClosing, wired to the window's
 * closing, records the button the window reports as ExitCode and saves the box on OK.
 */
using System.ComponentModel;
using System.Windows;

namespace Legal.TJBView
{
    /// <summary>
    /// 登記情報BOXビューアの起動用抽象クラス。BOXの種類ごとにメインウィンドウとビューモデルを作る。
    /// </summary>
    public abstract class TJBViewAppCtx
    {
        /// <summary>
        /// メインウィンドウ（初回アクセスで作る）
        /// </summary>
        protected Window _appWin;

        /// <summary>
        /// 登記情報BOXのビューモデル
        /// </summary>
        protected ToukiJouhouBoxBaseVM _boxvm;

        /// <summary>
        /// メインウィンドウ
        /// </summary>
        public abstract Window MainWindow { get; }

        /// <summary>
        /// 読み取り専用で起動するか
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// 登記情報BOXのフォルダ
        /// </summary>
        public string BoxDirectory { get; set; }

        /// <summary>
        /// 初めに選ぶ資料の名前（全部事項、地図、取込PDFなど）
        /// </summary>
        public string SelectedMaterial { get; set; }

        /// <summary>
        /// 終了コード：OKで閉じたとき0、キャンセル・閉じるで1、それ以外は-1
        /// </summary>
        public int ExitCode { get; protected set; }

        /// <summary>
        /// メインウィンドウを閉じるとき。OKで閉じたとき、読み取り専用でなければBOXを保存する。
        /// </summary>
        public virtual void OnClosing(object sender, CancelEventArgs e)
        {
            IMainWindow win = _appWin as IMainWindow;
            // A window that does not implement IMainWindow, or none created yet, gives -1.
            ExitCode = (win != null) ? win.WindowResult : -1;
            // Saving needs all three: ExitCode 0, ReadOnly false and a view model; ExitCode 1 or
            // -1 never saves.
            if (ExitCode == 0 && !ReadOnly && _boxvm != null)
            {
                _boxvm.Save();
            }
        }
    }
}
