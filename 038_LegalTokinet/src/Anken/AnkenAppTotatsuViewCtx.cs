/*
 * Shows a TotatsuDialog for the first request in Session, with a TotatsuVM built from that
 * request's trace TotatsuJoho and tsuchi file path. ExitCode is always 0.
 */
using System.Windows;

using Legal.Tokinet.Anken.Totatsu;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppTotatsuViewCtx : IAnkenAppCtx
    {
        public AnkenSession Session
        {
            get; set;
        }

        public void Run()
        {
            // ダイアログコール
            TotatsuVM vm = null;

            if (Session != null)
            {
                if (Session != null)
                {
                    foreach (AnkenRequest ankenreq in Session.Requests)
                    {
                        SdsAnkenFolder ankenfolder = SdsAnkenFolder.Open(ankenreq.AnkenFolder);
                        ShinseiAnkenTrace trace = ShinseiAnkenTrace.CreateFile(ankenfolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);

                        vm = new TotatsuVM(ankenreq, trace.TotatsuJoho, trace.GetTotatsuTsuchiFullPath());
                        // Only the first request is opened. With a null Session or no requests, vm
                        // stays null and the dialog opens with a null DataContext.
                        break;
                    }
                }
            }

            TotatsuDialog dlg = new TotatsuDialog();
            dlg.DataContext = vm;
            dlg.ShowDialog();
        }

        public int ExitCode
        {
            get
            {
                return 0;
            }
        }
    }
    
}
