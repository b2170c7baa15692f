/*
 * Shows or prints the responses to non-expiry inquiries (mishikkou) kept in each request's trace
 * file. Mode 1 collects every response from all requests and prints them, and ExitCode reports
 * whether printing happened. Any other mode shows only the first response found in a dialog, or a
 * message when there is none, and always sets ExitCode to 0. Session must be set before Run, or no
 * request is read.
 */
using System.Windows;
using System.Xml.Serialization;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Tokinet.Anken.Mishikkou;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppMishikkouCtx : IAnkenAppCtx
    {
        /// <summary>
        /// 1 selects printing in Run; every other value selects the view.
        /// </summary>
        private int _mode = 0;

        public AnkenAppMishikkouCtx(int mode)
        {
            this._mode = mode;
        }

        private void RunView()
        {
            MishikkouVM vm = null;
            if (this.Session != null)
            {
                foreach (AnkenRequest anken in this.Session.Requests)
                {

                    SdsAnkenFolder ankenFolder = SdsAnkenFolder.Open(anken.AnkenFolder);
                    
                    ShinseiAnkenTrace shinsei_anken_trace = ShinseiAnkenTrace.CreateFile(ankenFolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                    if(shinsei_anken_trace.Mishikkou!=null)
                    {
                        vm = new MishikkouVM(anken,shinsei_anken_trace.Mishikkou);
                        // Only the first request that has a response is shown; the rest are
                        // skipped.
                        break;
                    }
                }
            }
            if(vm!=null)
            {
                Window window = new MishikkouDialog();
                window.DataContext = vm;
                window.ShowDialog();
            }
            else
            {
                MessageBox.Show("登記識別情報通知・未失効照会の回答はありません", "照会回答");
            }
            this.ExitCode = 0;
        }
        private void RunPrint()
        {
            MishikkouCollectionVM vm = new MishikkouCollectionVM();

            if (this.Session != null)
            {
                if (this.Session != null)
                {
                    foreach (AnkenRequest anken in this.Session.Requests)
                    {

                        SdsAnkenFolder ankenFolder = SdsAnkenFolder.Open(anken.AnkenFolder);
                        
                        ShinseiAnkenTrace shinsei_anken_trace = ShinseiAnkenTrace.CreateFile(ankenFolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                        if (shinsei_anken_trace.Mishikkou != null)
                        {
                            vm.Collection.Add(new MishikkouVM(anken, shinsei_anken_trace.Mishikkou));
                           
                        }

                    }
                }

            }
            // Printing runs only if the collection's command allows it.
            if(vm.PrintCmd.CanExecute(null))
            {
                vm.PrintCmd.Execute(null);
            }
            // ExitCode follows Printed: it is 1 whenever Printed stays false, including when the
            // command could not run.
            if(vm.Printed)
            {
                this.ExitCode = 0;
            }
            else
            {
                this.ExitCode = 1;
            }
        }
        public AnkenSession Session
        {
            get;
            set;
        }
        /// <summary>
        /// Dispatches on the mode given to the constructor; ExitCode is meaningful only after this
        /// returns.
        /// </summary>
        public void Run()
        {
            if(this._mode==1)
            {
                this.RunPrint();
            }
            else
            {
                this.RunView();
            }
           
        }

        public int ExitCode
        {
            get;
            private set;
        }
    }
}
