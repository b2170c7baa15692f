/*
 * Provides a command service that exposes the records handled by ToukiJohoFudousanManager through
 * external anchors. Each anchor carries one "id" parameter together with the application ID and
 * the service name passed to the constructor. The overridden DoCmd…Impl handlers cover create,
 * edit, delete, selection, status and common-format queries. DoCmdImpl dispatches named commands
 * for import, link bookkeeping, viewer navigation and migration queries. The create, edit and
 * delete handlers run the data-store version check and the license test in IsRightsCheck before
 * reading any parameters; selection, delete-query and status handlers run the license test alone.
 * Handlers that do work start with a StatusUnknown response and replace it only on a recognised
 * outcome. Exceptions inside their main block are logged and returned as an Error response
 * carrying the exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.XmlAccessor;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.Util.Logging;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Windows;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.Util;
using JalsaLia.QUABEVIK.Syougyou;
using JalsaLia.QUABEVIK.Bukken;
using Legal.G2Bridge.G2ENV;
using System.Xml;

namespace JalsaLia.QUABEVIK.ToukiJoho {
    /// <summary>
    /// Instances differ only by the service name, which GetServiceName reports and
    /// CreateExternalAnchor stamps into every anchor this class builds, so two services with
    /// different names produce anchors that cannot be mixed up.
    /// </summary>
    public class ToukiJohoAccessService : AbstractDoCmdService {
        /// <summary>
        /// ログ機能の実体
        /// </summary>
        private static ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(ToukiJohoAccessService));

        /// <summary>
        /// アンカーとして使用するパラメタのキー名
        /// </summary>
        private const string ANCHOR_KEY_NAME = "id";

        /// <summary>
        /// サービス名
        /// </summary>
        private readonly string _serviceName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="serviceName">サービス名</param>
        public ToukiJohoAccessService(string serviceName) {
            // The name is stored without validation; a null or empty value is kept as is and later
            // passed unchanged into anchors and to the base class.
            _serviceName = serviceName;
        }

        /// <summary>
        /// 対象となる登記情報の外部アンカーを生成する
        /// </summary>
        /// <param name="data">対象となる登記情報</param>
        /// <returns>生成した外部アンカー</returns>
        private ExternalAnchor CreateExternalAnchor(ToukiJohoFudousan data) {
            // A new dictionary is built for each anchor, so anchors never share parameter state;
            // its single "id" entry is what the handlers taking an anchor parameter list look up
            // to find the record again.
            Dictionary<string, string> paramList = new Dictionary<string, string>();
            // data must be non-null here; its Id is copied unchanged, and
            // DoCmdCreateAnchorTargetImpl rejects an empty Id before it gets this far.
            paramList[ANCHOR_KEY_NAME] = data.Id;

            // The application ID comes from the LglTopicsService singleton, so each anchor names
            // both the hosting application and this service.
            return new ExternalAnchor(
                    Legal.G2Bridge.G2ENV.LglTopicsService.Instance.KitManifestAppID,
                    _serviceName,
                    paramList
            );
        }

        /// <summary>
        /// 各サービス名の返却
        /// </summary>
        /// <returns>サービス名</returns>
        protected override string GetServiceName() {
            return _serviceName;
        }
        /// <summary>
        /// ライセンスのチェックを行う。
        /// </summary>
        /// <returns>ライセンスがある場合はtrue</returns>
        public bool IsRightsCheck() {

            //20120626　
            //　登記情報の有無に応じたAcePlusライセンスフラグに対応
            //アクロイヤルの場合はライセンスのファイルが存在した場合でもＯｋを返す
            try {
                // First route to a pass: a flag file under Legal on the root of the drive holding
                // the evaluated WinSysDir path, for example C:\ for a system directory on drive C.
                // If the file exists and its root element's flag attribute parses as true, the
                // method returns true at once and the rights manager is never consulted.
                string strFile = Path.Combine(Path.GetPathRoot(SymbolMap.Instance.GetEvalString("$(WinSysDir)")), @"Legal\AcePlus.xml");
                if (File.Exists(strFile)) {
                    XmlDocument xmldoc = new XmlDocument();
                    // Clearing XmlResolver stops XmlDocument from resolving external entities or
                    // DTD references while the flag file loads.
                    xmldoc.XmlResolver = null;
                    xmldoc.Load(strFile);
                    // Boolean.Parse accepts only true or false in any letter case; a missing
                    // attribute reads as an empty string and throws, and the empty catch then
                    // falls through to the rights check exactly as a false value would.
                    if (Boolean.Parse(xmldoc.DocumentElement.GetAttribute("IsAcePlus"))) {
                        return true;
                    }
                }
            }
            catch { }
            //Acroyalで無い場合

            //20120626
            //ace相当の登記情報ライセンスの確認を「不動産書類」と「商業書類」で行っている。
            //ace相当の権利でない場合はライセンスの取得が無いまたは、ライセンス期限が切れｚ
            //その他のエラー（想定外で発生するライセンス取得エラーなど）はそのまま処理を継続（権利「0以上」）の場合に入る。
            //どちらか一方が下記権利に抵触する場合には抜ける
            try {
                // Second route: the rights manager. The method returns false only when the manager
                // exists, the loop completes without throwing and neither right name reports
                // RIGHTS_OK; a null manager or any exception leaves the final return true in
                // effect.
                Legal.G2Bridge.G2Rights.LglRightsMgr mgr = Legal.G2Bridge.G2Rights.LglRightsMgr.Instance;
                if (mgr != null) {
                    string[] rightsName = new string[] { "?不動産書類", "?商業書類" };
                    bool flg = false;
                    // Either right is enough to pass: the loop stops at the first name that
                    // reports RIGHTS_OK, so the second name is only queried when the first one
                    // fails.
                    foreach( string _rightsName in rightsName ){
                        if (mgr.getRights(_rightsName) == Legal.G2Bridge.G2Rights.TagRIGHTS.RIGHTS_OK) {
                            flg = true;
                            break;
                        }
                    }
                    if (!flg) {
                        return false;
                    }
                }
            }
            catch {
            }
            return true;
        }
        private IJalsaLiaDoCmdResponse RightsCheckErrorResult() {
            // Builds the shared license-failure response used by every handler here: a new
            // exception with a fixed message wrapped in an error body, instead of a status set
            // directly on the response.
            return new DoCmdResponse(new DoCmdResponseError(new Exception("本機能を利用するためのライセンスがありません。")));
        }
        /// <summary>
        /// ターゲットの作成処理の実体（アンカーを生成する）
        /// </summary>
        /// <param name="appUser">アプリケーションユーザー情報</param>
        /// <param name="parameter">ターゲットの作成時に与えられたパラメタ</param>
        /// <param name="commonData">共通情報データ</param>
        /// <returns>応答データ</returns>
        protected override IJalsaLiaDoCmdResponse DoCmdCreateAnchorTargetImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, CommonDataAccessor commonData) {
            Log.Write(LogSeverity.Info, "ToukiJohoService.Createの開始");
            IJalsaLiaDoCmdResponse doCmdResponse = new DoCmdResponse(ResponseStatus.StatusUnknown);
            //登記情報バージョンチェック
            try {
                // Order matters: the version check runs first and returns Error with its
                // exception, then the license test, and only after both pass is the parameter list
                // read.
                JalsaLia.QUABEVIK.Driver.UpdateCheckerUtil.CheckDSVersion();
            }
            catch (Exception ex) {
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
                return doCmdResponse;
            }
            //ライセンスのチェック
            if (!IsRightsCheck()) {
                return RightsCheckErrorResult();
            }
            try {
                string anchorId = string.Empty;
                // The "id" parameter is found case-insensitively, taking the first match in key
                // order. When nothing matches, anchorId stays empty and CreateEntry is still
                // called with an empty string.
                foreach (string key in parameter.Items.Keys) {
                    if (key.Equals(ANCHOR_KEY_NAME, StringComparison.OrdinalIgnoreCase)) {
                        anchorId = parameter.Items[key];
                        break;
                    }
                }

                ExternalAnchor anchor = null;
                ToukiJohoFudousanManager toukijohovm = new ToukiJohoFudousanManager();
                // CreateEntry does the actual creation. A null result or a null Fudousan inside it
                // leaves the response at StatusUnknown, not Error.
                CreateResultCtx createResult = toukijohovm.CreateEntry(new CreateRequestCtx(anchorId));

                if (createResult != null) {
                    ToukiJohoFudousan data = createResult.Fudousan;
                    if (data != null) {
                        //新規作成可否状態のチェック
                        if (!string.IsNullOrEmpty(data.Id)) {
                            anchor = CreateExternalAnchor(data);
                        }
                        else {
                            throw new Exception("新規作成に失敗しました。");
                        }
                        if (createResult.IsContinue) {
                            // When the result asks to continue, the anchor's Original holds a
                            // KeyInfo element with isLoop set to True. The same flag is also added
                            // as an isLoop response header below, so a caller can read it from
                            // either place.
                            XElement keyInfo = new XElement("KeyInfo");
                            keyInfo.Add(new XElement("isLoop", "True"));
                            anchor.Original = keyInfo;
                        }
                    }
                }
                // Success is reported only when an anchor was built; createResult is known to be
                // non-null here because anchor is only assigned inside that branch.
                if (anchor != null) {
                    doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                    doCmdResponse.SetExternalAnchorBody(anchor);
                    if ( createResult.IsContinue) {
                        doCmdResponse.Header.Add("isLoop","True");
                    }
                }
            }
            catch (Exception ex) {
                // Any failure after the pre-checks, including the explicit throw for an empty Id,
                // is logged and returned as Error carrying the exception.
                Log.Write(ex);
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
            }
            return doCmdResponse;
        }

        /// <summary>
        /// ターゲットの編集処理の実体（アンカーを編集（再生）する）
        /// </summary>
        /// <param name="appUser">アプリケーションユーザー情報</param>
        /// <param name="paramList">アンカーに格納されているパラメタ</param>
        /// <param name="hParentWnd">親ウィンドウハンドル
        ///     NULL : 親ウインドウなし、modeless:0以外でモードレス、modeless:0でモーダル
        /// </param>
        /// <param name="modeless">親ウィンドウの制御(True:親ウインドウを制御不能な状態、False:制御可能状態)</param>
        /// <param name="options">汎用オプション(未使用)</param>
        /// <returns>応答データ</returns>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorEditTargetImpl(IJalsaLiaAppUserInfo appUser,
            Dictionary<string, string> paramList, IntPtr hParentWnd, bool modeless, Dictionary<string, string> options) {
            Log.Write(LogSeverity.Info, "ToukiJohoService.Editの開始");
            DoCmdResponse doCmdResponse = new DoCmdResponse(ResponseStatus.StatusUnknown);
            //登記情報バージョンチェック
            try {
                // Same pre-check order as creation: version check, then the license test, each
                // returning immediately on failure.
                JalsaLia.QUABEVIK.Driver.UpdateCheckerUtil.CheckDSVersion();
            }
            catch (Exception ex) {
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
                return doCmdResponse;
            }
            //ライセンスのチェック
            if (!IsRightsCheck()) {
                return RightsCheckErrorResult();
            }
            try {
                // Without an "id" entry nothing happens and the response stays StatusUnknown.
                if (paramList.ContainsKey(ANCHOR_KEY_NAME)) {
                    ToukiJohoFudousanManager manager = new ToukiJohoFudousanManager();
                    string id = paramList[ANCHOR_KEY_NAME];
                    // EditEntry decides whether editing took place; a false result leaves
                    // StatusUnknown. On true, the record is read back through its view model and
                    // the anchor is rebuilt from SourceData. A null SourceData also leaves
                    // StatusUnknown.
                    if (manager.EditEntry(id)) {
                        ToukiJohoFudousanVM vm = manager.GetToukiJohoFudousanVM(id);
                        ToukiJohoFudousan data = vm.SourceData;
                        if (data != null) {
                            doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                            doCmdResponse.SetExternalAnchorBody(CreateExternalAnchor(data));
                        }
                    }
                }
            }
            catch (Exception ex) {
                Log.Write(ex);
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
            }
            return doCmdResponse;
        }

        /// <summary>
        /// ターゲットの削除処理の実体（アンカーを削除する）
        /// </summary>
        /// <param name="appUser">アプリケーションユーザー情報</param>
        /// <param name="paramList">アンカーに格納されているパラメタ</param>
        /// <returns>応答データ</returns>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorDeleteTargetImpl(IJalsaLiaAppUserInfo appUser,
            Dictionary<string, string> paramList) {

            Log.Write(LogSeverity.Info, "ToukiJohoService.Deleteの開始");
            //ライセンスのチェック
            DoCmdResponse doCmdResponse = new DoCmdResponse(ResponseStatus.StatusUnknown);
            // Unlike creation and editing, the license test runs before the version check here; a
            // failure in either returns immediately without touching the record.
            if (!IsRightsCheck()) {
                return RightsCheckErrorResult();
            }

            //登記情報バージョンチェック
            try {
                JalsaLia.QUABEVIK.Driver.UpdateCheckerUtil.CheckDSVersion();
            }
            catch (Exception ex) {
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
                return doCmdResponse;
            }

            try {
                if (paramList.ContainsKey(ANCHOR_KEY_NAME)) {
                    string id = paramList[ANCHOR_KEY_NAME];
                    ToukiJohoFudousanManager toukijohovm = new ToukiJohoFudousanManager();
                    // DeleteEntry is called with false as its second argument; only a true result
                    // gives Success, and a false result leaves the response at StatusUnknown.
                    if (toukijohovm.DeleteEntry(id, false)) {
                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                    }
                }
            }
            catch (Exception ex) {
                Log.Write(ex);
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
            }
            return doCmdResponse;
        }

        /// <summary>
        /// ターゲットの編集処理の実体（共通形式で処理対象データを提供する）
        /// </summary>
        /// <param name="appUser">アプリケーションユーザー情報</param>
        /// <param name="paramList">アンカーに格納されているパラメタ</param>
        /// <param name="formats">共通情報データリスト</param>
        /// <returns>応答データ</returns>
        protected override IJalsaLiaDoCmdResponse DoCmdGetCommonFormatDatasImpl(IJalsaLiaAppUserInfo appUser,
            Dictionary<string, string> paramList, string[] formats) {
            // No version or license check runs in this handler; the requested format names are
            // logged as one comma-joined string built by ArrayToString.
            Log.Write(LogSeverity.Info, "ToukiJohoService.Get[" + ArrayToString(formats.ToList()) + "]の開始");
            DoCmdResponse doCmdResponse = new DoCmdResponse(ResponseStatus.StatusUnknown);
            try {
                if (paramList.ContainsKey(ANCHOR_KEY_NAME)) {
                    string gTKey = paramList[ANCHOR_KEY_NAME];
                    ToukiJohoFudousanManager manager = new ToukiJohoFudousanManager();
                    ToukiJohoFudousanVM targetvm = manager.GetToukiJohoFudousanVM(gTKey);
                    try {
                        // The accessor is requested with register data. A null view model gives a
                        // null accessor, which becomes an exception and therefore an Error
                        // response.
                        CommonDataAccessor targetAccessor = GetToukiJohoAccessor(manager, targetvm, true);
                        if (targetAccessor == null) {
                            throw new Exception("物件情報が取得できませんでした。");
                        }
                        // Only the exact, case-sensitive names "bukken", "kanyosya" and "summary"
                        // add anything. Unknown names are ignored, and a repeated name copies the
                        // same items in again.
                        CommonDataAccessor data = new CommonDataAccessor();
                        foreach (string format in formats) {
                            switch (format) {
                                case "bukken":
                                    foreach (BukkenAccessor bukkenData in targetAccessor.BukkenList) {
                                        data.BukkenList.Add(bukkenData);
                                    }
                                    break;
                                case "kanyosya":
                                    foreach (KanyosyaAccessor bukkenData in targetAccessor.KanyosyaList) {
                                        data.KanyosyaList.Add(bukkenData);
                                    }
                                    break;
                                case "summary":
                                    SummaryAccessor summary = new SummaryAccessor();
                                    summary.CreateDate = null;
                                    string currentSummaryDisplay = string.Empty;
                                    currentSummaryDisplay += "≪" + targetvm.ToukiJohoSyurui + "・" + targetvm.FudousanKind + "≫";
                                    currentSummaryDisplay += targetvm.Syozai + "　" + targetvm.ChibanOrKaoku;
                                    currentSummaryDisplay += "　【" + targetvm.ToukiJohoState + "】";
                                    currentSummaryDisplay += "　（";
                                    currentSummaryDisplay += "共担/" + (string.IsNullOrEmpty(targetvm.KyoutanMokurokuShort) ? "-" : targetvm.KyoutanMokurokuShort) + "　";
                                    currentSummaryDisplay += "信託/" + (string.IsNullOrEmpty(targetvm.ShintakuMokurokuShort) ? "-" : targetvm.ShintakuMokurokuShort) + "　";
                                    currentSummaryDisplay += "閉鎖/" + (string.IsNullOrEmpty(targetvm.HeisaToukibo) ? "-" : targetvm.HeisaToukibo) + "　";
                                    currentSummaryDisplay += "照会/" + targetvm.ShoukaiBangoTsuusuu + "通";
                                    currentSummaryDisplay += "）";
                                    // The title leaves out the brackets, state and counters: it is
                                    // only kind, location and number joined by full-width spaces.
                                    summary.Title = targetvm.FudousanKind + "　" + targetvm.Syozai + "　" + targetvm.ChibanOrKaoku;
                                    summary.Content = currentSummaryDisplay;
                                    data.Summary = summary;
                                    break;
                            }
                        }
                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        doCmdResponse.SetCommonDataBody(data);
                    }
                    catch {
                        // Rethrows the exception unchanged, so the outer catch logs it and returns
                        // Error.
                        throw;
                    }
                }
            }
            catch (Exception ex) {
                Log.Write(ex);
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
            }
            return doCmdResponse;
        }

        /// <summary>
        /// 登記情報データからアクセサーを取得
        /// </summary>
        /// <param name="toukijohovm">登記情報データのデータマネージャー</param>
        /// <param name="targetvm">登記情報データ</param>
        /// <param name="isGetToukibo">登記簿データを取得する（不要な場合はfalse）</param>
        private CommonDataAccessor GetToukiJohoAccessor(ToukiJohoFudousanManager toukijohovm, ToukiJohoFudousanVM targetvm, bool isGetToukibo) {
            // With isGetToukibo true, register data is loaded only for records in the WebImported
            // or PDFImported state. Any other state yields an empty accessor, so callers get empty
            // lists rather than an error. With false, the view model converts itself.
            if (targetvm != null) {
                    if (isGetToukibo) {
                        if (targetvm.ToukiJohoStateKey == enumToukiJohoStatus.WebImported
                                || targetvm.ToukiJohoStateKey == enumToukiJohoStatus.PDFImported) {
                            return toukijohovm.GetToukiboData(targetvm.ToukiJohoID);
                        }
                        else {
                            return new CommonDataAccessor();
                        }
                    }
                else {
                    return targetvm.ConvertToAccessor();
                }
            }
            // A null view model is the only case that returns null.
            return null;
        }

        /// <summary>
        /// ターゲットの選択（アンカーリストの受取）
        /// </summary>
        /// <param name="appUser">アプリケーションユーザー情報</param>
        /// <param name="parameter">選択時に与えられたパラメタ</param>
        /// <returns>応答データ</returns>
        protected override IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetListImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter) {
            Log.Write(LogSeverity.Info, "ToukiJohoService.SelectAnchorの開始");
            //ライセンスのチェック
            DoCmdResponse doCmdResponse = new DoCmdResponse(ResponseStatus.StatusUnknown);
            // Only the license test runs here; there is no version check before the selection
            // window opens.
            if (!IsRightsCheck()) {
                return RightsCheckErrorResult();
            }
            try {
                ToukiJohoFudousanManager toukijohomgr = new ToukiJohoFudousanManager();
                Select.ToukiJohoSelectVM slctData = new Select.ToukiJohoSelectVM(toukijohomgr);

                Window win = slctData.CreateWindow();
                // ShowDialog blocks until the window closes. The window is created by the
                // selection view model, which also holds the items the user chose.
                win.ShowDialog();

                // A closed or cancelled dialog, with a false or missing result, leaves
                // StatusUnknown. Only a true result returns an anchor list, with one anchor per
                // selected item, and that list is empty when nothing was selected.
                if (win.DialogResult.HasValue) {
                    //サービスインテグレーターからサービスアンカーリストを要求されたときのレスポンス
                    if (win.DialogResult.Value) {
                        ExternalAnchorList anchorList = new ExternalAnchorList();
                        foreach (ToukiJohoFudousanVM data in slctData.SelectedItems) {
                            anchorList.AnchorList.Add(CreateExternalAnchor(data.SourceData));
                        }
                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        doCmdResponse.SetExternalAnchorListBody(anchorList);
                    }
                }
            }
            catch (Exception ex) {
                Log.Write(ex);
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
            }
            return doCmdResponse;
        }
        /// <summary>
        /// 任意のコマンド入力処理の実体
        /// </summary>
        /// <param name="command">コマンド文字列</param>
        /// <param name="appUser">アプリケーションユーザー情報</param>
        /// <param name="request">リクエストデータ</param>
        /// <returns>応答データ</returns>
        protected override IJalsaLiaDoCmdResponse DoCmdImpl(string command, IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, IJalsaLiaDoCmdRequest request) {
            Log.Write(LogSeverity.Info, "ToukiJohoService.Command[" + command + "]の開始");
            IJalsaLiaDoCmdResponse doCmdResponse = new DoCmdResponse(ResponseStatus.StatusUnknown);
            try {
                #region　パラメータから対象のＩＤリストを取得する
                // IDs are gathered from four sources in turn: the request's single anchor, the
                // request body text, the request's anchor list and the command parameters. The
                // single-anchor lookup compares key names exactly, while the body and parameter
                // lookups ignore case.
                List<string> gtIds = new List<string>();

                ExternalAnchor anch = request.GetExternalAnchorBody();

                if (anch != null) {
                    foreach (string key in anch.ParamList.Keys) {
                        if (key.Equals(ANCHOR_KEY_NAME)) {
                            gtIds.Add(anch.ParamList[key]);
                        }
                    }
                }

                // The body is read as key:value pairs separated by semicolons; for example
                // "id:12;ID:15;name:x" contributes 12 and 15. A segment without a colon produces a
                // null key and is skipped.
                string idlist = request.Body;
                if (!string.IsNullOrEmpty(idlist)) {
                    foreach (string value in GetAnchorStringFormAnchorStringList(idlist)) {
                        KeyValuePair<string, string> kvPair = GetAnchorKVPair(value);
                        if (!string.IsNullOrEmpty(kvPair.Key)
                            && kvPair.Key.Equals(ANCHOR_KEY_NAME, StringComparison.OrdinalIgnoreCase)) {
                            gtIds.Add(kvPair.Value);
                        }
                    }
                }

                if (request != null) {
                    ExternalAnchorList anchorList = request.GetExternalAnchorListBody();
                    if (anchorList != null) {
                        foreach (ExternalAnchor subAnchor in anchorList.AnchorList) {
                            if (subAnchor.ParamList.ContainsKey(ANCHOR_KEY_NAME)) {
                                string id = subAnchor.ParamList[ANCHOR_KEY_NAME];
                                gtIds.Add(id);
                            }
                        }
                    }
                }

                foreach (string parameterKey in parameter.Items.Keys) {
                    if (parameterKey.Equals(ANCHOR_KEY_NAME, StringComparison.OrdinalIgnoreCase)) {
                        string id = parameter.Items[parameterKey];
                        gtIds.Add(id);
                    }
                }

                // Distinct drops repeated IDs. The sequence is deferred, so it is evaluated
                // whenever a command enumerates it, after all four sources have been read.
                IEnumerable<string> uniqueIds = gtIds.Distinct();

                #endregion

                // The command name is matched upper-cased, so "navigate" and "NAVIGATE" behave
                // alike. An unrecognised command falls out of the switch and returns
                // StatusUnknown.
                ToukiJohoFudousanManager toukijohomgr = new ToukiJohoFudousanManager();
                switch (command.ToUpper()) {
                    //登記簿取込:取込元フォルダから冒頭陳述の登記簿を取込む
                    case "WRITETOUKIBO":
                        string category;
                        // Category selects the import route. A missing Category becomes empty,
                        // hits the default branch and does nothing, so the response stays
                        // StatusUnknown.
                        if (!parameter.Items.TryGetValue("Category", out category)) {
                            category = string.Empty;
                        }
                        switch (category.ToUpper()) {
                            default:
                                break;
                            case "BUKKENBOX":
                                {
                                    string categoryId;
                                    // For BUKKENBOX, CategoryID and UpdatedDate default to empty,
                                    // but TargetDir must be given and must exist; otherwise the
                                    // thrown message becomes an Error response.
                                    if (!parameter.Items.TryGetValue("CategoryID", out categoryId)) {
                                        categoryId = string.Empty;
                                    }
                                    string sourceDir;
                                    if (!parameter.Items.TryGetValue("TargetDir", out sourceDir)) {
                                        sourceDir = string.Empty;
                                    }
                                    if (string.IsNullOrEmpty(sourceDir)) {
                                        throw new Exception("取込フォルダが取得できません");
                                    }
                                    if (!Directory.Exists(sourceDir)) {
                                        throw new Exception("取込フォルダが存在していません");
                                    }

                                    string updatedDate;
                                    if (!parameter.Items.TryGetValue("UpdatedDate", out updatedDate)) {
                                        updatedDate = string.Empty;
                                    }

                                    int RetG2id = 0;

                                    // The write-in returns the new record ID as text. It must be
                                    // non-empty and a valid int, because it is stored below as the
                                    // link's numeric G2ID and the cache table's g2id.
                                    var retBukkenId = BukkenWriteIn.Instance.ExecWriteInByTjsService(categoryId, sourceDir);

                                    if (string.IsNullOrEmpty(retBukkenId))
                                    {
                                        throw new Exception("物件IDが取得できませんでした");
                                    }

                                    if (!int.TryParse(retBukkenId, out RetG2id))
                                    {
                                        throw new Exception("物件IDが取得できませんでした");
                                    }


                                    //全部事項が最新の取込日を取得。TJBOXに情報はあるので、それを使うことに

                                    string maxKouLastUpd = "";

                                    // TJBox.xml in the source folder is optional. Each Material's
                                    // Created value is parsed and re-formatted as a 14-digit
                                    // yyyyMMddHHmmss string, so plain string comparison orders the
                                    // stamps by time. Only materials whose ContentType contains
                                    // Zenbujikou compete for the latest value.
                                    string fnameXmlBox = Path.Combine(sourceDir, "TJBox.xml");
                                    if (File.Exists(fnameXmlBox))
                                    {
                                        XDocument docBox = XDocument.Load(fnameXmlBox);
                                        IEnumerable<XElement> tbUpdDates = from nm in docBox.Descendants("Material")
                                                                           select nm;

                                        foreach (XElement el in tbUpdDates)
                                        {
                                            try
                                            {
                                                // A Material missing Created or ContentType, or
                                                // holding an unparsable date, throws inside this try
                                                // and is skipped without affecting the others.
                                                string mate_date = el.Element("Created").Value;
                                                DateTime dt_mate_date = DateTime.Parse(mate_date);
                                                mate_date = dt_mate_date.ToString("yyyyMMddHHmmss");

                                                //全部事項を格納しているか？
                                                if (el.Element("ContentType").Value.Contains("Zenbujikou"))
                                                {
                                                    // Keeps the later stamp: a current stamp equal to or
                                                    // earlier than the stored one is passed over.
                                                    if (!string.IsNullOrEmpty(maxKouLastUpd) && (maxKouLastUpd.CompareTo(mate_date) >= 0))
                                                    {
                                                        continue;
                                                    }
                                                    maxKouLastUpd = mate_date;
                                                }
                                            }
                                            catch { }
                                        }

                                    }


                                    //取込日を更新
                                    if (!string.IsNullOrEmpty(maxKouLastUpd))
                                    {
                                        // The first 8 characters (yyyyMMdd) go to the record's
                                        // tjdate. The full 14-character stamp goes to the cache
                                        // table along with the numeric ID. Both updates are
                                        // skipped when no qualifying material was found.
                                        IKVBag updBag = new KVBag();
                                        updBag.SetValue("tjdate", maxKouLastUpd.Substring(0, 8));
                                        BukkenWriteIn.Instance.updateBukkenTable(retBukkenId, updBag);

                                        updBag = new KVBag();
                                        updBag.SetValue("g2id", RetG2id.ToString());
                                        updBag.SetValue("shutokudate", maxKouLastUpd.Substring(0, 14));
                                        BukkenWriteIn.Instance.updateLTjsCacheTable(retBukkenId, updBag);
                                    }


                                    // The link between the external category ID and the new
                                    // numeric ID is written on every successful BUKKENBOX run,
                                    // even when no date was found. LTjsDate holds the caller's
                                    // UpdatedDate, not the stamp read from the file.
                                    ToukiJoho.Util.LTjsG2Link.LTjsG2Item linkItem = new ToukiJoho.Util.LTjsG2Link.LTjsG2Item();
                                    linkItem.Category = ToukiJoho.Util.LTjsG2Link.CategoryType.BukkenBox;
                                    linkItem.LTjsID = categoryId;
                                    linkItem.LTjsDate = updatedDate;
                                    linkItem.G2ID = RetG2id;

                                    ToukiJoho.Util.LTjsG2LinkUtil.Instance.Update(linkItem);

                                    doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                                }
                                break;
                            case "SYOUGYOUBOX":
                                {
                                    //コンテンツ取込＝＞取込完了　まで
                                    QuabevikSyougyouToukiboImpl writeIn = new QuabevikSyougyouToukiboImpl(command, appUser, parameter, request);
                                    // SYOUGYOUBOX hands the whole command, parameters and request
                                    // to the separate importer and returns its response unchanged.
                                    doCmdResponse = writeIn.writeToukibo();
                                }
                                break;
                        }
                        break;
                    //チェック機能：指定されたID+ログインユーザが紐付け可能かをチェックする
                    case "EXISTLINK":
                        //paramからcategory,categoryID、ユーザIDをとる
                        //whereにｶﾃｺﾞﾘとWHEREをセットしてチェックを実行。合致レコードが無い or 削除フラグありなら不可
                        string category2;
                        // Category and CategoryID are both required. UpdatedDate is optional and
                        // goes to Exists as an empty string when missing.
                        if (!parameter.Items.TryGetValue("Category", out category2)) {
                            category2 = string.Empty;
                        }
                        string categoryId2;
                        if (!parameter.Items.TryGetValue("CategoryID", out categoryId2)) {
                            categoryId2 = string.Empty;
                        }
                        if (string.IsNullOrEmpty(category2) || string.IsNullOrEmpty(categoryId2)) {
                            throw new Exception("CategoryまたはCategoryIDが空です");
                        }
                        string updDate;
                        if (!parameter.Items.TryGetValue("UpdatedDate", out updDate)) {
                            updDate = string.Empty;
                        }

                        ToukiJoho.Util.LTjsG2Link.CategoryType cat3 = ToukiJoho.Util.LTjsG2LinkUtil.Instance.ConvertCategory(category2);

                        // The link must exist first; otherwise the answer is NG, whatever the
                        // category.
                        bool ret = ToukiJoho.Util.LTjsG2LinkUtil.Instance.Exists(cat3, categoryId2, updDate);

                        if (ret) {
                            // With a link present, a SyougyouBox category also needs an ID from
                            // GetExistLinkMeiboID, and a BukkenBox category needs a record found
                            // by BukkenManager; each gives Success or NG. Any other category gives
                            // Success with no further check.
                            switch (cat3) {
                                case ToukiJoho.Util.LTjsG2Link.CategoryType.SyougyouBox:
                                    ///■　商業書類の場合は常時存在判定　名簿が無かったらライセンスとして連携は不可
                                    //名簿が商業プロダクトが入ってないクライアントでもライセンスが取っているのでファイルの定義体化しているかを確認するかをチェック
                                    //名簿存在チェック
                                    if (string.IsNullOrEmpty(QuabevikSyougyouToukiboImpl.GetExistLinkMeiboID(categoryId2))) {
                                        doCmdResponse = new DoCmdResponse(ResponseStatus.NG);
                                    }
                                    else {
                                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                                    }
                                    break;
                                case ToukiJoho.Util.LTjsG2Link.CategoryType.BukkenBox:
                                    //■　bukkenboxの場合はbukkenboxテーブルが存在しないか、bukkenboxテーブルに該当レコードが無い場合にライセンスを未登録扱い
                                    //bukkenBoxマネージャー取得
                                    BukkenManager builderCheck = new BukkenManager();
                                    if (builderCheck.ExistsByBukkenLink(cat3, categoryId2)) {
                                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                                    }
                                    else {
                                        doCmdResponse = new DoCmdResponse(ResponseStatus.NG);
                                    }
                                    break;
                                default:
                                    //■　該当しない場合はとりあえずＯＫのレスポンス
                                    doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                                    break;
                            }
                        }
                        else {
                            doCmdResponse = new DoCmdResponse(ResponseStatus.NG);
                        }
                        break;

                    //名簿表示：現在の名簿から対応機能を起動：名簿の取込までは終わっているため、取込済みのIDを指定して名簿を表示する機能
                    case "SHOWMEIBO":
                        string categoryKey = string.Empty;
                        // SHOWMEIBO needs both Category and CategoryID, and the category must
                        // convert to SyougyouBox. The linked ID is then sent as the "id" parameter
                        // of the meibo\show_meiboitem command through LglTopicsService.
                        if (!parameter.Items.TryGetValue("Category", out categoryKey)) {
                            categoryKey = string.Empty;
                        }
                        string categoryShowMeiboID = string.Empty;
                        if (!parameter.Items.TryGetValue("CategoryID", out categoryShowMeiboID)) {
                            categoryShowMeiboID = string.Empty;
                        }
                        if (string.IsNullOrEmpty(categoryKey) || string.IsNullOrEmpty(categoryShowMeiboID)) {
                            throw new Exception("CategoryまたはCategoryIDが空です");
                        }

                        ToukiJoho.Util.LTjsG2Link.CategoryType catShowMeibo = ToukiJoho.Util.LTjsG2LinkUtil.Instance.ConvertCategory(categoryKey);
                        if (!catShowMeibo.Equals(ToukiJoho.Util.LTjsG2Link.CategoryType.SyougyouBox)) {
                            throw new Exception("指定のカテゴリが商業ではありません");
                        }
                        string meiboID = QuabevikSyougyouToukiboImpl.GetExistLinkMeiboID(categoryShowMeiboID);

                        if (string.IsNullOrEmpty(meiboID)) {
                            throw new Exception("対応する名簿が存在しません");
                        }

                        long retMeiboCode = 0;
                        Dictionary<string, string> meiboParamList = new Dictionary<string, string>();
                        Dictionary<string, string> meiboOptions = new Dictionary<string, string>();

                        meiboParamList.Add(ANCHOR_KEY_NAME, meiboID);

                        retMeiboCode = LglTopicsService.Instance.DoCmdBag(@"meibo\show_meiboitem", meiboParamList, meiboOptions);

                        // A negative return code is the failure signal; zero or a positive value
                        // gives Success.
                        if (retMeiboCode < 0) {
                            throw new Exception("処理の実行に失敗しました");
                        }

                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        break;

                    //新規見取り込み物件取得：取得済みでないIDからKeyValueList<ID,取得日時>を返却する
                    case "GETOLDDATAIDLIST":
                        string bukkenStartDateStr;
                        // The four range bounds are optional and read as yyyyMMdd, with the first
                        // eight characters split into year, month and day. A shorter or
                        // non-numeric value throws, and the command returns Error.
                        if (!parameter.Items.TryGetValue("BukkenStart", out bukkenStartDateStr)) {
                            bukkenStartDateStr = string.Empty;
                        }
                        string bukkenEndDateStr;
                        if (!parameter.Items.TryGetValue("BukkenEnd", out bukkenEndDateStr)) {
                            bukkenEndDateStr = string.Empty;
                        }
                        string syougyouStartDateStr;
                        if (!parameter.Items.TryGetValue("SyougyouStart", out syougyouStartDateStr)) {
                            syougyouStartDateStr = string.Empty;
                        }
                        string syougyouEndDateStr;
                        if (!parameter.Items.TryGetValue("SyougyouEnd", out syougyouEndDateStr)) {
                            syougyouEndDateStr = string.Empty;
                        }

                        Dictionary<string, string> GetOldDatasParam = new Dictionary<string, string>();

                        DateTime? bukkenStartDate = null;
                        if (!string.IsNullOrEmpty(bukkenStartDateStr)) {
                            bukkenStartDate = new DateTime(int.Parse(bukkenStartDateStr.Substring(0, 4)), int.Parse(bukkenStartDateStr.Substring(4, 2)), int.Parse(bukkenStartDateStr.Substring(6, 2)));
                        }
                        DateTime? bukkenEndDate = null;
                        if (!string.IsNullOrEmpty(bukkenEndDateStr)) {
                            bukkenEndDate = new DateTime(int.Parse(bukkenEndDateStr.Substring(0, 4)), int.Parse(bukkenEndDateStr.Substring(4, 2)), int.Parse(bukkenEndDateStr.Substring(6, 2)));
                        }

                        List<QueryExpression> bukkenExprList = new List<QueryExpression>();

                        //日付のみ文字列にして検索(以上)
                        if (bukkenStartDate.HasValue) {
                            bukkenExprList.Add(new QueryExpression() {
                                TargetProp = "AcqDate",
                                Operator = QueryOperator.StringLargerThan,
                                Literal = bukkenStartDate.Value.ToString("yyyy/MM/dd")
                            });
                        }
                        //日付のみを文字列にして検索(未満)
                        if (bukkenEndDate.HasValue) {
                            bukkenExprList.Add(new QueryExpression() {
                                TargetProp = "AcqDate",
                                Operator = QueryOperator.StringSmaller,
                                Literal = bukkenEndDate.Value.AddDays(1).ToString("yyyy/MM/dd")
                            });
                        }

                        // Records whose BukkenId equals 0 are excluded in every case, whatever the
                        // date bounds.
                        bukkenExprList.Add(new QueryExpression() { TargetProp = "BukkenId", Operator = QueryOperator.NumEqual, Literal = "0", Not = true });

                        ToukiJohoFudousanManager toukiJohoManager = new ToukiJohoFudousanManager();

                        ToukiJohoDataListBase toukiJohoList = toukiJohoManager.GetToukiJohoFudousanList(bukkenExprList);
                        toukiJohoList.SortItems("AcqDate", true);

                        Dictionary<string, string> anchorDates = new Dictionary<string, string>();
                        foreach (ToukiJohoDataBase toukiJoho in toukiJohoList) {
                            IKVBag toukiJohoKV = toukiJoho.ToKVBag();
                            //ここで物件コードの重複禁止
                            string gtKey = toukiJohoKV["BukkenId"];
                            // Only BukkenIds not yet linked in the BukkenBox category are
                            // reported. Records with an empty AcqDate are skipped, and a date that
                            // fails to parse is dropped by the empty catch.
                            if (!ToukiJoho.Util.LTjsG2LinkUtil.Instance.ExistsG2(ToukiJoho.Util.LTjsG2Link.CategoryType.BukkenBox, gtKey)) {
                                //従前データ格納
                                string idate = toukiJohoKV["AcqDate"];
                                if (string.IsNullOrEmpty(idate)) {
                                    continue;
                                }
                                try {
                                    DateTime idateDate = DateTime.Parse(idate);
                                    // The stamp is re-formatted as yyyyMMddHHmmss, the same
                                    // 14-digit form that appears in the output values.
                                    idate = idateDate.ToString("yyyyMMddHHmmss");
                                    if (anchorDates.Keys.Contains(gtKey) && idate.CompareTo(anchorDates[gtKey]) < 0) {
                                        continue;
                                    }
                                    anchorDates.Add(gtKey, idate);
                                } catch { }
                            }
                        }

                        int index = 0;
                        foreach (string key in anchorDates.Keys) {
                            // Output entries are numbered from 0 in dictionary order as
                            // BukkenBox0, BukkenBox1 and so on, each holding "id:stamp". For
                            // example, BukkenId 12 gives a value of "12:" followed by its 14-digit
                            // stamp.
                            GetOldDatasParam.Add("BukkenBox" + index, key + ":" + anchorDates[key]);
                            index++;
                        }

                        DateTime? syougyouStartDate = null;
                        if (!string.IsNullOrEmpty(syougyouStartDateStr)) {
                            syougyouStartDate = new DateTime(int.Parse(syougyouStartDateStr.Substring(0, 4)), int.Parse(syougyouStartDateStr.Substring(4, 2)), int.Parse(syougyouStartDateStr.Substring(6, 2)));
                        }
                        DateTime? syougyouEndDate = null;
                        if (!string.IsNullOrEmpty(syougyouEndDateStr)) {
                            syougyouEndDate = new DateTime(int.Parse(syougyouEndDateStr.Substring(0, 4)), int.Parse(syougyouEndDateStr.Substring(4, 2)), int.Parse(syougyouEndDateStr.Substring(6, 2)));
                        }

                        List<QueryExpression> syougyouExprList = new List<QueryExpression>();

                        //日付のみ文字列にして検索(以上)
                        if (syougyouStartDate.HasValue) {
                            syougyouExprList.Add(new QueryExpression() {
                                TargetProp = "AcqDate",
                                Operator = QueryOperator.StringLargerThan,
                                Literal = syougyouStartDate.Value.ToString("yyyy/MM/dd")
                            });
                        }
                        //日付のみを文字列にして検索(未満)
                        if (syougyouEndDate.HasValue) {
                            syougyouExprList.Add(new QueryExpression() {
                                TargetProp = "AcqDate",
                                Operator = QueryOperator.StringSmaller,
                                Literal = syougyouEndDate.Value.AddDays(1).ToString("yyyy/MM/dd")
                            });
                        }

                        // The SyougyouBox half applies the same date-bound logic without the
                        // zero-ID filter. It is keyed by MeiboId and checked against SyougyouBox
                        // links.
                        ToukiJohoSyougyouManager toukiJohoSyougyouManager = new ToukiJohoSyougyouManager();

                        ToukiJohoDataListBase toukiJohoSyougyouList = toukiJohoSyougyouManager.GetToukiJohoList(syougyouExprList);
                        toukiJohoSyougyouList.SortItems("AcqDate", true);

                        Dictionary<string, string> anchorSyougyouDates = new Dictionary<string, string>();
                        foreach (ToukiJohoDataBase toukiJoho in toukiJohoSyougyouList) {
                            IKVBag toukiJohoKV = toukiJoho.ToKVBag();
                            //ここで名簿コードの重複禁止
                            string gtKey = toukiJohoKV["MeiboId"];
                            if (!ToukiJoho.Util.LTjsG2LinkUtil.Instance.ExistsG2(ToukiJoho.Util.LTjsG2Link.CategoryType.SyougyouBox, gtKey)) {
                                //従前データ格納
                                string idate = toukiJohoKV["AcqDate"];
                                if (string.IsNullOrEmpty(idate)) {
                                    continue;
                                }
                                try {
                                    DateTime idateDate = DateTime.Parse(idate);
                                    idate = idateDate.ToString("yyyyMMddHHmmss");
                                    if (anchorSyougyouDates.Keys.Contains(gtKey) && idate.CompareTo(anchorSyougyouDates[gtKey]) < 0) {
                                        continue;
                                    }
                                    anchorSyougyouDates.Add(gtKey, idate);
                                } catch { }
                            }
                        }
                        int indexSyougyou = 0;
                        foreach (string key in anchorSyougyouDates.Keys) {
                            // Both halves write into one dictionary; their key prefixes differ, so
                            // the two numbering sequences never collide.
                            GetOldDatasParam.Add("SyougyouBox" + indexSyougyou, key + ":" + anchorSyougyouDates[key]);
                            indexSyougyou++;
                        }


                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        doCmdResponse.SetDictionaryBody(GetOldDatasParam);
                        break;
                    //新規見取り込み物件取得：対応する参照データを取得する
                    case "GETOLDDATA":
                        string g2Category;
                        if (!parameter.Items.TryGetValue("G2Category", out g2Category)) {
                            g2Category = string.Empty;
                        }
                        string g2CategoryId;
                        if (!parameter.Items.TryGetValue("G2CategoryId", out g2CategoryId)) {
                            g2CategoryId = string.Empty;
                        }

                        Dictionary<string, string> getOldDatas = new Dictionary<string, string>();

                        // Each call works in a new folder under LocalWorkDir\TempFiles, named by a
                        // GUID in N format (32 hex digits without dashes), so repeated runs never
                        // share files.
                        string impSourcePath = SymbolMap.Instance.GetEvalString(@"$(LocalWorkDir)TempFiles\" + Guid.NewGuid().ToString("N"));
                        // g2Category is matched lower-cased. A value matching neither branch
                        // creates nothing, so unless the folder already exists, the existence
                        // check below throws and the command returns Error.
                        switch (g2Category.ToLower()) {
                            case "bukkenbox":
                                string impSourceDir = JalsaLia.QUABEVIK.ToukiJoho.Util.G2DataConnectUtil.GetToukiboDataPath("bukken", g2CategoryId);
                                string fileBox = Path.Combine(impSourceDir, @"TJSData.zip");

                                // The zip is required; all of its contents are extracted into the
                                // work folder before the individual files are replaced.
                                if (!File.Exists(fileBox)) {
                                    throw new Exception("取込のためのzipファイルが存在していません");
                                }

                                //解凍して必要なファイルをリネーム
                                JalsaLia.Util.Zip.ZipUtil.ExtractZipAll(fileBox, impSourcePath);
                                // The record's own <id>.xml replaces any Bukken.xml from the zip.
                                // The old file is deleted first because File.Copy without
                                // overwrite throws when the target exists.
                                string fileKvp = Path.Combine(impSourceDir, g2CategoryId + @".xml");
                                string fileBukken = Path.Combine(impSourcePath, "Bukken.xml");
                                if (File.Exists(fileBukken)) {
                                    File.Delete(fileBukken);
                                }
                                File.Copy(fileKvp, fileBukken);

                                //陳述の場合は一棟リンクが存在した場合に取得する
                                string ittouLinkID = string.Empty;
                                // The linked building ID is read from /bukken/一棟リンク/ittouid in the
                                // record XML. When it is present, the matching XML must exist and
                                // is copied in as Ittou.xml; otherwise the command fails.
                                XDocument docBukken = XDocument.Load(fileKvp);
                                if (docBukken != null && docBukken.XPathSelectElement("/bukken/一棟リンク/ittouid") != null)
                                {
                                    ittouLinkID = docBukken.XPathSelectElement("/bukken/一棟リンク/ittouid").Value;
                                }

                                //Bukken.xmlから一棟リンク情報を取得して、Ittou.xmlがあったらそれも持ってくる
                                if (!string.IsNullOrEmpty(ittouLinkID))
                                {
                                    //一棟情報が存在しているか
                                    string IttouDir = JalsaLia.QUABEVIK.ToukiJoho.Util.G2DataConnectUtil.GetToukiboDataPath("ittou", ittouLinkID);
                                    string ittouBox = Path.Combine(IttouDir, ittouLinkID + @".xml");

                                    if (!File.Exists(ittouBox))
                                    {
                                        throw new Exception("一棟Xmlが存在しません。");
                                    }

                                    string ittouPath = Path.Combine(impSourcePath, "Ittou.xml");
                                    if (File.Exists(ittouPath))
                                    {
                                        File.Delete(ittouPath);
                                    }
                                    File.Copy(ittouBox, ittouPath);
                                }


                                //INFORMERのファイルをコピー
                                foreach (string informerFileName in Directory.GetFiles(impSourceDir)) {
                                    // Any file in the source folder whose name contains informer,
                                    // in any letter case, is copied in, but a same-named file
                                    // already extracted from the zip is kept.
                                    if (informerFileName.ToLower().Contains("informer")) {
                                        string copyPath = Path.Combine(impSourcePath, Path.GetFileName(informerFileName));
                                        if (!File.Exists(copyPath)) {
                                            File.Copy(informerFileName, copyPath);
                                        }


                                    }
                                }

                                //照会XMLもコピー
                                string xmlSyoukai = Path.Combine(impSourcePath, "Syoukai.xml");
                                if (File.Exists(xmlSyoukai))
                                {
                                    File.Delete(xmlSyoukai);
                                }
                                // Syoukai.xml is always rebuilt from the database rather than
                                // taken from the zip: one Syoukai element per TJSyoukaiF row for
                                // this BukkenId, with SyoukaiNo passed through HankakuToZenkaku
                                // and SeikyuId left empty.
                                XDocument xmlSyoukaiDoc = new XDocument();
                                XElement xSyoukaiRoot = new XElement("SyoukaiList");
                                xmlSyoukaiDoc.Add(xSyoukaiRoot);

                                IDBProvider gTProvider = G2ConnectionPool.Instance.GetProvider("ToukiboDB");
                                QueryCondition queryCondition = new QueryCondition();
                                queryCondition.TableName = "TJSyoukaiF";
                                // ToIdLiteral turns the ID into a normalized number literal, so
                                // "0042" becomes 42, while a non-numeric ID yields NULL.
                                queryCondition.AddExpression(new QueryExpression { TargetProp = "BukkenId", Operator = QueryOperator.NumEqual, Literal = ToIdLiteral(g2CategoryId) });

                                IKVBagList gTData = gTProvider.Get(queryCondition);

                                foreach (IKVBag list in gTData)
                                {
                                    XElement fudousansXml = new XElement("Syoukai",
                                        new XElement("SyoukaiNo", JalsaLia.Util.StringUtility.HankakuToZenkaku(list["SyoukaiNo"])),
                                        new XElement("SyoukaiNoIssuedYMD", list["SyoukaiNoIssuedYMD"]),
                                        new XElement("SyoukaiNoLimit", list["SYoukaiNoLimit"]),
                                        new XElement("Used", list["Used"]),
                                        new XElement("SeikyuId", "") //請求IDは、取得してくる必要がないので空にする。
                                    );
                                    xSyoukaiRoot.Add(fudousansXml);
                                }
                                xmlSyoukaiDoc.Save(xmlSyoukai);

                                break;
                            case "syougyoubox":
                                //商業の冒頭陳述の場合は名簿から該当の登記情報を取ってくる
                                string meiboZip = QuabevikSyougyouToukiboImpl.GetMeiboDir(g2CategoryId);
                                string fileMeiboZip = Path.Combine(meiboZip, "TJSDATA.ZIP");
                                if (File.Exists(fileMeiboZip) == false) {
                                    throw new Exception("取込のためのzipファイルが存在していません");
                                }
                                JalsaLia.Util.Zip.ZipUtil.ExtractZipAll(fileMeiboZip, impSourcePath);

                                try {

                                    // This is the same Syoukai.xml rebuild, taken from TJSyoukaiS
                                    // by MeiboId, but any failure here is swallowed, so the
                                    // command can still succeed without that file.
                                    string xmlMeiboSyoukai2 = Path.Combine(impSourcePath, "Syoukai.xml");
                                    if (File.Exists(xmlMeiboSyoukai2)) {
                                        File.Delete(xmlMeiboSyoukai2);
                                    }
                                    XDocument xmlSyoukaiDoc2 = new XDocument();
                                    XElement xSyoukaiRoot2 = new XElement("SyoukaiList");
                                    xmlSyoukaiDoc2.Add(xSyoukaiRoot2);

                                    IDBProvider gTProvider2 = G2ConnectionPool.Instance.GetProvider("ToukiboDB");
                                    QueryCondition queryCondition2 = new QueryCondition();
                                    queryCondition2.TableName = "TJSyoukaiS";
                                    queryCondition2.AddExpression(new QueryExpression { TargetProp = "MeiboId", Operator = QueryOperator.NumEqual, Literal = ToIdLiteral(g2CategoryId) });

                                    IKVBagList gTData2 = gTProvider2.Get(queryCondition2);

                                    foreach (IKVBag list in gTData2) {
                                        XElement fudousansXml = new XElement("Syoukai",
                                            new XElement("SyoukaiNo", JalsaLia.Util.StringUtility.HankakuToZenkaku(list["SyoukaiNo"])),
                                            new XElement("SyoukaiNoIssuedYMD", list["SyoukaiNoIssuedYMD"]),
                                            new XElement("SyoukaiNoLimit", list["SYoukaiNoLimit"]),
                                            new XElement("Used", list["Used"]),
                                            new XElement("SeikyuId", "") //請求IDは、取得してくる必要がないので空にする。
                                        );
                                        xSyoukaiRoot2.Add(fudousansXml);
                                    }
                                    xmlSyoukaiDoc2.Save(xmlMeiboSyoukai2);
                                }
                                catch {
                                }
                                break;
                        }

                        if (!Directory.Exists(impSourcePath)) {
                            throw new Exception("取込用データの生成に失敗しました");
                        }
                        // The caller receives only the work folder path, under TargetDir.
                        getOldDatas.Add("TargetDir", impSourcePath);

                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        doCmdResponse.SetDictionaryBody(getOldDatas);

                        break;
                    //登記簿インポート取込完了：取込みによって作成されたIDから該当カテゴリ・IDの登記情報コードに登記情報の情報を保存する
                    case "SETLINK":
                        string category3;
                        if (!parameter.Items.TryGetValue("Category", out category3)) {
                            category3 = string.Empty;
                        }
                        string categoryId3;
                        // Missing values default to empty, but G2CategoryId goes through
                        // int.Parse, so an empty or non-numeric value throws and the command
                        // returns Error before anything is written.
                        if (!parameter.Items.TryGetValue("CategoryId", out categoryId3)) {
                            categoryId3 = string.Empty;
                        }
                        string g2CategoryId3;
                        if (!parameter.Items.TryGetValue("G2CategoryId", out g2CategoryId3)) {
                            g2CategoryId3 = string.Empty;
                        }
                        string updDate3;
                        if (!parameter.Items.TryGetValue("UpdatedDate", out updDate3)) {
                            updDate3 = string.Empty;
                        }
                        ToukiJoho.Util.LTjsG2Link.LTjsG2Item linkData = new ToukiJoho.Util.LTjsG2Link.LTjsG2Item();
                        linkData.Category = ToukiJoho.Util.LTjsG2LinkUtil.Instance.ConvertCategory(category3);
                        linkData.LTjsID = categoryId3;
                        linkData.LTjsDate = updDate3;
                        linkData.G2ID = int.Parse(g2CategoryId3);
                        JalsaLia.QUABEVIK.ToukiJoho.Util.LTjsG2LinkUtil.Instance.Update(linkData);

                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        break;
                    //ビューアの起動：IDから不動産書類を起動する
                    case "NAVIGATE":
                        //ライセンスチェックの前に登記情報バージョンチェックを行う
                        try
                        {
                            // Version check, then license test, as in the anchor handlers; both
                            // return directly and bypass the outer catch.
                            JalsaLia.QUABEVIK.Driver.UpdateCheckerUtil.CheckDSVersion();
                        }
                        catch (Exception ex)
                        {
                            doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                            doCmdResponse.SetExceptionBody(ex);
                            return doCmdResponse;
                        }


                        //ライセンスのチェック
                        if (!IsRightsCheck()) {
                            return RightsCheckErrorResult();
                        }
                        //指定されたIDのビューアを開いて、閉じたらゴミ箱アンカーを生成するかを確認する
                        List<ToukiJohoFudousan> naviItems = new List<ToukiJohoFudousan>();
                        List<ToukiJohoFudousan> hiddenItems = new List<ToukiJohoFudousan>();
                        // flagOverWrite records the single confirmation. Null means the user has
                        // not been asked yet, true means every later imported record is re-fetched
                        // without asking, and false means they are all skipped. Records not yet
                        // imported are never affected.
                        bool? flagOverWrite = null;
                        foreach (string id in uniqueIds) {
                            ToukiJohoFudousan data = toukijohomgr.GetToukiJohoFudousan(id);
                            if (data != null) {
                                //取得済みかどうかのチェックを行う
                                if (data.IsImported) {
                                    //上書きフラグが未設定だった場合は確認ダイアログを出す
                                    if (flagOverWrite.HasValue == false) {
                                        //NOなら処理をとめる
                                        if (MessageBox.Show("取得済みのものを再取得する場合には料金が発生します。\n再取得してもよろしいですか？", "再取得確認", MessageBoxButton.YesNo) == MessageBoxResult.No) {
                                            flagOverWrite = false;
                                            continue;
                                        }
                                        flagOverWrite = true;
                                    }
                                    else if (flagOverWrite.Value == false) {
                                        //上書きフラグがfalseの場合処理をスキップ
                                        continue;
                                    }

                                    // An imported record is not opened directly. A hidden copy is
                                    // created from its Id and that copy is navigated; a null
                                    // result drops the record.
                                    CreateResultCtx createResult = toukijohomgr.CreateEntry(new CreateRequestCtx(data.Id) { IsHidden = true });

                                    if (createResult != null) {
                                        ToukiJohoFudousan hiddenData = createResult.Fudousan;
                                        naviItems.Add(hiddenData);
                                        hiddenItems.Add(hiddenData);
                                    }
                                }
                                else {
                                    naviItems.Add(data);
                                }
                            }
                        }

                        if (naviItems.Count > 0) {
                            bool IsNavigateOk = false;
                            try {
                                // A false return or any exception from NavigateTo ends the command
                                // with StatusUnknown, and the hidden copies created above are not
                                // reported.
                                IsNavigateOk = toukijohomgr.NavigateTo(naviItems);
                            } catch {
                                IsNavigateOk = false;
                            }
                            if (IsNavigateOk == false) {
                                break;
                            }
                            // Only the hidden copies become anchors in the response; records that
                            // were navigated as they stood add nothing to the list.
                            ExternalAnchorList anchors = new ExternalAnchorList();
                            foreach (ToukiJohoFudousan toukijoho in hiddenItems) {
                                anchors.AnchorList.Add(CreateExternalAnchor(toukijoho));
                            }
                            doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                            doCmdResponse.SetExternalAnchorListBody(anchors);
                        }
                        else {
                            // With nothing to show, the user is told so and the response stays
                            // StatusUnknown.
                            MessageBox.Show("登記情報取得の対象となる情報が取得できなかったため、処理を中断します。");
                        }
                        break;
                    //ビューアのコピー：IDから不動産書類のコピー
                    case "COPY":
                        //登記情報バージョンチェック
                        try {
                            JalsaLia.QUABEVIK.Driver.UpdateCheckerUtil.CheckDSVersion();
                        }
                        catch (Exception ex) {
                            doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                            doCmdResponse.SetExceptionBody(ex);
                            return doCmdResponse;
                        }
                        //ライセンスのチェック
                        if (!IsRightsCheck()) {
                            return RightsCheckErrorResult();
                        }
                        // Only the first unique ID is used, since the loop breaks after one call.
                        // The creation handler repeats the version and license checks and receives
                        // null common data. Its response, Error included, becomes this command's
                        // response. With no IDs the response stays StatusUnknown.
                        foreach (string id in uniqueIds) {
                            //パラメータの作成
                            IJalsaLiaDoCmdParameter paramater = new DoCmdParameter();
                            paramater.Items.Add(ANCHOR_KEY_NAME, id);
                            //アンカー作成を実行
                            doCmdResponse = DoCmdCreateAnchorTargetImpl(appUser, paramater, null);
                            break;
                        }
                        break;
                    //COM使用可：不動産書類が使用可能かを返却する。
                    case "CHECKRIGHTS":
                        // Success or the standard license error, with no version check.
                        if (IsRightsCheck()) {
                            doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        }
                        else {
                            doCmdResponse = RightsCheckErrorResult();
                        }
                        break;
                    //パスワードコンフィグ取得
                    case "GETPASSWORDCONFIG":
                        // These three queries use the parameterless constructor and put the
                        // MigrationManager result straight into the body text; no status is set
                        // here.
                        doCmdResponse = new DoCmdResponse();
                        doCmdResponse.Body = MigrationManager.GetPasswordConfig();
                        break;
                    //ユーザーリスト取得
                    case "GETUSERLIST":
                        doCmdResponse = new DoCmdResponse();
                        doCmdResponse.Body = MigrationManager.GetUserList();
                        break;
                    //環境設定取得
                    case "GETENVCONFIG":
                        doCmdResponse = new DoCmdResponse();
                        doCmdResponse.Body = MigrationManager.GetEnvConfig();
                        break;
                    //　個々の物件詳細情報をすべて返却する
                    case "GETTOUKIJOHO":
                        //登記データを返却するコマンドが無かったのでここ
                        foreach (string id in uniqueIds) {
                            // Only the first unique ID is answered. A missing record still yields
                            // Success, with a single Syozai entry holding a not-found message.
                            ToukiJohoFudousanVM targetData = toukijohomgr.GetToukiJohoFudousanVM(id);
                            if (targetData != null) {
                                doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                                doCmdResponse.SetDictionaryBody(targetData.ConvertToDictionary());
                            }
                            else {
                                //返り値がnull時も正常終了
                                doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                                //システムエラーにならないように、所在にメッセージを設定して返す。
                                doCmdResponse.SetDictionaryBody(new Dictionary<string, string>() { { "Syozai", "≪データが見つかりません。削除された可能性があります。≫" } });
                            }
                            break;
                        }
                        break;
                    //物件情報の取得
                    case "GETBUKKENDATALIST":
                        CommonDataAccessor commonAccessor = new CommonDataAccessor();
                        List<string> idList = new List<string>();
                        try {
                            // Success is set before the loop, so an empty ID list returns an empty
                            // accessor. Each BukkenId is merged once: a later ID pointing at an
                            // already-seen BukkenId is skipped.
                            doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                            foreach (string id in uniqueIds) {
                                ToukiJohoFudousanVM targetData = toukijohomgr.GetToukiJohoFudousanVM(id);

                                if (targetData != null) {
                                    if (!idList.Contains(targetData.BukkenId)) {
                                        Dictionary<string, string> param = new Dictionary<string, string>();
                                        param[ANCHOR_KEY_NAME] = id;

                                        List<string> formats = new List<string>();
                                        formats.Add(@"bukken");
                                        formats.Add(@"kanyosya");

                                        // Reuses the common-format handler for bukken and
                                        // kanyosya. A non-Success response is ignored, but its
                                        // BukkenId is still marked as seen.
                                        IJalsaLiaDoCmdResponse response = DoCmdGetCommonFormatDatasImpl(appUser, param, formats.ToArray());

                                        if (response.Status == ResponseStatus.Success) {
                                            foreach (BukkenAccessor data in response.GetCommonDataBody().BukkenList) {
                                                commonAccessor.BukkenList.Add(data);
                                            }

                                            foreach (KanyosyaAccessor data in response.GetCommonDataBody().KanyosyaList) {
                                                commonAccessor.KanyosyaList.Add(data);
                                            }

                                        }
                                        idList.Add(targetData.BukkenId);
                                    }
                                }
                            }
                            doCmdResponse.SetCommonDataBody(commonAccessor);
                        }
                        catch (System.Exception ex) {
                            throw ex;
                        }
                        break;
                    //GETSERVERNAME：サーバー名の取得
                    case "GETSERVERNAME":
                        doCmdResponse = new DoCmdResponse();
                        // The server name is derived from the data root directory path and
                        // returned as a header, not in the body.
                        doCmdResponse.Header.Add("ServerName", G2EnvPath.GetServerNameFromDataRootDir());
                        break;
                }
            }
            catch (Exception ex) {
                Log.Write(ex);
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
            }
            return doCmdResponse;
        }
        /// <summary>
        /// ターゲットの削除可能問い合わせの実体
        /// </summary>
        /// <param name="appUser">アプリケーションユーザー情報</param>
        /// <param name="paramList">アンカーに格納されているパラメタ</param>
        /// <returns>応答データ</returns>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorCanDeleteTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList) {
            // Only the license test runs. The answer is true only for a record that exists and is
            // not imported; a missing record answers false, still inside a Success response.
            DoCmdResponse doCmdResponse = new DoCmdResponse(ResponseStatus.StatusUnknown);
            //ライセンスのチェック
            if (!IsRightsCheck()) {
                return RightsCheckErrorResult();
            }

            try {
                if (paramList.ContainsKey(ANCHOR_KEY_NAME)) {
                    string id = paramList[ANCHOR_KEY_NAME];
                    var toukijohomgr = new ToukiJohoFudousanManager();
                    var toukijoho = toukijohomgr.GetToukiJohoFudousan(id);

                    if (toukijoho != null) {
                        BooleanStatusAccessor bStatus = new BooleanStatusAccessor();
                        bStatus.Status = false;
                        if (!toukijoho.IsImported) {
                            bStatus.Status = true;
                        }
                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        doCmdResponse.SetBooleanStatusBody(bStatus);
                    }
                    else {
                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        doCmdResponse.SetBooleanStatusBody(new BooleanStatusAccessor { Status = false });
                    }
                }
            }
            catch (Exception ex) {
                Log.Write(ex);
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
            }
            return doCmdResponse;
        }

        /// <summary>
        /// ターゲットの情報（ロック状態）問い合わせの実体
        /// </summary>
        /// <param name="appUser">アプリケーションユーザー情報</param>
        /// <param name="paramList">アンカーに格納されているパラメタ</param>
        /// <returns>応答データ</returns>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorGetStatusImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList) {
            DoCmdResponse doCmdResponse = new DoCmdResponse(ResponseStatus.StatusUnknown);
            //ライセンスのチェック
            if (!IsRightsCheck()) {
                return RightsCheckErrorResult();
            }
            try {
                if (paramList.ContainsKey(ANCHOR_KEY_NAME)) {
                    string id = paramList[ANCHOR_KEY_NAME];
                    var toukijohomgr = new ToukiJohoFudousanManager();
                    var toukijoho = toukijohomgr.GetToukiJohoFudousan(id);
                    if (toukijoho != null) {
                        AnchorStatusAccessor aStatus = new AnchorStatusAccessor();
                        // Imported records report NeedsCreate and the others NeedsEdit; a failed
                        // lock attempt below overrides either with Locked.
                        aStatus.Status = AnchorTargetStatus.None;
                        if (toukijoho.IsImported) {
                            aStatus.Status = AnchorTargetStatus.NeedsCreate;
                        }
                        else {
                            aStatus.Status = AnchorTargetStatus.NeedsEdit;
                        }
                        // The lock key is built from the Lock_Fudousan target, the record Id and
                        // an empty third part, and the same key is passed twice to obtain the edit
                        // lock object.
                        string lockKey = ToukiJoho.Util.ToukiJohoLockUtil.GetLockID(Util.LockTarget.Lock_Fudousan, toukijoho.Id, string.Empty);

                        // The using block disposes the lock object as soon as the probe is done,
                        // so the check does not hold the object afterwards.
                        using (var lockObject = Legal.G2Bridge.G2Storage.ResourceLock.G2ResourceLockMgr.Instance.GetEditLockObject(lockKey, lockKey)) {
                            //ロックが取得できない場合は編集中とする
                            if (lockObject.LockResource() == false) {
                                aStatus.Status = AnchorTargetStatus.Locked;
                            }
                        }

                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        doCmdResponse.SetAnchorStatusBody(aStatus);
                    }
                    else {
                        // A missing record gives a Success response whose status body is Error.
                        doCmdResponse = new DoCmdResponse(ResponseStatus.Success);
                        doCmdResponse.SetAnchorStatusBody(new AnchorStatusAccessor { Status = AnchorTargetStatus.Error });
                    }
                }
            }
            catch (Exception ex) {
                Log.Write(ex);
                doCmdResponse = new DoCmdResponse(ResponseStatus.Error);
                doCmdResponse.SetExceptionBody(ex);
            }
            return doCmdResponse;
        }

        /// <summary>
        /// ターゲットの選択（アンカーの受取）
        /// </summary>
        /// <param name="appUser">アプリケーションユーザー情報</param>
        /// <param name="parameter">選択時に与えられたパラメタ</param>
        /// <returns>応答データ</returns>
        protected override IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter) {
            //現状対象がない
            return new DoCmdResponse(ResponseStatus.StatusUnknown);
        }

        /// <summary>
        /// データバインドを生成するXML取得（登記情報には対象がない）
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorGetStreamImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList) {
            // Reports NotSupport, unlike the other stub handlers here, which return StatusUnknown.
            return new DoCmdResponse(ResponseStatus.NotSupport);
        }

        /// <summary>
        /// アンカー情報を提供先に追加する処理の実体
        /// </summary>
        /// <param name="appUser">アプリケーションユーザー情報</param>
        /// <param name="paramList">追加先のアンカーのパラメタ</param>
        /// <param name="commonData">共通情報データ</param>
        /// <returns>応答データ</returns>
        protected override IJalsaLiaDoCmdResponse DoCmdAddCommonFormatDatasImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, CommonDataAccessor commonData) {
            //現状対象がない
            return new DoCmdResponse(ResponseStatus.StatusUnknown);
        }

        /// <summary>
        /// リクエストのパラメタを文字列に変換
        /// </summary>
        /// <param name="parameter">パラメタの情報</param>
        /// <returns>パラメタを文字列にしたもの</returns>
        private string GetParameterStr(IJalsaLiaDoCmdParameter parameter) {
            string retStr = string.Empty;
            try {
                // Formats key:'value' pairs joined by ", ", so items a=1 and b=2 give a:'1',
                // b:'2'. Any exception, such as from a null parameter, yields an empty string.
                foreach (string key in parameter.Items.Keys) {
                    if (!string.IsNullOrEmpty(retStr)) {
                        retStr += ", ";
                    }
                    retStr += key + ":'" + parameter.Items[key] + "'";
                }
            } catch {
                retStr = string.Empty;
            }
            return retStr;
        }

        /// <summary>
        /// アンカーリスト文字列から個々のアンカー文字列のリストを作る
        /// </summary>
        /// <param name="anchorList">アンカーリスト文字列</param>
        /// <returns>結果</returns>
        private string[] GetAnchorStringFormAnchorStringList(string anchorList) {
            // Split keeps empty segments, so "id:1;;id:2;" yields four strings, two of them empty.
            // GetAnchorKVPair turns those into pairs with a null key, which the caller skips.
            return anchorList.Split(';');
        }

        /// <summary>
        /// アンカー文字列からKeyValuePairを返却
        /// </summary>
        /// <param name="anchorString">アンカーを文字列化したもの</param>
        /// <returns>結果</returns>
        private KeyValuePair<string, string> GetAnchorKVPair(string anchorString) {
            try {
                // Only the first two colon-separated parts are used: "id:5" and "id:5:x" both give
                // (id, 5). A string without a colon makes ElementAt(1) throw, and the default pair
                // with null key and value is returned.
                string[] keyAndValue = anchorString.Split(':');
                return new KeyValuePair<string, string>(keyAndValue.ElementAt<string>(0), keyAndValue.ElementAt<string>(1));
            } catch { }
            return new KeyValuePair<string, string>();
        }

        /// <summary>
        /// StringListをカンマ区切りの文字列に変換
        /// </summary>
        /// <param name="list">string型のリスト</param>
        /// <returns>結果</returns>
        private string ArrayToString(List<string> list) {
            string retStr = string.Empty;
            try {
                // Joins with a plain comma, so bukken and summary give bukken,summary. A comma is
                // added only once the result is non-empty, so a leading empty element leaves no
                // trace, while a later one shows as two adjacent commas.
                foreach (string value in list) {
                    if (!string.IsNullOrEmpty(retStr)) {
                        retStr += ",";
                    }
                    retStr += value;
                }
            } catch {
                retStr = string.Empty;
            }
            return retStr;
        }

        /// <summary>
        /// IDを検索条件の数値リテラルに変換する（数値でない場合は一致しないNULLを返す）
        /// </summary>
        /// <param name="id">ID文字列</param>
        /// <returns>数値リテラル</returns>
        private static string ToIdLiteral(string id) {
            long value;
            // long.TryParse with the default style accepts surrounding spaces and a sign, so "
            // 0042" becomes 42. Anything else, including null or empty, gives the literal NULL.
            if (long.TryParse(id, out value)) {
                return value.ToString();
            }
            return "NULL";
        }

    }
}
