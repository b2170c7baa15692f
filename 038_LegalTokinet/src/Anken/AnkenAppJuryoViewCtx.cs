/*
 * Shows a JuryoDialog bound to a JuryoVM built from the first request in Session; ExitCode is
 * always 0 whatever the dialog returns.
 */
using System.Windows;

using Legal.Tokinet.Anken.Juryo;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppJuryoViewCtx : IAnkenAppCtx
    {
        public AnkenSession Session
        {
            get; set;
        }

        public void Run()
        {
            // ダイアログコール
            JuryoVM vm = null;

            if (Session != null)
            {
                foreach (AnkenRequest ankenreq in Session.Requests)
                {
                    vm = new JuryoVM(ankenreq);
                    // Only the first request is used. A null Session or an empty request list
                    // leaves vm null, so the dialog opens with a null DataContext.
                    break;
                }
            }

            JuryoDialog dlg = new JuryoDialog();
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
