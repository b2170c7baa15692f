/*
 * Prints WPF FixedDocument and FlowDocument content by one of two routes: the normal WPF print
 * path, or a route that writes the document to a temporary XPS file and passes that file to a
 * separate XpsPrintDocument.exe process. IsWin7sp1 chooses the route. An XML file in the temp
 * folder can force either choice; otherwise OS version 6.1 with a service pack, or version 6.2,
 * selects the external route. That route serializes the document and, when a debug marker file
 * exists, asks for confirmation first. It then starts the helper with the file path and an
 * optional printer name, waits for it to exit and deletes the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Windows.Markup;
using System.Printing;
using System.Windows;
using System.IO.Packaging;
using System.Diagnostics;
using JalsaLia.UI.Core.Util;
using System.Windows.Xps.Serialization;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Reflection;

namespace JalsaLia.UI.Core.Util
{
    /// <summary>
    /// UIオブジェクトから印刷をしたときに出力されるXPSファイルプリンタドライバの不具合を回避するために、デフォルトのプリンタドライバでを呼び出さずに印刷を行うメソッドを定義したクラスです。
    /// </summary>
    public class PrintDocumentForWin7
    {
        #region Singleton Pattern

        /// <summary>
        /// Each access builds a new object, so a PrinterName set on one result of Instance is not
        /// seen on the next.
        /// </summary>
        public static PrintDocumentForWin7 Instance
        {
            get { return new PrintDocumentForWin7(); }
        }

        #endregion

        #region Interfaces
        /// <summary>
        /// Passed to PrintDialog.PrintDocument as the print job description.
        /// </summary>
        public string ObjectName
        {
            get { return "LglPrintDocument"; }
        }

        #endregion


        #region Private Members
        /// <summary>
        /// 印刷を行うプリンタ名
        /// </summary>
        private string _printerName =string.Empty;

        public string PrinterName
        {
            get
            {
                return _printerName;

            }
            set
            {
                this._printerName = value;
            }
        }

        /// <summary>
        /// OSがWindows7かどうかを取得します。
        /// </summary>
        public bool IsWin7sp1
        {
            get
            {
                // This is the override file. An element named no_xpsprint anywhere in it forces
                // false and xpsprint forces true, with no_xpsprint checked first. A file that
                // cannot be loaded or parsed is ignored, and the OS check decides.
                string userfolder = Path.Combine(Path.GetTempPath(), "Legal");
                userfolder = Path.Combine(userfolder, "xpsPrintDocument.xml");
                if (File.Exists(userfolder))
                {
                    try
                    {
                        XDocument userConfig = XDocument.Load(userfolder);
                        if (userConfig != null)
                        {
                            if (userConfig.Descendants("no_xpsprint").Count() > 0) return false;
                            if (userConfig.Descendants("xpsprint").Count() > 0) return true;
                        }
                    }
                    catch { }
                }

                // windows7またはwindows7-sp1で印刷を処理する
                if (System.Environment.OSVersion.Version.Major == 6 &&
                    System.Environment.OSVersion.Version.Minor == 1)
                {
                    // Version 6.1 counts only when the service pack string is non-empty; without a
                    // service pack the property returns false.
                    if (!string.IsNullOrEmpty(System.Environment.OSVersion.ServicePack.ToLower())) return true;
                }
                else if (System.Environment.OSVersion.Version.Major == 6 &&
                   System.Environment.OSVersion.Version.Minor == 2)
                {
                    // Windows8でも可能性があるので同様に処理する
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// XPSファイルを直接印刷する
        /// </summary>
        /// <param name="xpsPath"></param>
        private void PrintXPSForWin7sp1(string xpsPath)
        {
            try
            {
                string exePath = GetApplicationExePath();
                // The helper is looked for in the same folder as this assembly's file. If it is
                // not there, Process.Start throws, the catch below drops the error, and nothing
                // prints.
                exePath = Path.Combine(Path.GetDirectoryName(exePath), "XpsPrintDocument.exe");

                if (File.Exists(xpsPath))
                {
                    string arg = string.Empty;
                    arg = QuoteArgument(xpsPath);

                    // Without a printer name the helper receives only the quoted file path.
                    if (!string.IsNullOrEmpty(_printerName)) arg += " " + QuoteArgument(_printerName);
                    Process p = Process.Start(exePath, arg);
                    // Blocking here keeps the XPS file in place until the helper exits, since the
                    // callers delete the file as soon as this returns.
                    p.WaitForExit();

                }

            }
            catch { }
        }

        /// <summary>
        /// コマンドライン引数として安全に渡せるように値を引用符で囲む
        /// </summary>
        private static string QuoteArgument(string value)
        {
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            // Backslashes are counted and written only once the next character is known, following
            // Windows argument parsing. Before a quote they are doubled plus one; elsewhere they
            // are kept as they are. For example, C:\a\ becomes "C:\a\\": the trailing backslash is
            // doubled so it does not escape the closing quote. Likewise a"b becomes "a\"b".
            foreach (char c in value)
            {
                if (c == '\\') { backslashes++; continue; }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(c);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2).Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// 起動しているexe名を取得する
        /// </summary>
        /// <returns></returns>
        private string GetApplicationExePath()
        {
            return Assembly.GetExecutingAssembly().Location;
        }
        /// <summary>
        /// デバッグモードであるかどうかを判定するプロパティです
        /// </summary>
        private bool IsDebug
        {
            get
            {
                // Debug mode is on whenever this marker file exists. Its only effect is a
                // confirmation box before the helper is started.
                if (File.Exists(@"c:\Legal\PrintDocumentDebug.dat")) return true;
                return false;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// 指定されたFixedDocumetntを現在のデフォルトプリンタで印刷します ※プレビューには使用できません
        /// </summary>
        /// <param name="doc">印刷対象となるFixedDocument</param>
        public void PrintFixedDocument(FixedDocument doc)
        {

            if (IsWin7sp1)
            {
                // A GUID file name keeps separate print jobs from colliding in the temp folder.
                string xpsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".xps");
                // The package and XpsDocument are disposed before printing, so the file is
                // complete on disk when the helper opens it.
                using (Package package = System.IO.Packaging.Package.Open(xpsPath, FileMode.Create))
                {
                    using (XpsDocument xpsDoc = new XpsDocument(package, System.IO.Packaging.CompressionOption.Normal))
                    {
                        XpsDocumentWriter xpsWriter = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
                        xpsWriter.Write(doc);
                    }
                }


                if (IsDebug)
                {
                    if (MessageBox.Show("print?" + xpsPath, "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        PrintXPSForWin7sp1(xpsPath);
                    }
                }
                else
                {
                    PrintXPSForWin7sp1(xpsPath);
                }


                // PrintXPSForWin7sp1 swallows its own errors, so this cleanup still runs when the
                // helper could not be started.
                if (File.Exists(xpsPath))
                {
                    File.Delete(xpsPath);
                }
            }
            else
            {
                LocalPrintServer pserver = new LocalPrintServer();
                PrintQueue pq = pserver.DefaultPrintQueue;
                PrintDocumentImageableArea area = null;
                // This static overload shows a print dialog for choosing the printer. A null
                // writer, as when the dialog is cancelled, means nothing is printed.
                XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(ref area);
                if (writer != null)
                {
                    writer.Write(doc);
                }
            }
        }
        
        /// <summary>
        /// 指定されたFlowDocumentを印刷する
        /// </summary>
        /// <param name="doc"></param>
        public void PrintFlowDocument(FlowDocument doc,bool bSetPaginator)
        {
            try
            {
                PrintDialog pd = new PrintDialog();
                if (pd.ShowDialog() == true)
                {
                    DocumentPaginator paginator = ((IDocumentPaginatorSource)doc).DocumentPaginator;
                    if (bSetPaginator)
                    {
                        // The page size comes from the ticket chosen in the dialog, in 1/96-inch
                        // units. The column width is the page width minus the 70+70 side margins,
                        // so a page 816 wide gives a column of 676 and the text fills a single
                        // column.
                        Size pagesize = new Size(pd.PrintTicket.PageMediaSize.Width.Value, pd.PrintTicket.PageMediaSize.Height.Value);
                        Thickness docMargin = new Thickness(70, 70, 70, 70);
                        doc.ColumnWidth = pagesize.Width - (docMargin.Left + docMargin.Right);
                        paginator = new Legal.TJBView.Material.DocumentPaginatorWrapper(paginator, pagesize, docMargin  );
                    }
                    // The external route returns false when it does not apply or fails, and the
                    // dialog then prints the same paginator normally.
                    if (!this.PrintFlowDocumentForWin7(doc, pd.PrintQueue, paginator))
                    {
                        pd.PrintDocument(paginator, this.ObjectName);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("印刷中にエラーが発生しました。\n\n" + ex.Message);
            }

        }
       /// <summary>
       /// windows7でFlowDocumentを印刷する処理
       /// </summary>
       /// <param name="doc"></param>
       /// <param name="printQueue"></param>
       /// <returns></returns>
        public bool PrintFlowDocumentForWin7(FlowDocument doc, System.Printing.PrintQueue printQueue, DocumentPaginator paginator)
        {
            try
            {
                //windows7かどうか。
                if (IsWin7sp1)
                {
                    // Stored so that the helper is given the printer chosen in the dialog.
                    this.PrinterName = printQueue.FullName;
                    //Windows7_SP1ではXPSDocumentWiterの不具合回避で直接XPSファイルを印刷する
                    string tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".xps");
                    using (Package package = System.IO.Packaging.Package.Open(tempFile, FileMode.Create))
                    {
                        using (XpsDocument xpsDoc = new XpsDocument(package, System.IO.Packaging.CompressionOption.Normal))
                        {
                            XpsSerializationManager serializeMan = new XpsSerializationManager(new XpsPackagingPolicy(xpsDoc), false);
                            // The paginator is serialized rather than doc, so any page size and
                            // margin wrapper built by the caller is kept.
                            serializeMan.SaveAsXaml(paginator);
                        }
                    }
                    if (IsDebug)
                    {
                        if (MessageBox.Show("print?" + tempFile, "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            PrintXPSForWin7sp1(tempFile);
                        }
                    }
                    else
                    {
                        PrintXPSForWin7sp1(tempFile);
                    }

                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }
                    // True is returned once the helper route has run, whatever the helper's
                    // outcome, because PrintXPSForWin7sp1 swallows its errors.
                    return true;
                }
            }
            catch { }

            // Reached when the route does not apply or when an exception occurred, for example
            // during serialization; the caller then prints through the dialog.
            return false;

        }

        /// <summary>
        /// XPSファイルを印刷。
        /// </summary>
        /// <param name="path"></param>
        public void PrintXps(string path)
        {
            // There is no OS check here. The file goes straight to the helper, together with
            // PrinterName if a caller set it.
            this.PrintXPSForWin7sp1(path);
        }
        #endregion
    }
}
