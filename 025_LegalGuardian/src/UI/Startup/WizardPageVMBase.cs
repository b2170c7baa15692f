/*
 * Base view model for startup wizard pages that exposes Cancel, Continue and Reboot commands, each
 * forwarding to the owning wizard dialog. Each command is created on first access and then reused.
 * Every action does nothing while OwnerDialog is null, so the owner must be assigned before the
 * buttons take effect.
 */
using System;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;

namespace Legal.Guardian.UI.Startup
{
    public class WizardPageVMBase : VMBase, IStartupWizardPageVM
    {
        #region IWizardPageVM メンバ

        public ICommand CancelCmd
        {
            get
            {
                if (_cancelCmd == null)
                {
                    // Cached in the field, so bindings that read the property repeatedly get the
                    // same command object.
                    this._cancelCmd = new RelayCommand(new Action<object>(OnCancelCmd));
                }
                return this._cancelCmd;
            }
        }

        private void OnCancelCmd(object par)
        {
            if (this.OwnerDialog != null)
            {
                OwnerDialog.CloseWizard();
            }
        }

        public ICommand ContinueCmd
        {
            get
            {
                if (_continueCmd == null)
                {
                    this._continueCmd = new RelayCommand(new Action<object>(OnContinueCmd));
                }
                return this._continueCmd;
            }
        }

        private void OnContinueCmd(object par)
        {
            this.GoNextPage();
        }

        protected void GoNextPage()
        {
            if (this.OwnerDialog != null)
            {
                // Passes this view model to the dialog; subclasses can call GoNextPage to advance
                // without going through the command.
                OwnerDialog.GoNextPage(this);
            }
        }

        public ICommand RebootCmd
        {
            get
            {
                if (_rebootCmd == null)
                {
                    this._rebootCmd = new RelayCommand(new Action<object>(OnRebootCmd));
                }
                return this._rebootCmd;
            }
        }

        private void OnRebootCmd(object par)
        {
            if (this.OwnerDialog != null)
            {
                OwnerDialog.DoReboot();
            }
        }

        protected void DoRebootCmd()
        {
            // Lets subclasses trigger the same reboot path as the command.
            this.OnRebootCmd(null);
        }

        public IStartupWizardDialog OwnerDialog { get; set; }

        /// <summary>
        /// Empty hook that subclasses may override.
        /// </summary>
        public virtual void OnClosePage()
        {}

        #endregion

        private RelayCommand _cancelCmd;
        private RelayCommand _continueCmd;
        private RelayCommand _rebootCmd;
    }
}
