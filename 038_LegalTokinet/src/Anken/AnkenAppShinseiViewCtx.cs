/*
 * Shows a ShinseiDialog for the first request in Session. ViewMode decides which actions the view
 * model allows, and the way the dialog closed becomes ExitCode.
 */
using System.Windows;

using Legal.Tokinet.Anken.Shinsei;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppShinseiViewCtx : IAnkenAppCtx
    {
        /// <summary>
        /// 0 when the dialog closes without a true DialogResult, 1 when it is accepted without
        /// DoEdit, and 2 when it is accepted with DoEdit set.
        /// </summary>
        private int _exitCode;

        public AnkenSession Session
        {
            get;
            set;
        }

        /// <summary>
        /// Compared as exact strings: Creating turns off both IsNext and IsDoEdit, ShoriJokyo
        /// allows only IsNext, and any other value, null included, allows both.
        /// </summary>
        public string ViewMode
        {
            get; set;
        }
        public void Run()
        {
            // ダイアログコール
            ShinseiVM vm = null;

            if (Session != null)
            {
                foreach (AnkenRequest ankenreq in Session.Requests)
                {
                    vm = new ShinseiVM(ankenreq);
                    if (ViewMode == "Creating")
                    {
                        vm.IsNext = false;
                        vm.IsDoEdit = false;
                    }
                    else if (ViewMode == "ShoriJokyo")
                    {
                        vm.IsNext = true;
                        vm.IsDoEdit = false;
                    }
                    else
                    {
                        vm.IsNext = true;
                        vm.IsDoEdit = true;
                    }
                    break;
                }
            }

            ShinseiDialog dlg = new ShinseiDialog();
            dlg.DataContext = vm;


            dlg.ShowDialog();
            if (dlg.DialogResult != null && dlg.DialogResult.Value)
            {
                if (dlg.DoEdit)
                {
                    this._exitCode = 2;
                }
                else
                {
                    this._exitCode = 1;
                }
            }
            else
            {
                this._exitCode = 0;
            }
        }

        public int ExitCode
        {
            get { return _exitCode; }
        }
    }

}
