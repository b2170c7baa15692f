/*
 * Shows a NofuDialog listing the nofu entries of the first request in Session. Each response in
 * that request's trace is numbered from 1 in order. Every nofu item inside a response is added as
 * a NofuVM carrying that number. ExitCode is always 0.
 */
using System.Windows;

using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Tokinet.Anken.Nofu;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppNofuViewCtx : IAnkenAppCtx
    {
        public AnkenSession Session
        {
            get; set;
        }

        public void Run()
        {
            // ダイアログコール
            NofuCollectionVM vm = new NofuCollectionVM();

            if (Session != null)
            {
                foreach (AnkenRequest ankenreq in Session.Requests)
                {
                    // Items of one response share its number. For example, two responses holding
                    // three and one items give the numbers 1, 1, 1, 2.
                    int numberNofu = 0;
                    SdsAnkenFolder ankenfolder = SdsAnkenFolder.Open(ankenreq.AnkenFolder);
                    ShinseiAnkenTrace trace = ShinseiAnkenTrace.CreateFile(ankenfolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                    foreach (ShinseiAnkenNofuJohoResponse nr in trace.NofuJohoResponses)
                    {
                        numberNofu++;
                        foreach (ShinseiAnkenNofuJoho nofu in nr.GetNofuJohos())
                        {
                            vm.Collection.Add(new NofuVM(ankenreq, trace, nr, nofu, numberNofu));
                        }
                    }
                    break;
                }
            }

            NofuDialog dlg = new NofuDialog();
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
