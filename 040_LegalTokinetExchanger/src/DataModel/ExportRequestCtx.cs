/*
 * Runs an export driven by an XML session file and writes the outcome back into that file. Load
 * reads each Request element into AnkenSessionItem objects. Run hands those items to
 * AnkenExporter, copies the zip it produces to a path the user picks in a save dialog, and records
 * success in _status. Save then rebuilds the Results section of the same session file, using
 * _Result, the chosen zip path and copies of the requests. Save must follow Run, because State is
 * 0 only after Run has produced a saved zip.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.IO;

using Legal.Tokinet.Exchanger.DataModel.Exchange;

namespace Legal.Tokinet.Exchanger.DataModel
{
    public class ExportRequestCtx
    {
        private string _localworkdir = string.Empty;
        /// <summary>
        /// Folder where AnkenExporter writes its intermediate zip under a GUID-based name.
        /// </summary>
        public string LocalWorkDir
        {
            get
            {
                return _localworkdir;
            }

            set
            {
                _localworkdir = value;
            }
        }

        /// <summary>
        /// Stays -1 until Run copies the zip to the user's chosen path; Save reads it only through
        /// _Result.
        /// </summary>
        private int _status = -1;

        private string _workPath = string.Empty;
        public string WorkPath
        {
            get
            {
                return _workPath;
            }

            set
            {
                _workPath = value;
            }
        }

        private string _sessionfile= string.Empty;
        /// <summary>
        /// XML file with an ExportSession root and Request elements; Load reads it and Save
        /// rewrites it in place.
        /// </summary>
        public string SessionFile
        {
            get
            {
                return _sessionfile;
            }
            set
            {
                _sessionfile = value;
            }
        }

        private List<AnkenSessionItem> _items = new List<AnkenSessionItem>();
        /// <summary>
        /// If this list is empty when Run starts, Run fills it from SessionFile; items set by the
        /// caller are used as they are.
        /// </summary>
        public List<AnkenSessionItem> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }
        private string _outputzippath= string.Empty;
        public string OutputZipPath
        {
            get
            {
                return _outputzippath;
            }
            set
            {
                _outputzippath = value;
            }
        }

        /// <summary>
        /// Evaluates to 0 only when Run succeeded, a target path is set and that file still exists.
        /// For example, if the saved zip was deleted after Run, this returns -1.
        /// </summary>
        private int _Result
        {
            get
            {
                if ((_status == 0) && !string.IsNullOrEmpty(_outputzippath) && System.IO.File.Exists(_outputzippath))
                {
                    return 0;
                }
                return -1;
            }
        }
        
        public void Run()
        {
            AnkenExporter exp = new AnkenExporter();
            // Load appends to the list without clearing it, so it is called only when nothing has
            // been supplied.
            if (Items.Count == 0)
            {
                Load();
            }
            foreach (AnkenSessionItem session in Items)
            {
                // The subject is filled in before each item reaches the exporter, so every
                // exported item has a Kemmei.
                session.GenerateKemmei();
                exp.AddExportAnkenItem(session);
            }
            // Format "N" gives 32 hex digits without hyphens, so each run writes a fresh file name
            // in LocalWorkDir.
            exp.OutputZipPath = System.IO.Path.Combine(LocalWorkDir, Guid.NewGuid().ToString("N") + ".zip");
            if (exp.Run() != 0)
            {
                // On exporter failure Run stops here, and OutputZipPath keeps its previous value.
                _status = -1;
                return;
            }

            {//保存
                // The exporter's zip is first copied to a GUID-named file under the system temp
                // folder. If the exporter produced no file, nothing is copied; the later File.Copy
                // then throws inside the try, and the status becomes -1.
                string tempzipPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
                if (System.IO.File.Exists(exp.OutputZipPath))
                {
                    // This copy is outside any try, so an exception here propagates out of Run.
                    System.IO.File.Copy(exp.OutputZipPath, tempzipPath);
                }

                // Prompts the user, starting in the Personal folder; a cancelled dialog returns an
                // empty string and leads to status -1.
                OutputZipPath = GetSaveZipPath(Environment.GetFolderPath(Environment.SpecialFolder.Personal));

                if (!string.IsNullOrEmpty(exp.OutputZipPath) && !string.IsNullOrEmpty(OutputZipPath))
                {
                    try
                    {
                        // File.Copy without an overwrite flag fails if the target exists, so any
                        // existing file is deleted first.
                        if (File.Exists(OutputZipPath))
                        {
                            File.Delete(OutputZipPath);
                        }
                        File.Copy(tempzipPath, OutputZipPath);
                        _status = 0;
                    }
                    catch
                    {
                        _status = -1;
                    }
                }
                else
                {
                    _status = -1;
                }

                // The temp copy is removed on every path that reaches this point, whether the save
                // succeeded or not.
                if (System.IO.File.Exists(tempzipPath))
                {
                    System.IO.File.Delete(tempzipPath);
                }

            }
        }

        /// <summary>
        /// Shows a Windows Forms save dialog with a default zip name and a zip filter, and it asks
        /// before overwriting a file. Returns the chosen path, or an empty string on cancel or on
        /// any exception.
        /// </summary>
        private string GetSaveZipPath(string defaultfolder)
        {
            try
            {
                //保存ダイアログ
                System.Windows.Forms.SaveFileDialog svDlg = new System.Windows.Forms.SaveFileDialog();
                svDlg.Title = "出力ファイル名を指定してください";
                svDlg.InitialDirectory = defaultfolder;
                svDlg.FileName = @"外部出力.zip";
                svDlg.Filter = "ZIPファイル(*.zip)|*.zip";
                svDlg.AddExtension = true;
                svDlg.OverwritePrompt = true;
                if (svDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return svDlg.FileName;
                }

            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns -1 without reading anything when no session file is set; otherwise returns 0.
        /// Exceptions from opening or parsing the file propagate to the caller.
        /// </summary>
        public long Load()
        {
            if (string.IsNullOrEmpty(_sessionfile))
            {
                return -1;
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(_sessionfile);
            // GetElementsByTagName searches the whole document, so Request elements at any depth
            // become items, in document order.
            XmlNodeList nodes = doc.GetElementsByTagName("Request");
            foreach (XmlElement elm in nodes)
            {
                _items.Add(new AnkenSessionItem
                {
                    AnkenFolder = GetNodeValue(elm, "AnkenFolder")
                    ,
                    Kemmei = GetNodeValue(elm, "Kemmei")
                   ,GenerateCategory = GetNodeValue(elm, "GenerateCategory")
                   , CategoryID = GetNodeValue(elm, "CategoryID")
                   , AnkenMei = GetNodeValue(elm, "AnkenMei")
                });
            }
            doc = null;
            return 0;
        }
        /// <summary>
        /// Evaluates the XPath relative to node and returns the text of the first match. A null
        /// node or a missing child gives an empty string, so absent fields load as empty.
        /// </summary>
        private string GetNodeValue(XmlNode node, string xpath)
        {
            if ((node == null))
            {
                return string.Empty;
            }
            if (node.SelectSingleNode(xpath) != null)
            {
                return node.SelectSingleNode(xpath).InnerText;
            }
            return string.Empty;
        }        

        /// <summary>
        /// Rebuilds the Results element under the first ExportSession element and returns the same
        /// code it writes into State. If any step throws, for example because ExportSession is
        /// missing, it returns -1.
        /// </summary>
        public int Save()
        {
            try
            {
                int result = _Result;
                //書き込む
                XmlDocument doc = new XmlDocument();
                doc.Load(_sessionfile);
                XmlNode rootnode = doc.GetElementsByTagName("ExportSession")[0];
                if (rootnode.SelectSingleNode("Results") != null)
                {
                    try
                    {
                        // The old Results element is removed and the file saved at once; errors in
                        // this step are ignored. If a later step throws, the file is left without
                        // any Results element.
                        rootnode.RemoveChild(rootnode.SelectSingleNode("Results"));
                        doc.Save(_sessionfile);
                    }
                    catch
                    {
                    }
                }
                XmlNode resnode = rootnode.AppendChild(doc.CreateElement("Results"));
                XmlNode itemnode = resnode.AppendChild(doc.CreateElement("State"));
                itemnode.InnerText = result.ToString();
                itemnode = resnode.AppendChild(doc.CreateElement("ZipPath"));
                itemnode.InnerText= _outputzippath;
                // Each Request gets a Result entry holding clones of all its child nodes, so the
                // result section mirrors the request fields.
                foreach (XmlNode reqnode in doc.GetElementsByTagName("Request"))
                { 
                    XmlNode resultnode = resnode.AppendChild(doc.CreateElement("Result"));
                    foreach (XmlNode n in reqnode.ChildNodes)
                    {
                        resultnode.AppendChild(n.Clone());
                    }
                }
                // An empty Errors element is always written; nothing here fills it.
                resnode.AppendChild(doc.CreateElement("Errors"));
                doc.Save(_sessionfile);
                return result;
            }
            catch
            {
                return -1;
            }

        }
    }
}
