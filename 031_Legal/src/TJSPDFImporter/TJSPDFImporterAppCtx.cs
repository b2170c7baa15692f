/*
 * Imports PDF files named by the requests in a session. For each request this context accepts, it
 * converts the PDF to HTML in a temp folder, passes both files to TJSDataPostProcessor and records
 * a result in the session. SessionFolder must be set before RunImporter. Subclasses pick the
 * requests through CheckSeikyuuCtx and the conversion kind through GetKubun; the base versions
 * accept nothing and return 0.
 */
using System;
using Legal.Util.PDF;
using Legal.ToukiJouhouService.DataModel;
using JalsaLia.Util.Logging;
using System.IO;

namespace Legal.TJSPDFImporter
{
    /// <summary>
    /// TJSPDFImporterのコンテキストです
    /// </summary>
    public abstract class TJSPDFImporterAppCtx
    {
        /// <summary>
        /// インターネットセッション識別フォルダ
        /// </summary>
        public TJSSeikyuuSessionFolder SessionFolder { get; set; }
        /// <summary>
        /// チェック
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public virtual bool CheckSeikyuuCtx(TJSSeikyuuCtx ctx)
        {
            return false;
        }
        /// <summary>
        /// 区分
        /// </summary>
        /// <returns></returns>
        public virtual int GetKubun()
        {
            return 0;
        }
        /// <summary>
        /// インポートを実行します
        /// </summary>
        public void RunImporter()
        {
            TJSSeikyuuSession sSession = SessionFolder.SeikyuuSession;
            // Results is replaced on each run, so it holds only the requests handled by this run.
            sSession.Results = new TJSSeikyuuCtxCollection();
            foreach (TJSSeikyuuCtx sCtx in sSession.Requests)
            {
                // A request is skipped with no result when the subclass rejects it or its path is
                // empty, not .pdf in any letter case, or missing.
                if (!CheckSeikyuuCtx(sCtx)) { continue; }
                if (string.IsNullOrEmpty(sCtx.ImportDataPath)) { continue; }
                if (Path.GetExtension(sCtx.ImportDataPath).ToLower() != ".pdf") { continue; }
                if (!File.Exists(sCtx.ImportDataPath)) { continue; }
                TJSSeikyuuCtx rCtx = sCtx.MakeClone();
                // The result is added as Error before processing, so any failure below leaves an
                // Error entry in the saved session.
                rCtx.State = TJSSeikyuuCtxState.Error;
                sSession.Results.Add(rCtx);
                //----------processing---------------------------
                string convTempFpath = Path.Combine(Path.GetTempPath(), "Legal\\TJS\\Convert");
                Directory.CreateDirectory(convTempFpath);
                // The temp file is named by the path string's hash code, so each import path maps
                // to one fixed name.
                string responseFPath = Path.Combine(convTempFpath, sCtx.ImportDataPath.GetHashCode().ToString());
                try
                {
                    try
                    {
                        PdfHtmlCreator.CreateToukiJohouHtml(GetKubun(), "", sCtx.ImportDataPath, responseFPath);
                        if (!File.Exists(responseFPath))
                        {
                            throw new Exception("PDFを解析できません");
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed conversion does not stop the request. The partial file is
                        // removed, and the post-processor still runs with an empty contents path
                        // and the original PDF.
                        Log.Write(ex);
                        if (File.Exists(responseFPath)) { File.Delete(responseFPath); }
                        responseFPath = string.Empty;
                    }
                    TJSDataPostProcessor postProcessor = new TJSDataPostProcessor()
                    {
                        SessionFolder = this.SessionFolder,
                        KeyInfoBag = rCtx.KeyInfoBag,
                    };
                    if (sCtx.FudousanJikou != null)
                    {
                        postProcessor.FudousanSeikyuuSyurui = sCtx.FudousanJikou.Syurui;
                    }
                    postProcessor.DownloadedContentsFilePath = responseFPath;
                    postProcessor.DownloadedPDFFilePath = sCtx.ImportDataPath;
                    postProcessor.SetResultContents();
                    rCtx.State = TJSSeikyuuCtxState.WellDone;
                    SessionFolder.SeikyuuSession.State = TJSSeikyuuCtxState.WellDone;
                    // The session is saved after each request, so earlier results are kept if a
                    // later one fails.
                    SessionFolder.SaveSeikyuuSession();
                }
                catch (Exception x)
                {
                    Log.Write(x);
                    SessionFolder.SaveSeikyuuSession();
                }
                finally
                {
                    // The converted temp file is removed whether processing succeeded or not.
                    if (!string.IsNullOrEmpty(responseFPath))
                    {
                        if (File.Exists(responseFPath)) File.Delete(responseFPath);
                    }
                }
                //----------*end--------------------------------
            }//foreach
        }
        private static ILog Log = Logger.GetLog(typeof(TJSPDFImporterAppCtx));
    }
}
