/*
 * Shows a YoshikiPrintDialog holding yoshiki forms for every request in Session. AppType decides
 * which forms each request gets. All forms of one request share a single ShinseiVM built from it.
 * ExitCode is always 0.
 */
using System.Windows;

using Legal.Tokinet.Anken.Yoshiki;
using Legal.Tokinet.Anken.Shinsei;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppYoushikiPrintCtx : IAnkenAppCtx
    {
        public AnkenSession Session
        {
            get; set;
        }

        public void Run()
        {
            // ダイアログコール
            YoshikiCollectionVM vm = new YoshikiCollectionVM();

            if (Session != null)
            {
                if (Session != null)
                {
                    foreach (AnkenRequest ankenreq in Session.Requests)
                    {
                        ShinseiVM shinsei = new ShinseiVM(ankenreq);
                        // InshiPrint adds an Inshi form, JusangoPrint a Jusango form, and
                        // JusangoInshiPrint both, Inshi first. Any other AppType adds nothing. For
                        // example, two requests under JusangoInshiPrint give four entries.
                        switch (this.AppType)
                        {
                            case AnkenAppType.InshiPrint:
                                vm.Collection.Add(new YoshikiVM(ankenreq, YoshikiType.Inshi, shinsei));
                                break;
                            case AnkenAppType.JusangoPrint:
                                vm.Collection.Add(new YoshikiVM(ankenreq, YoshikiType.Jusango, shinsei));
                                break;
                            case AnkenAppType.JusangoInshiPrint:
                                vm.Collection.Add(new YoshikiVM(ankenreq, YoshikiType.Inshi, shinsei));
                                vm.Collection.Add(new YoshikiVM(ankenreq, YoshikiType.Jusango, shinsei));
                                break;
                        }
                        
                    }
                }
            }

            YoshikiPrintDialog dlg = new YoshikiPrintDialog();
            dlg.DataContext = vm;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Read inside the loop in Run, so it has to be set before Run is called.
        /// </summary>
        public AnkenAppType AppType
        {
            get;
            set;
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
