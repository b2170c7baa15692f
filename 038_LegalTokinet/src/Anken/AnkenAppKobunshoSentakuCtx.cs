/*
 * Lists the official documents (kobunsho) stored for a session's requests, lets the user pick one
 * in a modal dialog and writes the pick to an XML result file. Run goes through the session's
 * requests and stops at the first one whose trace names an expand directory that exists; it turns
 * each data set found there into a view model. When KobunshoType is set, only entries of that type
 * are kept, ignoring case. TargetFolder preselects an entry before the dialog opens, and
 * ResultFile is written only when the dialog closes with true and an item is current.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Tokinet.Anken.Kobunsho;

namespace Legal.Tokinet.Anken
{
    /// <summary>
    /// Reads TargetFolder, ResultFile, KobunshoType and Session, which are all set before Run.
    /// </summary>
    public class AnkenAppKobunshoSentakuCtx : IAnkenAppCtx
    {
        public string TargetFolder { get; set; }
        public string ResultFile { get; set; }
        public string KobunshoType { get; set; }

        public AnkenSession Session
        {
            get;
            set;
        }

        public void Run()
        {
            KobunshoCollectionVM vm = new KobunshoCollectionVM();
            if (this.Session != null)
            {
                foreach (AnkenRequest anken in this.Session.Requests)
                {

                    SdsAnkenFolder ankenFolder = SdsAnkenFolder.Open(anken.AnkenFolder);
                   
                    ShinseiAnkenTrace shinsei_anken_trace = ShinseiAnkenTrace.CreateFile(ankenFolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                    if(System.IO.Directory.Exists(shinsei_anken_trace.KobunshoExpandDirFullPath))
                    {
                        KobunshoDataSetInfoCollection dataSetInfoCollection = KobunshoArchive.GetKobunshoDataSetCollection(shinsei_anken_trace.KobunshoExpandDirFullPath);
                        foreach (KobunshoDataSetInfo dataSetInfo in dataSetInfoCollection)
                        {
                            KobunshoDataSetDirectory directory = KobunshoDataSetDirectory.Open(Path.Combine(shinsei_anken_trace.KobunshoExpandDirFullPath, dataSetInfo.DirectoryName));
                            KobunshoVM kobunsho = new KobunshoVM(anken,directory, shinsei_anken_trace);
                            kobunsho.IsSentakuView = true;
                            // An empty or null KobunshoType means no filter, so every data set in
                            // the directory is listed.
                            if (string.IsNullOrEmpty(this.KobunshoType)==false)
                            {
                                if (kobunsho.TypeString.Equals(KobunshoType, StringComparison.OrdinalIgnoreCase) == false)
                                {
                                    continue;
                                }
                            }
                            vm.Collection.Add(kobunsho);
                            }
                        // Leaves the request loop, so later requests are never read, even when the
                        // first existing directory yields no matching entries.
                        break; //ディレクトリ単位で読み込む
                        }
                    }

                }
            // With nothing to offer, Run shows a message and returns without opening the dialog or
            // writing ResultFile.
            if (vm.Collection.Count == 0)
            {
                System.Windows.MessageBox.Show("公文書は未取得です", "公文書");
                return;
            }

            if (string.IsNullOrEmpty(this.TargetFolder) == false)
            {
                vm.SelectKobunsho(this.TargetFolder);
            }
            

            Window window = new KobunshoSentakuDialog();
            window.DataContext = vm;
            window.ShowDialog();
            // A null or false DialogResult writes nothing, and no result file is created.
            if (window.DialogResult.HasValue)
            {
                if (window.DialogResult.Value == true)
                {
                    KobunshoVM selected = vm.CollectionView.CurrentItem as KobunshoVM;
                    if(selected!=null)
                    {
                        this.MakeResultFile(this.ResultFile, selected);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a Result document with Status "0", the document's name and type, and one
        /// File/path element per file of the chosen entry. Any exception is swallowed, so Run gets
        /// no sign that the file failed to save.
        /// </summary>
        private void MakeResultFile(string path, KobunshoVM vm)
        {
            try
            {

                //サンプル
                //<Result>
                //  <Status>0</Status>
                //  <Kobunsho>
                //    <Name>閉鎖登記簿謄本</Name>
                //    <Type>HeisaTorokubo</Type>
                //    <Files>
                //      <File><path>(公文書PDFのフルパス)</path></File>
                //      <File><path>(公文書PDFのフルパス)</path></File>
                //    </Files>
                //  </Kobunsho>
                //</Result>

                XDocument doc = new XDocument();
                doc.Add(new XElement("Result", 
                    new XElement("Status","0"), 
                    new XElement("Kobunsho", 
                        new XElement("Name", vm.Name), 
                        new XElement("Type", vm.TypeString),
                        new XElement("Files"))
                        ));


                // Takes the Files element just built above; it is the only one in the document, so
                // index 0 is where the paths go.
                XElement file = doc.Descendants("Files").ElementAt<XElement>(0);
                foreach (KobunshoFileVM filevm in vm.Files)
                {
                    file.Add(new XElement("File",new XElement("path",filevm.FilePath)));
                    
                }
                doc.Save(path);
            }
            catch
            {
            }
           
        }


        /// <summary>
        /// Always 0, whether a document was chosen, none existed or the save failed.
        /// </summary>
        public int ExitCode
        {
            get { return 0; }
        }
    }
}
