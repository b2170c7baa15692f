/*
 * Builds a submission data set in a private work folder and leaves the packaging to an external
 * program. Each instance gets a fresh GUID-named folder under the OLShinsei temp folder when it is
 * constructed. Create converts the procedure's XML with an XSL sheet, copies attachments and
 * external-character images into the folder, and writes CreateDataSetSession.xml describing them.
 * It then runs LTokinetShinseiCreator.exe on that session file, waits for it to exit and reads the
 * result back from the same file. On success, ShinseiDir points at the produced Shinsei subfolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Xml.Linq;
using System.Xml;
using Legal.Tokinet.OnlineShinsei.Shinsei;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    public class ShinseiDataSet : IDisposable
    {
        /// <summary>
        /// The constructor calls Init, so every instance has its own folder.
        /// </summary>
        private string workDir = string.Empty;

        /// <summary>
        /// 作成申請データフォルダ
        /// </summary>
        public string ShinseiDir { get; private set; }

        public ShinseiDataSet()
        {
            Init();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // The delete branch only matters if the GUID folder already exists; a failed delete is
            // ignored, and CreateDirectory then reuses the folder.
            workDir = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), Guid.NewGuid().ToString("N"));
            if (Directory.Exists(workDir))
            {
                try
                {
                    Directory.Delete(workDir, true);
                }
                catch
                {
                }
            }
            Directory.CreateDirectory(workDir);
        }

        /// <summary>
        /// 法務用に出力を行う。
        /// </summary>
        /// <param name="srcFile"></param>
        /// <param name="dstFile"></param>
        public bool CreateLglDataFile(String srcFile, String dstFile)
        {
            // The sheet is a fixed relative path under the application's initialization folder.
            var xsl = Path.Combine(AnkenUtility.Instance.GetLShinseiInitFolder(), @"Convert\FenrobexToLegal.xsl");
            try
            {
                using (TextWriter tw = new StreamWriter(dstFile))
                {
                    var xpe = new System.Xml.XPath.XPathDocument(srcFile);
                    System.Xml.Xsl.XslCompiledTransform xslt = new System.Xml.Xsl.XslCompiledTransform();
                    xslt.Load(xsl);
                    xslt.Transform(xpe, null, tw);
                }
                // Success means the transform finished and the output file exists. Any exception
                // while loading, compiling or transforming returns false instead of throwing.
                if (File.Exists(dstFile))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// 申請用データセットを作成する。
        /// </summary>
        /// <param name="srcDir"></param>
        /// <param name="shinseivm"></param>
        public bool Create(String srcDir, ShinseiEditorVM shinseivm, bool isValidate, bool isFenrobexValidate, out string errorMessage)
        {
            errorMessage = string.Empty;
            string tetsudukiId = shinseivm.ShinseiCtx.TetsudukiId;
            string src = Path.Combine(srcDir, tetsudukiId + ".xml");
            string dst = Path.Combine(workDir, Path.GetFileName(src));
            // The converted file keeps its "<TetsudukiId>.xml" name in the work folder, and that
            // name is later written into DataFile.
            if (!CreateLglDataFile(src, dst))
            {
                return false;
            }
            var attaches = new List<string>();
            // These copies run before the try block. A copy failure, such as two attachments with
            // the same file name (File.Copy does not overwrite), therefore reaches the caller as
            // an exception.
            foreach (var a in shinseivm.OnlineShoruiVM)
            {
                attaches.Add(a.Path);
                File.Copy(a.Path, Path.Combine(workDir, Path.GetFileName(a.Path)));
            }
            //利用者が入力した任意項目情報
            string Nofumei = string.Empty;
            // The payer name is sent only when the view model allows editing it; otherwise Nofusya
            // is written empty.
            if (shinseivm.IsEditableNofuFurigana)
            {
                Nofumei = shinseivm.NofuJoho;
            }
            // bool.ToString yields "True" or "False" for the Validate and FenrobexValidate
            // attributes.
            string validateStr = isValidate.ToString();
            string fenrobexValidateStr = isFenrobexValidate.ToString();
            try
            {
                XDocument xl = new XDocument();
                XElement req = new XElement("CreateDataSetSession");
                xl.Add(req);
                var tenpufiles = new XElement("TenpuFiles");
                foreach (var attach in attaches)
                {
                    XElement ten = new XElement("TenpuFile", Path.GetFullPath(attach));
                    ten.Add(new XAttribute("DocumentType", "annex"));
                    tenpufiles.Add(ten);
                }
                // Only .bmp and .png files are listed, tagged "exfont". A failed copy is ignored,
                // and the entry still points at the original full path.
                foreach (var f in Directory.GetFiles(shinseivm.ShinseiCtx.ExtFontsFolder))
                {
                    if (Path.GetExtension(f) == ".bmp" || Path.GetExtension(f) == ".png")
                    {
                        try
                        {
                            File.Copy(f, Path.Combine(workDir, Path.GetFileName(f)));
                        }
                        catch
                        {
                        }
                        var ten = new XElement("TenpuFile", Path.GetFullPath(f));
                        ten.Add(new XAttribute("DocumentType", "exfont"));
                        tenpufiles.Add(ten);
                    }
                }
                if (File.Exists(shinseivm.ShinseiCtx.ExtFontsStgFile))
                {
                    XElement ten = new XElement("TenpuFile", shinseivm.ShinseiCtx.ExtFontsStgFile);
                    ten.Add(new XAttribute("DocumentType", "extfontset"));
                    tenpufiles.Add(ten);
                }
                var request = new XElement("Request",
                    new XElement("DataFile", Path.GetFileName(dst)),
                    tenpufiles,
                    new XElement("IndexInfo",
                    new XElement("TetsudukiID", tetsudukiId),
                    new XElement("Nofusya", Nofumei)));
                request.Add(new XAttribute("Validate", validateStr));
                request.Add(new XAttribute("FenrobexValidate", fenrobexValidateStr));

                // For a correction or withdrawal procedure, the data set carries the Shinsei
                // folder of the referenced earlier application. TetsudukiMei is searched for "補正"
                // (Hosei) first and then "取下" (Torisage).
                var ankenCtx = AnkenCtxManager.Instance.LoadAnkenInfoXml(shinseivm.ShinseiCtx.AnkenId.GetShinseiDataRootPath());
                if (ankenCtx != null)
                {
                    OLShinseiID gid = new OLShinseiID(ankenCtx.RefferId, ankenCtx.RefferHash, ankenCtx.RefferType);
                    if (gid != null)
                    {
                        string DataPath = Path.Combine(gid.GetShinseiDataRootPath(), "Shinsei");
                        if (ankenCtx.TetsudukiMei.Contains("補正"))
                        {
                            XElement att = new XElement("Hosei");
                            att.Add(new XElement("AttainmentPkgFolder", DataPath));
                            att.Add(new XElement("HoseiAddAnexFileFlag", "False"));
                            request.Add(att);
                        }
                        else if (ankenCtx.TetsudukiMei.Contains("取下"))
                        {
                            XElement att = new XElement("Torisage");
                            att.Add(new XElement("AttainmentPkgFolder", DataPath));
                            request.Add(att);
                        }
                    }
                }

                req.Add(request);

                var sess = Path.Combine(workDir, "CreateDataSetSession.xml");
                xl.Save(sess);
                using (Process proc = Process.Start(Path.Combine(AnkenUtility.Instance.StartupDirPath, "LTokinetShinseiCreator.exe"),
                                                            "/SessionFile=\"" + sess + "\""))
                {
                    // This blocks until the external program exits; the result is then read back
                    // from the same session file.
                    proc.WaitForExit();
                }
                //ここで結果取得

                xl = XDocument.Load(sess);
                var rs = xl.Descendants("Result");
                XElement rez = null;
                string errors = string.Empty;
                foreach (var r in rs)
                {
                    var res = r.Attribute("Status");
                    if (res != null)
                    {
                        if (res.Value.StartsWith("t", StringComparison.OrdinalIgnoreCase))
                        {
                            rez = r;
                            break;
                        }
                        else
                        {
                            if (r.Element("Errors") != null)
                            {
                                foreach (var x in r.Element("Errors").Elements("Error"))
                                {
                                    if (!string.IsNullOrEmpty(x.Value))
                                    {
                                        if (!string.IsNullOrEmpty(errors))
                                        {
                                            errors += "\n";
                                        }
                                        errors += "　・" + x.Value;
                                    }
                                }
                            }
                        }
                    }
                    break;
                }

                if (rez != null)
                {
                    // Success also requires the Shinsei folder to exist. A successful Status
                    // without that folder still returns false with an empty errorMessage.
                    string shinseiPath = Path.Combine(workDir, "Shinsei");
                    if (Directory.Exists(shinseiPath))
                    {
                        ShinseiDir = shinseiPath;
                        return true;
                    }
                }
                else
                {
                    errorMessage = errors;
                }
            }
            catch (Exception e)
            {
                // Exceptions are shown in a message box and end in false, leaving errorMessage
                // empty.
                System.Windows.MessageBox.Show("データセットの作成中にエラーが発生しました\n" + e.Message);
            }
            return false;
        }
    }
}
