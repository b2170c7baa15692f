/*
 * Shows an OshiraseDialog listing every oshirase in the trace of the first request in Session, one
 * OshiraseVM each. The constructor flag picks OshiraseKubun, 2 when hosei is true and 1 otherwise,
 * and it is set before the collection is filled. ExitCode is always 0.
 */
using Legal.Tokinet.Anken.Oshirase;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppOshiraseViewCtx : IAnkenAppCtx
    {
        /// <summary>
        /// Set only by the constructor and read once in Run to choose OshiraseKubun.
        /// </summary>
        private bool _hosei;

        public AnkenAppOshiraseViewCtx(bool hosei)
        {
            _hosei = hosei;
        }

        public AnkenSession Session
        {
            get; set;

        }

        public void Run()
        {
            OshiraseCollectionVM vm = new OshiraseCollectionVM();

            if (_hosei == true)
            {
                vm.OshiraseKubun = 2;
            }
            else
            {
                vm.OshiraseKubun = 1;
            }
            

            if (Session != null)
            {
                foreach (AnkenRequest ankenreq in Session.Requests)
                {
                    SdsAnkenFolder ankenfolder = SdsAnkenFolder.Open(ankenreq.AnkenFolder);
                    ShinseiAnkenTrace trace = ShinseiAnkenTrace.CreateFile(ankenfolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                    foreach (ShinseiAnkenOshirase oshirase in trace.Oshirases)
                    {
                        vm.Collection.Add(new OshiraseVM(ankenreq, trace, oshirase));
                    }

                    // Only the first request is read. A null Session or no requests leaves the
                    // collection empty, and the dialog still opens.
                    break;
                }
            }

            OshiraseDialog dlg = new OshiraseDialog();
            dlg.DataContext = vm;
            dlg.ShowDialog();
        }

        public int ExitCode
        {
            get { return 0; }
        }
    }
}
