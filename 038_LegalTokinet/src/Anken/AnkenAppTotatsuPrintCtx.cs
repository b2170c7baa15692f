/*
 * Prints totatsu data for every request in Session with no window created here. Each request's
 * anken folder and trace are opened, and a TotatsuVM is built from the trace's TotatsuJoho and
 * tsuchi file path. The print command runs only if it can execute. ExitCode is 0 when Printed is
 * set and 1 otherwise.
 */
using System.Windows;

using Legal.Tokinet.Anken.Totatsu;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppTotatsuPrintCtx : IAnkenAppCtx
    {
        public AnkenSession Session
        {
            get; set;
        }

        public void Run()
        {
            // ダイアログコール
            TotatsuCollectionVM vm = new TotatsuCollectionVM();

            if (Session != null)
            {
                if (Session != null)
                {
                    foreach (AnkenRequest ankenreq in Session.Requests)
                    {
                        SdsAnkenFolder ankenfolder = SdsAnkenFolder.Open(ankenreq.AnkenFolder);
                        ShinseiAnkenTrace trace = ShinseiAnkenTrace.CreateFile(ankenfolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);

                        // All requests are added, whereas the totatsu view context stops at the
                        // first.
                        vm.Collection.Add(new TotatsuVM(ankenreq, trace.TotatsuJoho, trace.GetTotatsuTsuchiFullPath()));
                    }
                }
            }

            //コマンド実行
            if (vm.PrintCmd.CanExecute(null))
            {
                vm.PrintCmd.Execute(null);
            }

            //印刷完了
            if (vm.Printed)
            {
                this.ExitCode = 0;
            }
            else
            {
                this.ExitCode = 1;
            }
        }

        public int ExitCode
        {
            get;
            set;
        }
    }

}
