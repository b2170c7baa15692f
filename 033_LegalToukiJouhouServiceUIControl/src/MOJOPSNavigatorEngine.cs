/*
 * Drives a WinForms browser through a multi-page request site. Each time a page finishes loading
 * during a navigation, DoAuto picks the next command for that page type and posts it to the
 * navigator control. On the confirmation page it raises a start event that can cancel the request.
 * The download step attaches a lazily created InformerDownloadManager to the browser. When its
 * session completes, the downloaded file is copied, converted to an informer file in the temp
 * folder, and the result is reported to the base class. Failures at any step end the navigation
 * with a reason and message.
 */
using System;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc;
using JalsaLia.Util.Logging;
using JalsaLia.Util.IO;
using System.Windows.Forms;
using System.IO;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    internal class MOJOPSNavigatorEngine : NavigatorEngineBase, IMOJOPSNavigatorEngine
    {
        /// <summary>
        /// Created on first use of DownloadManager and then reused for the engine's lifetime.
        /// </summary>
        private InformerDownloadManager _dlMgr;

        public MOJOPSNavigatorEngine(ITJSNavigatorControl naviCtrl)
            :base(naviCtrl)
        {
        }

        /// <summary>
        /// The browser starts on an empty page rather than a site address.
        /// </summary>
        public override string GetInitSiteUrl()
        {
            return "about:blank";
        }

        protected override void OnStartNavigation()
        {
            base.OnStartNavigation();
            // Loads the current request's location context into SyozaiResolver when navigation
            // starts, so DoAuto's later GetPrefectureName call works from this request's data.
            this.SyozaiResolver.SetSyozaiCtx(this.CurrentSeikyuuCtx.FudousanJikou.SyozaiCtx);
        }

        protected override void OnWebSiteDocCompleted(ITJSWebDoc previousDoc)
        {
            // Only pages that complete while a navigation is in progress advance the automation.
            if (this.InNavigation)
            {
                DoAuto();
            }
        }

        private void DoAuto()
        {
            if(this.CurrentWebDoc == null)
            {
                return;
            }
            // Stays null for page types with no case below; nothing is then posted, and the engine
            // waits for the next completed page.
            ITJSCmd tjsCmd = null;
            try
            {
                switch(this.CurrentWebDoc.WebDocType)
                {
                    case TJSWebDocType.MOJOPSWdEntrance:
                        tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.MOJOPSMoveToInputForm, null);
                        break;
                    case TJSWebDocType.MOJOPSWdImmInput:
                        var syozaiInput = (ITJSWebDocFudousanSeikyuuInput)this.CurrentWebDoc;
                        // On the first pass no location is selected, so the prefecture is chosen
                        // from SyozaiResolver; when the page completes again with a selection
                        // made, the engine moves on to the confirmation step with the request
                        // details.
                        if(syozaiInput.IsSyozaiSelected())
                        {
                            tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.MoveToSeikyuuJikouKakunin, this.CurrentSeikyuuCtx.FudousanJikou);
                        }
                        else
                        {
                            tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SelectPrefecture, SyozaiResolver.GetPrefectureName());
                        }
                        break;
                    case TJSWebDocType.TJWdFudousanSyozaiSentaku:
                    case TJSWebDocType.TJWdYamachiKouchibanSentaku:
                        // Location choice pages are handled entirely by ResolveSyozaiLinkPage, so
                        // the method returns without posting a command.
                        ResolveSyozaiLinkPage();
                        return;
                    case TJSWebDocType.MOJOPSWdImmKakunin:
                        var imm = (ITJSWebDocFudousanSeikyuuKakunin)this.CurrentWebDoc;
                        // Stores the form data shown on the confirmation page through
                        // SetSeikyuuKakuninFormData before the submit command is built.
                        this.SetSeikyuuKakuninFormData(imm.GetKakuninFormData());
                        tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SubmitSeikyuu, null);

                        var args = new TJSSeikyuuStartEventArgs();
                        // Listeners see the request before it is posted; setting Cancel ends the
                        // navigation with CancelSeikyuu and discards the submit command that was
                        // already built.
                        this.OnTJSSeikyuuStart(args);
                        if (args.Cancel == true)
                        {
                            this.FinishNavigation(new TJSNavigationFinishedEventArgs(TJSNavigationFinishReason.CancelSeikyuu, "請求がキャンセルされました"));
                            tjsCmd = null;
                            return;
                        }
                        break;
                }
            }catch(TJSNavigationException ee){
                Log.Write(ee);
                this.FinishNavigation(new TJSNavigationFinishedEventArgs(ee.Reason, ee.Message));
                return;
            }catch(Exception e){
                Log.Write(e);
                this.FinishNavigation(new TJSNavigationFinishedEventArgs(TJSNavigationFinishReason.SaveFail, e.Message));
                return;
            }
            if (tjsCmd != null)
            {
                // Each page yields at most one command; the chain continues when the next page
                // completes and OnWebSiteDocCompleted calls DoAuto again.
                this.NavigatorControl.PostExecuteCmd(tjsCmd);
            }

        }

        /// <summary>
        /// Creating the manager and subscribing in one place means the completion handler is
        /// attached only once, however many downloads reuse the manager.
        /// </summary>
        private InformerDownloadManager DownloadManager
        {
            get
            {
                if (this._dlMgr == null)
                {
                    this._dlMgr = new InformerDownloadManager();
                    this._dlMgr.InformerDownloadCompleted += new EventHandler<InformerDownloadCompletedEventArgs>(_dlMgr_InformerDownloadCompleted);
                }
                return this._dlMgr;
            }
        }

        /// <summary>
        /// Runs when the download session stops. A non-zero ResultCode reports SaveFail with the
        /// session's error text; otherwise the file is copied, the temporary download removed and
        /// the copy converted. It calls base.OnTJSContentsDownloaded directly because this class's
        /// override drops Success results.
        /// </summary>
        private void _dlMgr_InformerDownloadCompleted(object sender, InformerDownloadCompletedEventArgs e)
        {
            TJSNavigationFinishReason reason = TJSNavigationFinishReason.SaveFail;
            string msg = string.Empty;
            if (e.Session.ResultCode != 0)
            {
                msg = "ダウンロード失敗：" + e.Session.ErrorText;

            }
            else
            {
                try
                {
                    try
                    {
                        // Directory creation errors are ignored; if the directory is still
                        // missing, File.Copy throws and the outer catch reports SaveFail.
                        var dir = Path.GetDirectoryName(this.DownloadedContentsFilePath);
                        if(Directory.Exists(dir) == false)
                        {
                            Directory.CreateDirectory(dir);
                        }
                    }
                    catch
                    {
                    }
                    // テーブル情報形式を、インフォーマー形式に変換
                    File.Copy(e.Session.DownloadedFilePath, this.DownloadedContentsFilePath);
                    // Removing the temporary download is best effort; a failure here does not
                    // change the result.
                    try
                    {
                        File.Delete(e.Session.DownloadedFilePath);
                    }
                    catch
                    {
                    }
                    // The path is stored before conversion, so InformerfFilePath is set even when
                    // the conversion then throws.
                    this._informerFilePath = MakeInformerFullPath();
                    FenrobexInoformerUtil.ConvertTalbeInformerToInformerF(this.DownloadedContentsFilePath, this._informerFilePath);

                    reason = TJSNavigationFinishReason.Success;
                }
                catch(Exception ee)
                {
                    msg = "ダウンロードエラー：" + ee.Message;
                    reason = TJSNavigationFinishReason.SaveFail;
                }
            }
            base.OnTJSContentsDownloaded(reason, msg);
        }

        private string MakeInformerFullPath()
        {
            return Path.Combine( Path.GetTempPath(), MakeInformerFileName());
        }

        private string MakeInformerFileName()
        {
            // The year is padded to four digits and every other part to two, giving informerf
            // followed by fourteen digits and .tmp; the resolution is one second.
            var n = DateTime.Now;
            var ret = string.Format("informerf{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}.tmp",
                n.Year, n.Month, n.Day, n.Hour, n.Minute, n.Second);
            return ret;
        }

        protected override void HandleTJSContentsDownloadedEvent(TJSContentsDownloadedEventArgs e)
        {
            try
            {
                // MOJOPSWdDownloadPage is initialised from a WinForms HtmlDocument, so any other
                // implementation becomes an exception that ends the navigation with SaveFail.
                var windowsFormsDoc = e.Contents.GetWindowsFormsHtmlDocumentImplementation() as HtmlDocument;
                if (windowsFormsDoc == null)
                {
                    throw new Exception("ダウンロード情報ページが取得できませんでした");
                }
                var downloadPage = new MOJOPSWdDownloadPage();
                downloadPage.Init(windowsFormsDoc);
                ITJSCmd tjsCmd = downloadPage.GetCmd(TJSCmdType.MOJOPSDoDownload, null);
                if (tjsCmd == null)
                {
                    throw new Exception("ダウンロード情報が取得できません");
                }
                // The manager is attached before the command runs, so the download it starts is
                // handled by InformerDownloadSession and ends in _dlMgr_InformerDownloadCompleted.
                e.Browser.DownloadManager = this.DownloadManager;
                tjsCmd.Execute();
                TJSNavigationFinishReason reason = TJSNavigationFinishReason.Success;
                string msg = "ダウンロード開始";
                // Reporting Success here reaches this class's override, which ignores it; the real
                // result comes later from the download completion handler.
                this.OnTJSContentsDownloaded(reason, msg);
            }catch (TJSNavigationException ee){
                Log.Write(ee);
                this.FinishNavigation(new TJSNavigationFinishedEventArgs(ee.Reason, ee.Message));
            }
            catch(Exception ee)
            {
                Log.Write(ee);
                this.FinishNavigation(new TJSNavigationFinishedEventArgs(TJSNavigationFinishReason.SaveFail, ee.Message));
            }
        }

        protected override void OnTJSContentsDownloaded(TJSNavigationFinishReason reason, string msg)
        {
            // Success is swallowed so that only failures reach the base class through this path;
            // the completion handler calls the base method itself to report the final success.
            if (reason == TJSNavigationFinishReason.Success)
            {
                // なにもしない
                return;
            }
            else
            {
                base.OnTJSContentsDownloaded(reason, msg);
            }
        }

        private string _informerFilePath = string.Empty;
        /// <summary>
        /// Path of the converted informer file; it stays empty until a download completes without
        /// error and reaches the conversion step.
        /// </summary>
        public string InformerfFilePath
        {
            get
            {
                return this._informerFilePath;
            }
        }
        private static readonly ILog Log = Logger.GetLog(typeof(MOJOPSNavigatorEngine));
    }
}
