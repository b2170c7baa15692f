/*
 * Prints kobunsho data sets of type complete with no window created here. For each request in
 * Session, Run opens its anken folder and trace, lists the data sets under the trace's expand
 * directory and adds one KobunshoVM per set. It then copies PrintKensyouNaiyou from the stored
 * option file, calls OnPint, and maps Printed to ExitCode 0 and anything else to 1.
 */
using System;
using System.Windows;

using Legal.Tokinet.Anken.Kobunsho;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppKanryoshoPrintCtx : IAnkenAppCtx
    {
        public AnkenSession Session
        {
            get;
            set;
        }

        public void Run()
        {
            KobunshoCollectionVM vm = new KobunshoCollectionVM();
            //種別設定
            vm.Type = KobunshoType.complete;

            if (Session != null)
            {
                foreach (AnkenRequest ankenreq in Session.Requests)
                {
                    // Every request in Session contributes its data sets, not only the first one.
                    SdsAnkenFolder ankenfolder = SdsAnkenFolder.Open(ankenreq.AnkenFolder);
                    ShinseiAnkenTrace trace = ShinseiAnkenTrace.CreateFile(ankenfolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                    KobunshoDataSetInfoCollection colInfo = KobunshoArchive.GetKobunshoDataSetCollection(trace.KobunshoExpandDirFullPath);
                    foreach (KobunshoDataSetInfo info in colInfo)
                    {
                        // Each data set directory is found by joining the expand directory with
                        // the DirectoryName the archive listing reports.
                        KobunshoDataSetDirectory dataSetDirectory = KobunshoDataSetDirectory.Open(System.IO.Path.Combine(trace.KobunshoExpandDirFullPath, info.DirectoryName));

                        vm.Collection.Add(new KobunshoVM(ankenreq, dataSetDirectory, trace));
                    }
                }
            }

            G2Bridge.Tokinet.DataModel.Anken.AnkenOption ankenOption = new G2Bridge.Tokinet.DataModel.Anken.AnkenOption();
            // The option is read before printing so the print follows the stored
            // PrintKensyouNaiyou; nothing is written back to the file here.
            ankenOption.Load(G2Bridge.Tokinet.DataModel.Anken.AnkenOption.GetOptionFile());
            vm.PrintKensyouNaiyou = ankenOption.PrintKensyouNaiyou;

            vm.OnPint(null);
            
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
