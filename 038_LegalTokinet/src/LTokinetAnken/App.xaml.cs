/*
 * WPF entry point that runs one tool chosen by the "/Action=" command-line argument. Startup
 * stores the arguments, merges the base theme (plus an XP theme on Windows NT versions below 6.0),
 * parses the action into AnkenAppType and dispatches. Most tools run and call Shutdown with their
 * own code at once. OkugakiOption and the case view and print tools are kept in the ctx field; the
 * case tools are first given an AnkenSession loaded from /SessionFile. After dispatch, ctx's
 * ExitCode decides the final Shutdown, and any failure with no ctx ends with -1. Application_Exit
 * sets the exit code again from ctx, and unhandled dispatcher exceptions are logged, shown and end
 * the process with -1.
 */
using JalsaLia.Util.Logging;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel.FenrobexSC;
using Legal.FENROBEX.Tokinet.DataModel;
using System.Xml.Linq;
using JalsaLia.Util;
using Legal.Tokinet.Anken;

namespace LTokinetAnken
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        private static readonly ILog Log = Logger.GetLog(typeof(App));
        /// <summary>
        /// Set only for OkugakiOption and the session-based view and print branch. It is read after
        /// dispatch and again in Application_Exit. The branches that declare a local named ctx
        /// leave this field null.
        /// </summary>
        private IAnkenAppCtx ctx = null;


        private string[] _appStartupArgs;
        /// <summary>
        /// main
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // An empty array is stored instead of null so GetAppStartupArgValue can loop without a
            // null check.
            if (e.Args == null || e.Args.Length < 1)
            {
                _appStartupArgs = new string[]{};
            }
            else
            {
                _appStartupArgs = e.Args;
            }

            //Windowsバージョン取得
            var dosVersion = this.GetSystemOSVersion();

            //参照XAMLの登録(LTJBViewではApp.xamlを指定できないため、ここで指定しています。
            ResourceDictionary themeDic = new ResourceDictionary();
            themeDic.Source = new Uri("LTokinetAnken;component/Theme/ThemeBase.xaml", UriKind.RelativeOrAbsolute);
            Application.Current.Resources.MergedDictionaries.Add(themeDic);

            //XP用
            if (dosVersion > 0 && dosVersion < 600)
            {
                ResourceDictionary themeDicXp = new ResourceDictionary();
                themeDicXp.Source = new Uri("LTokinetAnken;component/Theme/ThemeXP.xaml", UriKind.RelativeOrAbsolute);
                Application.Current.Resources.MergedDictionaries.Add(themeDicXp);
            }

            
            try
            {

                var actionTypeString = GetAppStartupArgValue("/Action");
                // A missing /Action yields an empty string. Enum.Parse then throws, which the
                // outer catch logs, and the method ends with Shutdown(-1).
                var appType = (AnkenAppType)Enum.Parse(typeof(AnkenAppType), actionTypeString);

                //コードセット検索
                if (appType == AnkenAppType.KosekiCharSelect)
                {
                    // Runs the character-set lookup tool with the session file path, then exits
                    // with that tool's code.
                    var koseki = new Legal.Tokinet.LTokinetCharset.CharsetInfoCtx();
                    koseki.SessionFileName = GetAppStartupArgValue("/SessionFile");
                    koseki.Run();

                    Shutdown(koseki.ExitCode);
                    return;
                }

                //ヘルプ表示
                else if (appType == AnkenAppType.LegalFAQ)
                {
                    // Shows the FAQ and always exits with 0.
                    Legal.G2Bridge.G2ENV.FaqUtil.ShowFaq();

                    Shutdown(0);
                    return;
                }
                else if (appType == AnkenAppType.QRScanTool)
                {
                    //共通
                    var qrTool = new Legal.Tokinet.ToukiOnline.TsjScanBarcodeCtx();
                    // The barcode scan tool gets the session file path, and its behaviour is
                    // chosen by /RunType.
                    qrTool.SessionFileName = GetAppStartupArgValue("/SessionFile");

                    //ツール自体を実装
                    qrTool.Run(GetAppStartupArgValue("/RunType"));

                    Shutdown(qrTool.ExitCode);
                    return;
                }
                //奥書オプション
                else if (appType == AnkenAppType.OkugakiOption)
                {
                    // Unlike most of the direct branches, this one stores the context in the field
                    // and does not return. Its ExitCode is used by the shutdown after the try
                    // block.
                    ctx = new AnkenAppOkugakiViewCtx();
                    ctx.Run();
                }
                //申請者情報
                else if (appType == AnkenAppType.ShinseishaJoho)
                {
                    // This local ctx shadows the field, so the field stays null and this branch
                    // shuts down with the local context's code.
                    var ctx = new Legal.Tokinet.ShinseishaJoho.ShinseishaJohoCtx();
                    ctx.SessionFileName = GetAppStartupArgValue("/SessionFile");
                    ctx.Run();

                    Shutdown(ctx.ExitCode);
                    return;
                }
                //公文書検証
                else if (appType == AnkenAppType.KobunshoValidate)
                {
                    string id = string.Empty;
                    string pass = string.Empty;
                    try
                    {
                        // Credentials of the last applicant are passed to the validator. Any
                        // exception in this branch is shown in a message box and exits with -1,
                        // bypassing the outer log.
                        TokinetShinseiUserSafe.GetLastShinseiUserPassword(out id, out pass);
                        var ctx = new Legal.Tokinet.KobunshoValidate.KobunshoValidateCtx(id, pass);

                        ctx.TargetFolder = GetAppStartupArgValue("/TargetFolder");
                        ctx.Run();

                        Shutdown(ctx.ExitCode);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "公文書検証");
                        Shutdown(-1);
                    }
                    return;
                }
                //信託口座タブのPDF表示
                else if (appType == AnkenAppType.ShintakuView)
                {
                    // The folder, file and work-folder arguments are passed unchanged to the
                    // preview. The branch always exits with 0.
                    var folderpath = GetAppStartupArgValue("/TargetFolder");
                    var fileName = GetAppStartupArgValue("/TargetFile");
                    var tmpFolderpath = GetAppStartupArgValue("/WorkFolder");

                    var args = new Legal.Tokinet.Anken.Shinsei.Shintaku.PreviewCtx();
                    args.Folderpath = folderpath;
                    args.FileName = fileName;
                    args.WorkFolder = tmpFolderpath;

                    Legal.Tokinet.Anken.Shinsei.Shintaku.ShintakuUtility.Instance.ShowPreview(args);
                    Shutdown(0);

                    return;
                }
                //登記所選択
                else if (appType == AnkenAppType.ToukishoTool)
                {
                    var toukishoKubun = GetAppStartupArgValue("/ToukishoKubun");
                    var prefecture = GetAppStartupArgValue("/Prefecture");
                    var toukishoCode = GetAppStartupArgValue("/ToukishoCode");
                    var serviceCenterCode = GetAppStartupArgValue("/ServiceCenterCode");
                    var serviceCenterKubun = GetAppStartupArgValue("/ServiceCenterKubun");
                    var uketoriBasho = "登記所";
                    // Any non-empty /IsEnableSC value enables it, including the text "false". Only
                    // a missing or empty value disables it.
                    var isEnableSC = (string.IsNullOrEmpty(GetAppStartupArgValue("/IsEnableSC"))) ? false : true;
                    var sessionFile = GetAppStartupArgValue("/SessionFile");

#region 照会ツール

                    Legal.Tokinet.ToukiOnline.ToukishoTool.ToukishoConditionCtx condition = new Legal.Tokinet.ToukiOnline.ToukishoTool.ToukishoConditionCtx();
                    condition.Prefecture = prefecture;
                    condition.ToukishoCode = toukishoCode;
                    condition.UketoriBasho = uketoriBasho;
                    condition.isEnableUketoriBasho = isEnableSC;
                    // A missing or unknown /ToukishoKubun makes Enum.Parse throw, which reaches
                    // the outer catch and ends with -1.
                    condition.TokishoKubun = (TokishoSiteSetKubun)(Enum.Parse(typeof(TokishoSiteSetKubun), toukishoKubun));
                    // Only the exact value "Shogyo" selects the commercial service center.
                    // Anything else, including empty, selects the corporate one.
                    condition.ServiceCenterKubun = (serviceCenterKubun == "Shogyo") ? TokishoSiteSetKubun.SERVICECENTER_SHOGYO : TokishoSiteSetKubun.SERVICECENTER_HOJIN;

                    TokishoSiteSetKubun tokishoKubun = condition.TokishoKubun;
                    ISiteDataRecord data = Legal.Tokinet.ToukiOnline.ToukishoTool.ToukishoToolUtility.Instance.ShowSelectDialog(tokishoKubun, null, condition);
#endregion 照会ツール

                    // When the dialog returns no record, nothing is written, and the exit code is
                    // still 0.
                    if (data != null)
                    {
                        //ファイルに書き込む
                        try
                        {
                            if (!string.IsNullOrEmpty(sessionFile))
                            {
                                // The record is saved as RecordSession/Result/(record XML),
                                // overwriting the session file. A write error is only logged and
                                // does not change the exit code.
                                XElement xml = InformationXmlUtil.CreateXElement(data);
                                if (xml != null)
                                {
                                    var doc = new XDocument();
                                    var node = new XElement(XName.Get("RecordSession"),
                                                 new XElement(XName.Get("Result"), xml)
                                                 );
                                    doc.Add(node);
                                    doc.Save(sessionFile);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Write(ex);
                        }
                    }
                    Shutdown(0);
                    return;

                }
                else if(appType == AnkenAppType.OLShinseiIchiran)
                {

                    // The seven arguments are passed by position in this order, and a missing one
                    // arrives as an empty string.
                    var args = new Legal.Tokinet.OnlineShinsei.Shinsei.OLShinseiIchiranCtx(GetAppStartupArgValue("/DataFolder"),
                                                                                       GetAppStartupArgValue("/UserProf"),
                                                                                       GetAppStartupArgValue("/ID"),
                                                                                       GetAppStartupArgValue("/TY"),
                                                                                       GetAppStartupArgValue("/DT"),
                                                                                       GetAppStartupArgValue("/OA"),
                                                                                       GetAppStartupArgValue("/WH")
                                                                                       );
                    var ret = Legal.Tokinet.OnlineShinsei.Shinsei.OLShinseiIchiranUtility.Instance.ShowDialog(args);
                    // The dialog's return value becomes the process exit code.
                    Shutdown(ret);

                    return;
                }
                //以下案件情報参照画面
                else
                {

                    //暫定的に１つのセッションファイルしか使用しない前提。
                    var sessionFile = GetAppStartupArgValue("/SessionFile");

                    // Every case view and print tool needs a session file. Without one the
                    // exception is logged by the outer catch and the process exits with -1.
                    if (string.IsNullOrEmpty(sessionFile))
                    {
                        throw new Exception("/SessionFileが未指定です");
                    }

                    AnkenSession ses;
                    // An action type with no case below leaves ctx null. Then no session is
                    // loaded, nothing runs, and the exit code is -1.
                    switch (appType)
                    {
                        case AnkenAppType.TotatsuView:
                            ctx = new AnkenAppTotatsuViewCtx();
                            break;
                        case AnkenAppType.JuryoView:
                            ctx = new AnkenAppJuryoViewCtx();
                            break;
                        case AnkenAppType.HoseiView:
                            ctx = new AnkenAppOshiraseViewCtx(true);
                            break;
                        case AnkenAppType.OshiraseView:
                            ctx = new AnkenAppOshiraseViewCtx(false);
                            break;
                        case AnkenAppType.KobunshoView:
                            var ctx2 = new AnkenAppKobunshoViewCtx();
                            ctx2.TargetFolder = GetAppStartupArgValue("/TargetFolder");
                            ctx = ctx2;
                            break;
                        case AnkenAppType.KobunshoSentaku:
                            var ctx3 = new AnkenAppKobunshoSentakuCtx();
                            ctx3.TargetFolder = GetAppStartupArgValue("/TargetFolder");
                            ctx3.ResultFile = GetAppStartupArgValue("/ResultFile");
                            ctx3.KobunshoType = GetAppStartupArgValue("/KobunshoType");
                            ctx = ctx3;
                            break;
                        case AnkenAppType.NofuView:
                            ctx = new AnkenAppNofuViewCtx();
                            break;
                        case AnkenAppType.JuryoPrint:
                            ctx = new AnkenAppJuryoPrintCtx();
                            break;
                        case AnkenAppType.TotatsuPrint:
                            ctx = new AnkenAppTotatsuPrintCtx();
                            break;
                        case AnkenAppType.KanryoshoPrint:
                            ctx = new AnkenAppKanryoshoPrintCtx();
                            break;
                        case AnkenAppType.ShinseiView:
                            var ctx4 = new AnkenAppShinseiViewCtx();
                            ctx4.ViewMode = GetAppStartupArgValue("/ViewMode");
                            ctx = ctx4;
                            break;
                        case AnkenAppType.JusangoPrint:
                            // The three form-print actions share one context type, told apart by
                            // the AppType value passed in.
                            ctx = new AnkenAppYoushikiPrintCtx() { AppType = appType };
                            break;
                        case AnkenAppType.InshiPrint:
                            ctx = new AnkenAppYoushikiPrintCtx() { AppType = appType };
                            break;
                        case AnkenAppType.JusangoInshiPrint:
                            ctx = new AnkenAppYoushikiPrintCtx() { AppType = appType };
                            break;
                        case AnkenAppType.MishikkouView:
                            // The argument 0 is used for the view action and 1 for the print
                            // action of the same context type.
                            ctx = new AnkenAppMishikkouCtx(0);
                            break;
                        case AnkenAppType.MishikkouPrint:
                            ctx = new AnkenAppMishikkouCtx(1);
                            break;
                    }

                    if (ctx != null)
                    {
                        // The session is loaded only after a context is chosen, and it is assigned
                        // before Run so the context can read it.
                        ses = new AnkenSession();
                        ses.Load(sessionFile);
                        ctx.Session = ses;
                        ctx.Run();
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Write(ex);
            }

            // When a context was created, its ExitCode is used even if Run or the session load
            // threw.
            if (ctx != null)
            {
                Shutdown(ctx.ExitCode);
                return;
            }

            Shutdown(-1);
        }


        /// <summary>
        /// 起動時引数格納変数
        /// </summary>
        private string[] AppStartupArgs
        {
            get { return _appStartupArgs; }
        }

        /// <summary>
        /// 起動時引数取得メソッド
        /// </summary>
        /// <param name="paramName">"/XXXXXX=値"のXXXXXX</param>
        private string GetAppStartupArgValue(String paramName)
        {
            // 指定された起動時引数のパラメータを取得する
            foreach (string startupArg in _appStartupArgs)
            {
                if (startupArg != null)
                {
                    // The match is by prefix and ignores case, and the first matching argument
                    // wins. So "/ID" would also match an argument beginning "/IDX=".
                    if (startupArg.StartsWith(paramName, StringComparison.OrdinalIgnoreCase))
                    {
                        int idx = startupArg.IndexOf('=');
                        // Only text after the first '=' is returned, so "/Action=X" gives "X" and
                        // later '=' signs stay in the value. An argument with no '=' is skipped.
                        if (idx > 0)
                        {
                            try
                            {
                                return startupArg.Substring(idx + 1);
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // A missing parameter returns an empty string, never null.
            return string.Empty;
        }

        /// <summary>
        /// 終了時に終了コードを設定する。
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // The value set here is the one the process exits with: ctx's ExitCode when a context
            // was kept, otherwise 1. This also applies to the branches that passed their own code
            // to Shutdown.
            e.ApplicationExitCode = 0;

            if (ctx != null)
            {
                e.ApplicationExitCode = ctx.ExitCode;
            }
            else
            {
                e.ApplicationExitCode = 1;
            }
        }

        /// <summary>
        /// OSバージョンを返す
        /// </summary>
        /// <returns>OSバージョン。nメジャー*100+nマイナーバージョンを返す。取得できなかった場合は-1を返す。</returns>
        private int GetSystemOSVersion()
        {
            int retValue = -1;
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform == PlatformID.Win32NT)
            {
                // For example, Windows 7 (6.1) gives 601.
                retValue = os.Version.Major * 100 + os.Version.Minor;
            }
            return retValue;
        }

        /// <summary>
        /// 予期せぬ例外による強制終了時にログを残す
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender,
            DispatcherUnhandledExceptionEventArgs e)
        {
            // The original exception is kept as the inner exception so the log shows its details.
            Exception ex = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);
            Log.Write(ex, "DispatcherUnhandledException");
            e.Handled = true;
            MessageBox.Show(ex.Message, Assembly.GetExecutingAssembly().GetName().Name, MessageBoxButton.OK, MessageBoxImage.Error);
            // The process ends with -1 after the user closes the message box.
            Environment.Exit(-1);
        }
    }
}
