/*
 * Shows a KobunshoDialog for the first request in Session whose trace has an existing kobunsho
 * expand directory, with one KobunshoVM per data set found there. If nothing was collected, Run
 * shows a message and returns before the option file is touched. Otherwise it preselects
 * TargetFolder when given and loads PrintKensyouNaiyou into the view model before the dialog.
 * After the dialog it writes the view model's value back to the file. ExitCode is always 0.
 */
using System.Windows;

using Legal.Tokinet.Anken.Kobunsho;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppKobunshoViewCtx : IAnkenAppCtx
    {
        /// <summary>
        /// Optional; null or empty means no data set is preselected, otherwise the value is passed
        /// to SelectKobunsho.
        /// </summary>
        public string TargetFolder
        {
            get;
            set;
        }

        public AnkenSession Session
        {
            get; set;
        }

        public void Run()
        {
            KobunshoCollectionVM vm = new KobunshoCollectionVM();

            if (Session != null)
            {
                foreach (AnkenRequest ankenreq in Session.Requests)
                {
                    SdsAnkenFolder ankenfolder = SdsAnkenFolder.Open(ankenreq.AnkenFolder);
                    ShinseiAnkenTrace trace = ShinseiAnkenTrace.CreateFile(ankenfolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                    // A request without an expand directory is skipped, so the loop tries the next
                    // request instead of stopping.
                    if (System.IO.Directory.Exists(trace.KobunshoExpandDirFullPath) == false)
                    {
                        continue;
                    }
                    KobunshoDataSetInfoCollection colInfo = KobunshoArchive.GetKobunshoDataSetCollection(trace.KobunshoExpandDirFullPath);
                    foreach (KobunshoDataSetInfo info in colInfo)
                    {
                        KobunshoDataSetDirectory dataSetDirectory = KobunshoDataSetDirectory.Open(System.IO.Path.Combine(trace.KobunshoExpandDirFullPath, info.DirectoryName));

                        vm.Collection.Add(new KobunshoVM(ankenreq, dataSetDirectory, trace));
                    }
                    // The loop ends only after a request with an existing directory, so at most
                    // one request is shown. For example, if the first of three requests lacks its
                    // directory, the second is used and the third is never opened.
                    break;
                }
            }
            // Covers a null Session, no request with a directory and a directory with no data sets
            // alike.
            if (vm.Collection.Count == 0)
            {
                MessageBox.Show("公文書は未取得です", "公文書");
                return;
            }

            if (string.IsNullOrEmpty(TargetFolder) == false)
            {
                vm.SelectKobunsho(TargetFolder);
            }

            G2Bridge.Tokinet.DataModel.Anken.AnkenOption ankenOption = new G2Bridge.Tokinet.DataModel.Anken.AnkenOption();
            ankenOption.Load(G2Bridge.Tokinet.DataModel.Anken.AnkenOption.GetOptionFile());
            vm.PrintKensyouNaiyou = ankenOption.PrintKensyouNaiyou;

            KobunshoDialog dlg = new KobunshoDialog();
            dlg.DataContext = vm;
            dlg.ShowDialog();

            // The option is saved however the dialog was closed, so a PrintKensyouNaiyou change
            // made in the dialog persists even when it is cancelled.
            ankenOption.PrintKensyouNaiyou = vm.PrintKensyouNaiyou;
            ankenOption.Save(G2Bridge.Tokinet.DataModel.Anken.AnkenOption.GetOptionFile());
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
