/*
 * Builds one export archive from the queued cases. Each case is exported into its own zip inside a
 * temporary work folder, an export.xml index of those zips is written beside them, and the folder
 * is packed into OutputZipPath. Callers add items and set OutputZipPath, then call Run. Run
 * returns 0 on success, or -1 when the password dialog is cancelled or closed without a result.
 */
using System.Xml.Linq;
using Legal.Tokinet.Exchanger.DataModel.Util;

namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    public class AnkenExporter
    {
        #region Properties
        AnkenExportCtx Ctx
        {
            get { return _ctx; }
        }
        #endregion

        #region メソッド
        #region ExportAnkenItem
        public void AddExportAnkenItem(string ankenFolderPath, string kemmei)
        {
            Ctx.AddItem(ankenFolderPath, kemmei);
        }
        public void AddExportAnkenItem(AnkenSessionItem item) 
        {
            Ctx.AddItem(item);
        }
        #endregion
        public string OutputZipPath
        {
            get { return Ctx.OutputZipPath; }
            set { Ctx.OutputZipPath = value; }
        }
        public int Run()
        {
            // Throws when OutputZipPath is empty or no items were added, and assigns the numbered
            // zip names used below.
            Ctx.Prepare();
            // The work folder is disposed when this block ends, including on the early -1 returns.
            using (ZipWorkDirTransaction zwx = new ZipWorkDirTransaction()) {
                foreach (ExportAnkenItem item in Ctx.GetExportAnkenItems())
                {
                    AnkenItemExporter exporter = new AnkenItemExporter();
                    exporter.AnkenItem = item;
                    exporter.OutputZipPath = System.IO.Path.Combine(zwx.WorkDirPath, item.ZipFileName);
                    exporter.Run();
                }
                // The index has one 申請データ entry per item, holding its zip name, 申請番号 and 手続ID as
                // they stand after every exporter has run.
                string expXmlPath = System.IO.Path.Combine(zwx.WorkDirPath, "export.xml");
                SaveExportXml(expXmlPath);
                // Any existing output file is removed here, before the password dialog, so it is
                // already gone if the user then cancels.
                if (System.IO.File.Exists(Ctx.OutputZipPath))
                {
                    System.IO.File.Delete(Ctx.OutputZipPath);
                }
                string password = "";
                CreateZipWithPasswordDialog dlg = new CreateZipWithPasswordDialog();
                ZipPasswordVM vm = new ZipPasswordVM();
                dlg.DataContext = vm;
                dlg.ShowDialog();
                if (dlg.DialogResult != null)
                {
                    if (dlg.DialogResult.Value != false)
                    {
                        // OK with an empty password produces a plain zip.
                        if (string.IsNullOrEmpty(vm.Password1) == false)
                        {
                            password = vm.Password1;
                        }
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }

                if (!string.IsNullOrEmpty(password))
                {
                    // This takes two stages. The work folder is first zipped without a password to
                    // the output path, and that zip is copied into a second work folder as
                    // Export.zip. The second folder is then zipped with the password over the
                    // output path. The result is a protected zip whose only file is Export.zip,
                    // the layout AnkenImporter unwraps by extracting a lone inner .zip.
                    zwx.ToZipFile(Ctx.OutputZipPath);
                    using (ZipWorkDirTransaction dstWkdir = new ZipWorkDirTransaction())
                    {
                        string dstPath = System.IO.Path.Combine(dstWkdir.WorkDirPath, "Export.zip");
                        System.IO.File.Copy(Ctx.OutputZipPath, dstPath);
                        if (System.IO.File.Exists(Ctx.OutputZipPath))
                        {
                            System.IO.File.Delete(Ctx.OutputZipPath);
                        }
                        dstWkdir.ToZipFile(Ctx.OutputZipPath, password);
                    }
                }
                else
                {
                    zwx.ToZipFile(Ctx.OutputZipPath);
                }
            }
            return 0;
        }
        #endregion

        private void SaveExportXml(string expXmlPath)
        {
            XElement xeExport = new XElement("export");
            xeExport.Add(new XElement("バージョン"));
            xeExport.Add(new XElement("データ種類", "申請データ"));
            foreach (ExportAnkenItem item in Ctx.GetExportAnkenItems())
            {
                XElement xeInfo = new XElement("申請データ");
                xeInfo.Add(new XElement("ファイル名", item.ZipFileName));
                xeInfo.Add(new XElement("申請番号", item.ShinseiBango));
                xeInfo.Add(new XElement("手続ID", item.TetsuzukiID));
                xeExport.Add(xeInfo);
            }
            ExchangeUtil.Instance.CreateToFile(xeExport,expXmlPath);
        }
        #region fields
        private AnkenExportCtx _ctx = new AnkenExportCtx();
        #endregion

    }
}
