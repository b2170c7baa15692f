/*
 * Opens a preview of one application's data, either by handing its XML file to the shell or by
 * copying its folder into a fresh temporary folder and running a viewer whose exit code becomes
 * the result. Show picks between the two paths using the context's IsDirect flag. Both paths load
 * the case info, choose the source folder from the case status, and swallow every exception,
 * returning Closed. ShowTantaiPreview skips the case lookup and builds the view folder from a
 * given folder plus the latest form folder for the procedure id.
 */
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.Util.Logging;
using Legal.Tokinet.Anken;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using Legal.Tokinet.ToukiOnline.ShinseiEditor;
using JalsaLia.Util.IO;
using System;
using System.IO;

namespace Legal.Tokinet.ToukiOnline
{
    public class PreviewManager
    {
        private static ILog Log = Logger.GetLog(typeof(PreviewManager));
        /// <summary>
        /// Filled on the first read of Instance; every later read returns the same object.
        /// </summary>
        private static PreviewManager _instance = null;
        public static PreviewManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PreviewManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// IsDirect true goes to ShowDirect, which never waits for the user; false goes to
        /// ShowExApps, which blocks until the viewer returns.
        /// </summary>
        public AnkenPreviewResult Show(PreviewCtx previewCtx)
        {
            if (previewCtx.IsDirect)
            {
                return ShowDirect(previewCtx);
            }
            else
            {
                return ShowExApps(previewCtx);
            }
        }


        /// <summary>
        /// Returns Closed on every path: after starting the file, when no file is found, and when
        /// an exception is swallowed.
        /// </summary>
        public AnkenPreviewResult ShowDirect(PreviewCtx pCtx)
        {
            String tempPath = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
            // Format "N" gives 32 hex digits without hyphens, so each call gets its own subfolder
            // of the temp folder.
            String viewFolder = System.IO.Path.Combine(tempPath, System.Guid.NewGuid().ToString("N"));

            try
            {
                if (!Directory.Exists(viewFolder))
                {
                    Directory.CreateDirectory(viewFolder);
                }

                // 再プレビュー対象の申請ファイルのパスを求める
                AnkenCtx ctx = AnkenCtxManager.Instance.LoadAnkenInfoXml(pCtx.AnkenId.GetShinseiDataRootPath());
                // Stays empty when the case info can't be loaded or its status is neither
                // SakuseiChuu nor SakuseiZumi, which skips the file lookup below.
                String shinseiFolder = string.Empty;
                if (ctx != null)
                {
                    ShinseiEditCtx shinseiCtx = new ShinseiEditCtx();
                    shinseiCtx.SetAnkenFolderPath(pCtx.AnkenId.GetShinseiDataRootPath());
                    // SakuseiChuu reads from LglShinseiFolder and SakuseiZumi from ShinseiFolder,
                    // both resolved from the case root set on the line above.
                    switch (ctx.Status)
                    {
                        case AnkenStatus.SakuseiChuu:
                            shinseiFolder = shinseiCtx.LglShinseiFolder;
                            break;
                        case AnkenStatus.SakuseiZumi:
                            shinseiFolder = shinseiCtx.ShinseiFolder;
                            break;
                        default:
                            // 作成中/作成完了以外は?
                            break;
                    }
                }
                if (!String.IsNullOrEmpty(shinseiFolder))
                {
                    // The file is named after the procedure id, so id T opens T.xml inside the
                    // chosen folder.
                    String filePath = Path.Combine(shinseiFolder, pCtx.TetsudukiId + ".xml");
                    if ( File.Exists(filePath))
                    {
                        // Opens the file with whatever program the shell associates with it; the
                        // call returns once that process is started.
                        System.Diagnostics.Process.Start(filePath);
                        // 出力ファイル時点では閉じた扱い
                        return AnkenPreviewResult.Closed;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Nothing is written into the view folder in this method, so the recursive delete
                // only removes the empty folder; a failed delete is ignored.
                if (Directory.Exists(viewFolder))
                {
                    try
                    {
                        Directory.Delete(viewFolder, true);
                    }
                    catch
                    {
                    }
                }
            }

            return AnkenPreviewResult.Closed;
        }



        /// <summary>
        /// Copies the application folder into viewFolder\Shinsei and runs the viewer on viewFolder,
        /// so the viewer never works on the case's own files.
        /// </summary>
        public AnkenPreviewResult ShowExApps(PreviewCtx pCtx)
        {
            String tempPath = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
            String viewFolder = System.IO.Path.Combine(tempPath, System.Guid.NewGuid().ToString("N"));

            try
            {
                if (!Directory.Exists(viewFolder))
                {
                    Directory.CreateDirectory(viewFolder);
                }

                // 再プレビュー対象の申請ファイルのパスを求める
                AnkenCtx ctx = AnkenCtxManager.Instance.LoadAnkenInfoXml(pCtx.AnkenId.GetShinseiDataRootPath());
                String shinseiFolder = string.Empty;
                if (ctx != null)
                {
                    ShinseiEditCtx shinseiCtx = new ShinseiEditCtx();
                    shinseiCtx.SetAnkenFolderPath(pCtx.AnkenId.GetShinseiDataRootPath());
                    switch (ctx.Status)
                    {
                        case AnkenStatus.SakuseiChuu:
                            shinseiFolder = shinseiCtx.LglShinseiFolder;
                            // In SakuseiChuu the external-font folder is copied into
                            // LglShinseiFolder before that folder is copied for viewing, so the
                            // view copy includes those files.
                            String shinseiGaijiFolder = shinseiCtx.ExtFontsFolder;
                            if (Directory.Exists(shinseiGaijiFolder))
                            {
                                // 外字ファイルが存在する場合は申請データからは削除させたく無いので、地フォルダの最新の場合、外字ファイルを申請データからコピーしておく
                                IOUtils.CopyDirectory(shinseiGaijiFolder, shinseiFolder);
                            }
                            break;
                        case AnkenStatus.SakuseiZumi:
                            shinseiFolder = shinseiCtx.ShinseiFolder;
                            break;
                        default:
                            // 作成中/作成完了以外は?
                            break;
                    }
                }
                if (!String.IsNullOrEmpty(shinseiFolder))
                {
                    // The viewer is given viewFolder as its case folder and expects the data in
                    // the Shinsei subfolder created here.
                    String viewShinseiFolder = System.IO.Path.Combine(viewFolder, "Shinsei");
                    if (!Directory.Exists(viewShinseiFolder))
                    {
                        Directory.CreateDirectory(viewShinseiFolder);
                    }

                    IOUtils.CopyDirectory(shinseiFolder, viewShinseiFolder);

                    // Stays empty when ViewMode is neither Creating nor ShoriJokyo.
                    String viewMode = string.Empty;
                    switch (pCtx.ViewMode)
                    {
                        case AnkenPreviewMode.Creating:
                            viewMode = "Creating";
                            break;
                        case AnkenPreviewMode.ShoriJokyo:
                            viewMode = "ShoriJokyo";
                            break;
                    }

                    // The session carries a single request pointing at the temporary copy, with
                    // the procedure name taken from the loaded case info.
                    AnkenSession session = new AnkenSession();
                    session.Requests.Add(new AnkenRequest()
                    {
                        AnkenFolder = viewFolder,
                        TetsudukiMei = ctx.TetsudukiMei,
                    });

                    IAnkenAppCtx appCtx = new AnkenAppShinseiViewCtx() { ViewMode = viewMode };
                    appCtx.Session = session;
                    // ダイアログが開き処理完了後にダイアログの処理が戻ってくる
                    appCtx.Run();

                    // Exit code 0 maps to Closed, 1 to Next and 2 to Edit; any other code, such as
                    // 5, is treated as Closed.
                    switch (appCtx.ExitCode)
                    {
                        case 0:
                            return AnkenPreviewResult.Closed;
                        case 1:
                            return AnkenPreviewResult.Next;
                        case 2:
                            return AnkenPreviewResult.Edit;
                        default:
                            return AnkenPreviewResult.Closed;
                    }
                }
            }
            catch
            {
            }

            // Reached when no source folder was found or an exception was swallowed, so the viewer
            // never ran.
            return AnkenPreviewResult.Closed;
        }


        /// <summary>
        /// Previews a folder given by the caller; a null or empty shinseiFolder returns Closed
        /// without running the viewer.
        /// </summary>
        public AnkenPreviewResult ShowTantaiPreview(string tetsudukiId, string shinseiFolder)
        {
            String tempPath = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
            String viewFolder = System.IO.Path.Combine(tempPath, System.Guid.NewGuid().ToString("N"));

            try
            {
                if (!Directory.Exists(viewFolder))
                {
                    Directory.CreateDirectory(viewFolder);
                }

                // 再プレビュー対象の申請ファイルのパスを求める
                String shinseiFolder1 = shinseiFolder;
                if (!String.IsNullOrEmpty(shinseiFolder1))
                {
                    String viewShinseiFolder = System.IO.Path.Combine(viewFolder, "Shinsei");
                    if (!Directory.Exists(viewShinseiFolder))
                    {
                        Directory.CreateDirectory(viewShinseiFolder);
                    }

                    if (!String.IsNullOrEmpty(tetsudukiId))
                    {
                        // Skipped when tetsudukiId is empty; when the returned folder does not
                        // exist, only the application folder is copied.
                        String tetsudukiFolder = ResourceUpdateManager.Instance.GetLastestYoshikiFolder(tetsudukiId);
                        if (Directory.Exists(tetsudukiFolder))
                        {
                            IOUtils.CopyDirectory(tetsudukiFolder, viewShinseiFolder);
                        }
                    }

                    // Copied after the form folder, so both end up in the same Shinsei target with
                    // the application data written second.
                    IOUtils.CopyDirectory(shinseiFolder1, viewShinseiFolder);

                    String viewMode = "Creating";
                    
                    AnkenSession session = new AnkenSession();
                    // The font name is fixed here, whatever the procedure.
                    string fontName = "ＭＳ Ｐ明朝";
                    string isPrintFontMode = string.Empty;
                    string isPrintGaijiMode = string.Empty;
                    
                    // 外字は、法人でも地図作成以外は、MS明朝フォントの時だけ印刷するのをデフォルトにした仕様に合わせる
                    // 2018/9/18 地図は別フラグで登記所にあわせる
                    if (String.IsNullOrEmpty(tetsudukiId) ||
                        (!tetsudukiId.StartsWith("HM05", StringComparison.OrdinalIgnoreCase) &&
                         !tetsudukiId.StartsWith("HM06", StringComparison.OrdinalIgnoreCase)))
                    {
                        // Reached when tetsudukiId is empty or starts with neither HM05 nor HM06,
                        // compared case-insensitively; for example an id starting with "hm06"
                        // skips this and leaves both flags empty.
                        isPrintFontMode = "0";
                        isPrintGaijiMode = "0";
                    }
                    
                    // Unlike ShowExApps, no procedure name is set, because no case info is loaded
                    // here.
                    session.Requests.Add(new AnkenRequest()
                    {
                        AnkenFolder = viewFolder,
                        FontName = fontName,
                        IsPrintFontMode = isPrintFontMode,
                        IsPrintGaijiMode = isPrintGaijiMode,
                    });

                    IAnkenAppCtx appCtx = new AnkenAppShinseiViewCtx() { ViewMode = viewMode };
                    appCtx.Session = session;
                    // ダイアログが開き処理完了後にダイアログの処理が戻ってくる
                    appCtx.Run();

                    // Same mapping as ShowExApps: 0 gives Closed, 1 Next, 2 Edit, anything else
                    // Closed.
                    switch (appCtx.ExitCode)
                    {
                        case 0:
                            return AnkenPreviewResult.Closed;
                        case 1:
                            return AnkenPreviewResult.Next;
                        case 2:
                            return AnkenPreviewResult.Edit;
                        default:
                            return AnkenPreviewResult.Closed;
                    }
                }
            }
            catch
            {
            }

            return AnkenPreviewResult.Closed;
        }
    }
}
