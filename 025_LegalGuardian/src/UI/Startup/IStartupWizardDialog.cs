using System.Windows;

namespace Legal.Guardian.UI.Startup
{
    /// <summary>IStartupWizard </summary>
    public interface IStartupWizardDialog
    {
        #region Wizard操作
        /// <summary>CloseWizard </summary>
        void CloseWizard();

        /// <summary>次のページへ </summary>
        /// <param name="from">遷移元ペイジスモデル、null時はシステム終了</param>
        void GoNextPage(IStartupWizardPageVM from);

        /// <summary>再起動</summary>
        void DoReboot();

        #endregion

        #region Public Properties
        /// <summary>ウィンドウオブジェクトを返す。</summary>
        Window Wind { get; }
        #endregion
    }
}
