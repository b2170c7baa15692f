/*
 * Runs printing with no window created here. Run fills a JuryoCollectionVM with one JuryoVM per
 * request in Session. It then runs the print command if the command can execute. ExitCode is 0
 * when the view model reports Printed and 1 otherwise.
 */
using System.Windows;

using Legal.Tokinet.Anken.Juryo;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppJuryoPrintCtx : IAnkenAppCtx
    {
        public AnkenSession Session
        {
            get; set;
        }

        public void Run()
        {
            // ダイアログコール
            JuryoCollectionVM vm = new JuryoCollectionVM();

            // With a null Session nothing is added, and CanExecute and Printed alone still decide
            // ExitCode.
            if (Session != null)
            {
                if (Session != null)
                {
                    foreach (AnkenRequest ankenreq in Session.Requests)
                    {
                        vm.Collection.Add(new JuryoVM(ankenreq));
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
