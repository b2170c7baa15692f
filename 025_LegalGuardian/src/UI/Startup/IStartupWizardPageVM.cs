namespace Legal.Guardian.UI.Startup
{
    /// <summary>IStartupWizardPageVMインタフェース</summary>
    public interface IStartupWizardPageVM
    {
        /// <summary>IStartupWizardDialog</summary>
        IStartupWizardDialog OwnerDialog { get; set; }

        /// <summary>
        /// クローズドハンドラ
        /// </summary>
        void OnClosePage();
    }
}
