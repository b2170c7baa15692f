/*
 * Handles the DoCmd requests aimed at cases (jiken) addressed by anchors: it creates a new case
 * sheet and answers with an anchor, opens an edit view, exports case data in common formats,
 * imports attendants and documents into a case, and reports anchor status. DoCmdImpl routes the
 * command strings CREATE, EDIT and SELECT to the matching anchor handlers. The create and
 * add-common-data handlers both pass incoming data to importAttendant and importDocument, which
 * write link and document records through AttendLinkDA and DocumentDA. The anchors carry a
 * "baseid" parameter, and the edit, export, add and status handlers read it back and reload the
 * case through JikenDA.Get. Exceptions inside the handlers that catch them become
 * DoCmdResponseError results, and the static logger is shared by instance and static members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalsaLia.Database;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.JALBEVIK.Jiken.Model;
using JalsaLia.JALBEVIK.Attend.Model;
using JalsaLia.JALBEVIK.Jiken.View;
using JalsaLia.JALBEVIK.Document.Model;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2ENV;

namespace JalsaLia.JALBEVIK.Jiken
{
    /// <summary>
    /// 案件情報に対するアクセスを行うサービスクラス
    /// </summary>
    public class JikenAccessService : AbstractDoCmdService
    {
        /// <summary>
        /// サービスの設計図上のサービス名 デフォルトは空文字と同義
        /// </summary>
        private readonly string _serviceName = string.Empty;

        /// <summary>
        /// Stores the name that GetServiceName reports; the constructor overwrites the empty
        /// default, so a null argument is returned as null.
        /// </summary>
        public JikenAccessService(string serviceName)
        {
                _serviceName = serviceName;
        }

        //サービスの設計図上のサービス名を返す
        //デフォルトは空文字と同義
        protected override string GetServiceName()
        {
                return _serviceName;
        }

        /// <summary>
        /// Reads "jikentype" from the parameters, falling back to "民事事件". It creates and saves a
        /// sheet of that type and imports any attendants and documents given in commonData. It
        /// answers with an anchor that carries the new base ID and the case type.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdCreateAnchorTargetImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, CommonDataAccessor commonData)
        {
            // Stays OK unless the catch below replaces it with an error response.
            DoCmdResponse response = new DoCmdResponse(ResponseStatus.OK);
            string jikenType = string.Empty;
            try
            {
                // A null Items or a missing key throws, and the empty catch swallows it, which
                // leaves jikenType blank so the default type applies.
                if (parameter != null)
                    jikenType = parameter.Items["jikentype"];
            }
            catch
            {
            }

            //指定がないということは民事事件であると認識する
            if (StringUtility.IsBlank(jikenType))
                jikenType = "民事事件";

            try
            {
                //Parameterによってそれぞれ依頼の案件を作る
                SheetEntity sheet = SheetDA.Create(jikenType, null);

                // Only the four listed case types get Tetsuzuki cleared; "相談", "裁判外業務" and any
                // unknown type keep whatever SheetDA.Create put there.
                switch (jikenType)
                {
                    case "相談":
                    case "裁判外業務":
                        break;
                    case "民事事件":
                    case "刑事事件":
                    case "行政事件":
                    case "他事件":
                        sheet.Tetsuzuki = "";
                        break;
                    default:
                        break;
                }

                // The sheet is saved before the imports, which link every imported record to the
                // case's BaseID and to a sheet of the case.
                SheetDA sheetDA = new SheetDA();
                //案件情報ベースを保存する(未プロバイド情報が登録される
                sheetDA.Set(sheet);

                //作成案件にデータの登録を行う
                if (commonData != null)
                {
                    // commonData is null when this handler is reached through DoCmdImpl's CREATE
                    // branch, so nothing is imported on that path.
                    JikenEntity jiken = sheet.GetJikenBase();
                    // The bool results of both imports are ignored, so entries that fail to import
                    // are only logged and the response stays OK.
                    importAttendant(jiken, commonData.KanyosyaList);
                    importDocument(jiken, commonData.SyoruiList);
                }
                
                //アンカーレスポンスの設定を行う
                //アンカーレスポンスにはアプリIDと案件ベースID・案件種別を渡す
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("baseid", sheet.BaseID.ToString());
                paramList.Add("jikentype", jikenType);
                // The anchor targets "jiken" under the kit's app ID; later edit, status and add
                // requests read the "baseid" entry back from it.
                ExternalAnchor extAnchor = new ExternalAnchor(LglTopicsService.Instance.KitManifestAppID, "jiken", paramList);
                response.SetExternalAnchorBody(extAnchor);
            }
            catch (Exception e)
            {
                response = new DoCmdResponseError(e);
            }
            return response;
        }

        /// <summary>
        /// Needs paramList with a "baseid" entry. It loads the case, rejects a missing or deleted
        /// case, chooses a view from the case type and shows it with the base ID. The view is modal
        /// when modeless is false.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorEditTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, IntPtr hParentWnd, bool modeless, Dictionary<string, string> options)
        {
            //リターンするDoCmdコマンド
            DoCmdResponse response = new DoCmdResponse(ResponseStatus.OK);

            try
            {
                //引数チェック
                if (paramList == null)
                    throw new ArgumentNullException();

                if (!paramList.ContainsKey("baseid"))
                    throw new ArgumentException("baseidが指定されていません");

                //リンク/エディット要求された案件をベースに情報をロードする
                string baseId = paramList["baseid"];

                //案件情報をロードして、案件IDから呼出画面IDを特定する
                JikenDA da = new JikenDA();
                // JikenDA.Get returns null both when no record matches and when the query fails,
                // and either case ends in the "cannot load" exception below.
                JikenEntity jikenEntity = da.Get(baseId);

                //案件情報がロードできたか
                if (jikenEntity == null)
                    throw new Exception("案件データがロードできません");

                //案件が削除済みか
                if (jikenEntity.Deleted)
                    throw new Exception("案件は削除されています");

                //ここまで問題がなければ、起動トリガを特定して、起動画面IDを特定して起動操作を行う
                List<string> paramIDList = new List<string>();
                string targetView = string.Empty;
                string baseIdForTargetView = string.Empty;

                //案件種別によってそれぞれ呼出画面を特定する
                switch (jikenEntity.BaseTypeID)
                {
                    // Base type 101 opens "JikenEdit_Nini"; every other type opens "JikenEdit".
                    case JikenDA.JIKEN_TYPEID_NINI:
                        targetView = "JikenEdit_Nini";
                        break;
                    default:
                        targetView = "JikenEdit";
                        break;
                }
                baseIdForTargetView = baseId;

                //オプションによって起動時処理を切り分ける
                if (options != null)
                {
                    // A missing "trigger" key becomes an empty string, and the blank check below
                    // then skips the trigger switch.
                    string trigger = options.ContainsKey("trigger") ? options["trigger"] : string.Empty;

                    //trigger行動なしの場合はここで特に処理は行わない　
                    if (!StringUtility.IsBlank(trigger))
                    {
                        switch (trigger.ToLower())
                        {
                            case "create":
                            case "link":
                                break;
                            case "update":
                                break;
                        }
                    }
                }

                // The view receives exactly one ID, the case's base ID.
                paramIDList.Add(baseIdForTargetView);

                //Topic起動を行う
                LglTopicsService.Instance.Show(targetView, paramIDList.ToArray(), !modeless);

                //正常に表示できた場合はここでこのメソッドを抜け、正常に操作できたことを返す
            }
            catch (Exception e)
            {
                response = new DoCmdResponseError(e);
            }
            return response;
        }

        /// <summary>
        /// Builds a CommonDataAccessor that holds only the sections named in formats. For example,
        /// {"summary","kanyosya"} sets Summary and fills KanyosyaList, and leaves BukkenList and
        /// SyoruiList as constructed. Format names are matched case-sensitively, and unknown names
        /// are ignored. A repeated "summary" overwrites the first, while a repeated list format
        /// appends its items again.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdGetCommonFormatDatasImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, string[] formats)
        {
            DoCmdResponse response = new DoCmdResponse(ResponseStatus.OK);

            try
            {
                //引数チェック
                if (paramList == null)
                    throw new ArgumentNullException();

                if (!paramList.ContainsKey("baseid"))
                    throw new ArgumentException("baseidが指定されていません");

                //ベースIDから対象の案件情報をロードする
                string baseid = paramList["baseid"];
                JikenDA da = new JikenDA();
                // If no case matches, jiken is null, so the first recognised format throws and the
                // catch returns an error. With an empty formats array the response is OK with an
                // empty accessor, and a null formats array throws into the catch.
                JikenEntity jiken = da.Get(baseid);

                CommonDataAccessor access = new CommonDataAccessor();
                //フォーマット分ループして、識別子に従って情報を設定する
                foreach (string format in formats)
                {
                    switch (format)
                    {
                        //案件概要
                        case "summary":
                            access.Summary = jiken.ToSummaryAccessor();
                            break;
                        //物件
                        case "bukken":
                            foreach (BukkenAccessor a in jiken.ToBukkenAccessorList())
                            {
                                access.BukkenList.Add(a);
                            }
                            break;
                        //関与者
                        case "kanyosya":
                            foreach (KanyosyaAccessor a in jiken.ToKanyosyaAccessorList())
                            {
                                access.KanyosyaList.Add(a);
                            }
                            break;
                        //書類
                        case "syorui":
                            foreach (SyoruiAccessor a in jiken.ToSyoruiAccessorList())
                            {
                                access.SyoruiList.Add(a);
                            }
                            break;
                    }
                }
                //返答にデータを詰める
                response.SetCommonDataBody(access);
            }
            catch(Exception e)
            {
                response = new DoCmdResponseError(e);
            }
            return response;
        }

        /// <summary>
        /// Upper-cases the command, so "create" and "Create" both match CREATE. Commands other than
        /// CREATE, EDIT and SELECT leave the NotImplemented response, and a null command throws
        /// into the catch.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdImpl(string command, IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, IJalsaLiaDoCmdRequest request)
        {
            //リターンするDoCmdコマンド
            IJalsaLiaDoCmdResponse response = new DoCmdResponse(ResponseStatus.NotImplemented);

            try
            {
                switch (command.ToUpper())
                {
                    // Passes null commonData, so a case created here gets no imported attendants
                    // or documents.
                    case "CREATE":
                        //案件新規登録トピックを表示
                        response = DoCmdCreateAnchorTargetImpl(appUser, parameter, null); 
                        break;
                    // EDIT uses the parameter's Items as the param list, a zero window handle,
                    // modeless true and no options, so the view opens non-modally.
                    case "EDIT":
                        //案件変更確認トピック表示
                        response = DoCmdAnchorEditTargetImpl(appUser, parameter.Items, new IntPtr(0), true, null);
                        break;
                    case "SELECT":
                        response = DoCmdSelectAnchorTargetImpl(appUser, parameter);
                        break;
                }
            }
            catch (Exception e)
            {
                response = new DoCmdResponseError(e);
            }
            return response;
        }

        /// <summary>
        /// Lets the user pick a case in a dialog. A pick yields OK with an anchor whose only
        /// parameter is "baseid", without the "jikentype" that the create handler adds. No pick
        /// yields NotFound.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter)
        {
            //返答用DoCmd
            IJalsaLiaDoCmdResponse response = null;
            
            try
            {
                //パラメータを指定して、画面を開き、選択させる
                JikenEntity jiken = SelectJiken();
                // SelectJiken returns null on cancel, when SelectSheet hits a logged error, or
                // when the chosen sheet has no base case.
                if (jiken != null)
                {
                    //  返却アンカーに設定するパラメータを詰める
                    //パラメータは案件ベースIDの一つのみ
                    Dictionary<string, string> paramDic = new Dictionary<string, string>();
                    paramDic.Add("baseid", jiken.BaseID.ToString());
                    //カスタムアンカー
                    ExternalAnchor extAnchor = new ExternalAnchor(LglTopicsService.Instance.KitManifestAppID, "jiken", paramDic);
                    //アンカーをレスポンスに設定する
                    response = new DoCmdResponse(ResponseStatus.OK);
                    response.SetExternalAnchorBody(extAnchor);
                }
                else
                {
                    //レスポンスが取得できない ユーザーの中止と同義
                    response = new DoCmdResponse(ResponseStatus.NotFound);
                }
            }
            catch (Exception uce)
            {
                // Unlike the other handlers, this one also logs the exception before turning it
                // into an error response.
                _log.Write(uce);
                response = new DoCmdResponseError(uce);
                return response;
            }
            return response;
        }
        
        /// <summary>
        /// 案件一覧情報型式ハンドラ
        /// </summary>
        /// <param name="appUser"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected override IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetListImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter)
        {
            IJalsaLiaDoCmdResponse response = new DoCmdResponse(ResponseStatus.NotImplemented);
            return response;
        }

        /// <summary>
        /// 案件への関与先・書類の追加が行われた場合に呼ばれるイベント
        /// </summary>
        /// <param name="appUser"></param>
        /// <param name="paramList"></param>
        /// <returns></returns>
        protected override IJalsaLiaDoCmdResponse DoCmdAddCommonFormatDatasImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, CommonDataAccessor commonData)
        {
            // Imports commonData's attendants and documents into an existing case; a null
            // commonData throws into the catch and yields an error response.
            IJalsaLiaDoCmdResponse response = new DoCmdResponse(ResponseStatus.OK);

            try
            {
                if (paramList == null)
                    throw new ArgumentNullException();

                //baseidから案件を特定し、ロードする
                string baseId = paramList["baseid"];
                // A missing "baseid" key already throws at the indexer above; a present but blank
                // value is rejected here.
                if (StringUtility.IsBlank(baseId))
                    throw new ArgumentException();

                JikenDA jikenDA = new JikenDA();
                JikenEntity jiken = jikenDA.Get(baseId);

                // Returning from inside the try skips the imports; an unknown base ID gives
                // NotFound, not an error.
                if (jiken == null)
                {
                    response = new DoCmdResponse(ResponseStatus.NotFound);
                    return response;
                }

                // A deleted case yields an error response, unlike the NotFound for a missing case.
                if (jiken.Deleted)
                    throw new Exception("該当案件は削除されています");

                //commonDataから関与者情報を取り込み
                importAttendant(jiken, commonData.KanyosyaList);

                //commonDataから書類情報を取り込み
                importDocument(jiken, commonData.SyoruiList);
            }
            catch (Exception e)
            {
                response = new DoCmdResponseError(e);
            }
            return response;
        }

        /// <summary>
        /// 設定された部分から依頼者であるか調べて返す
        /// </summary>
        private bool isIraisya(KanyosyaAccessor accs)
        {
            // True when any role in RoleList is named "依頼者". A null accessor gives false, and an
            // exception such as a null RoleList is logged and also gives false.
            bool res = false;
            try
            {
                if (accs == null)
                    return false;

                foreach (RoleAccessor role in accs.RoleList)
                {
                    if (role.Name == "依頼者")
                    {
                        res = true;
                        break;
                    }
                }
            }
            catch (Exception te)
            {
                _log.Write(te);
            }
            return res;
        }

        /// <summary>
        /// 関与者の情報を案件に紐づくシートに取り込む
        /// </summary>
        /// <param name="jiken"></param>
        /// <param name="attendList"></param>
        /// <returns></returns>
        private bool importAttendant(JikenEntity jiken, IEnumerable<KanyosyaAccessor> attendList)
        {
            //戻り値
            bool res = true;

            // Returns false without writing when the case or the list is null. Otherwise it
            // returns true only if every entry was handled without an exception.
            if (jiken == null)
                return false;

            if (attendList == null)
                return false;

            //案件に1件の事件シートが関連づいて居なかったら、ユーザーに選択してもらう
            IList<SheetEntity> sheetList = jiken.GetSheetList();
            SheetEntity selectedSheet = null;
            // Exactly one sheet is used directly. Zero or several sheets open the selection
            // dialog, and with zero the dialog lists nothing.
            if (sheetList.Count == 1)
            {
                //案件に同時に2つのシートはひもづいていない
                selectedSheet = sheetList[0];
            }
            else
            {
                //シート選択を行うダイアログに案件のシートを渡して、ユーザーに選択させる
                SheetSelectVM viewModel = new SheetSelectVM(sheetList);
                SheetSelectDialog view = new SheetSelectDialog();
                view.DataContext = viewModel;
                bool? viewResult = view.ShowDialog();

                // Only a confirmed dialog (true) takes the selection; cancel or close leaves
                // selectedSheet null, which throws below to the caller's catch.
                if (viewResult == true && viewResult != null)
                {
                    selectedSheet = viewModel.SelectedItem;
                }
            }

            if (selectedSheet == null)
                throw new Exception("案件内の事件シートが特定できません");

            //案に取り込まれているデータをAccessorに変換して持つ
            //これを持つことで同じデータの取込抑止を行う
            List<KanyosyaAccessor> dbKanyosyaList = new List<KanyosyaAccessor>();
            // The snapshot of existing attendants is taken once, and entries created in this loop
            // are not added to it, so duplicates within attendList itself are each created.
            foreach (AttendEntity kanEntity in jiken.GetAttendList())
                dbKanyosyaList.Add(kanEntity.ToKanyosyaAccessor());

            //1サイクルだけデータを作る 同名同住所で作成を抑止する
            AttendLinkDA attendLinkDA = new AttendLinkDA();
            foreach (KanyosyaAccessor acc in attendList)
            {
                try
                {
                    //ここでNameを比較して同じものがあれば、作っちゃだめ
                    bool exists = false;
                    foreach (KanyosyaAccessor dbData in dbKanyosyaList)
                    {
                        // Both Name and AddressLine must be equal for a match; the same name at a
                        // different address is imported as a new attendant.
                        if (acc.Name == dbData.Name && acc.AddressLine == dbData.AddressLine)
                        {
                            exists = true;
                        }
                    }

                    if (!exists)
                    {
                        // Defaults: relation "その他関与者" and type "個人" unless the checks below change
                        // them.
                        string relation = "その他関与者";
                        string attendType = "個人";
                        //依頼者かどうか調べて紐付きの設定をする
                        if (isIraisya(acc))
                            relation = "依頼者";

                        //T_KANYOSYAの法人区分から、個人か法人かどうかを変更する
                        switch (acc.Type)
                        {
                            //individual
                            case KanyosyaType.Kojin: attendType = "個人"; break;
                            //corporation
                            case KanyosyaType.Hojin: attendType = "法人"; break;
                            //default
                            default:
                                attendType = "個人"; break;
                        }

                        // For base type 101, a client becomes "任意整理債務者" even if the type switch
                        // chose "法人", while relation stays "依頼者".
                        if (jiken.BaseTypeID == JikenDA.JIKEN_TYPEID_NINI && isIraisya(acc))
                            attendType = "任意整理債務者";

                        // Each new link is tied to the case through BaseID and to the chosen sheet
                        // through SheetID before it is saved.
                        AttendLinkEntity attnd = AttendLinkDA.Create(attendType, acc);
                        attnd.Relation = relation;
                        attnd.BaseID = jiken.BaseID;
                        attnd.SheetID = selectedSheet.SheetID;
                        attendLinkDA.Set(attnd);
                    }
                }
                catch (Exception de)
                {
                    // A failing entry is logged and marks the result false, and the loop goes on
                    // with the rest.
                    _log.Write(de);
                    res = false;
                }
            }
            return res;
        }
        
        /// <summary>
        /// 書類の情報を紐づけて取り込み
        /// </summary>
        /// <param name="jiken"></param>
        /// <param name="documentList"></param>
        /// <returns></returns>
        private bool importDocument(JikenEntity jiken, IEnumerable<SyoruiAccessor> documentList)
        {
            //戻り値
            bool res = true;

            // Same null rules as importAttendant. It returns true only if every document was saved
            // and none threw.
            if (jiken == null)
                return false;

            if (documentList == null)
                return false;

            //1サイクル1決着
            DocumentDA docDA = new DocumentDA();
            foreach (SyoruiAccessor acc in documentList)
            {
                try
                {
                    //データの作成を行う
                    DocumentEntity doc = DocumentDA.Create(acc);
                    doc.BaseID = jiken.BaseID;

                    //ファイルを取得する
                    IJalsaLiaDoCmdResponse response = acc.Anchor.DoCmdGetStream();
                    // The file content comes from each document's own anchor, and the stream is
                    // disposed once docDA.Set has stored it.
                    using (Stream xfile = response.GetStreamBody())
                    {
                        //ファイルを添付する形で保存する
                        if (!docDA.Set(doc, xfile))
                            res = false;
                    }
                }
                catch (Exception de)
                {
                    // A failed document is logged and the remaining documents are still processed.
                    _log.Write(de);
                    res = false;
                }
            }
            return res;
        }

        /// <summary>
        /// Reports Deleted or Editable for the case named by "baseid". A null paramList, a missing
        /// key, or a case that cannot be loaded throws and returns an error response without a
        /// status body.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorGetStatusImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            AnchorStatusAccessor status = new AnchorStatusAccessor();
            status.Status = AnchorTargetStatus.UnKnown;

            //アクセスの返却用のDoCmd-ResponseをNGステータスで作る
            DoCmdResponse response = new DoCmdResponse(ResponseStatus.NG);

            try
            {
                string baseid = paramList["baseid"];
                JikenDA da = new JikenDA();
                JikenEntity js = da.Get(baseid);
                // The status goes OK only after the lookup succeeded; the starting NG status is
                // never returned, because every failure leaves through the catch.
                response.Status = ResponseStatus.OK;
                status.Status = (js.Deleted) ? AnchorTargetStatus.Deleted : AnchorTargetStatus.Editable;
            }
            catch (Exception e)
            {
                return new DoCmdResponseError(e);
            }
            response.SetAnchorStatusBody(status);
            return response;
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAnchorGetStreamImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            DoCmdResponse response = new DoCmdResponse(ResponseStatus.NotImplemented);
            return response;
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAnchorDeleteTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            DoCmdResponse response = new DoCmdResponse(ResponseStatus.NotImplemented);
            return response;
        }

        /// <summary>
        /// Every call answers OK with Status false, meaning the case cannot be deleted, whatever
        /// paramList holds.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorCanDeleteTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            BooleanStatusAccessor bstatus = new BooleanStatusAccessor();
            bstatus.Status = false;

            //廃棄はできないというレスポンスを作成する
            DoCmdResponse response = new DoCmdResponse(ResponseStatus.OK);
            response.SetBooleanStatusBody(bstatus);
            return response;
        }

        #region 画面操作の皮
        /// <summary>
        /// Opens the case selection dialog after running RefreshCommand, so the list is loaded
        /// before it appears. It returns the selected sheet, or null on cancel or on a logged
        /// exception.
        /// </summary>
        public static SheetEntity SelectSheet()
        {
            //戻り値 該当データがなければnull 処理中断（キャンセル）
            SheetEntity res = null;

            try
            {
                //画面を開く データを最大件数を取ってくる
                JikenSelectVM vm = new JikenSelectVM();
                JikenSelectDialog selectView = new JikenSelectDialog();
                selectView.DataContext = vm;
                vm.RefreshCommand.Execute(null);
                bool? result = selectView.ShowDialog();
                // Only a true dialog result takes the selection; false and null both leave res
                // null.
                if (result == true && result != null)
                    res = vm.SelectedItem;
            }
            catch (Exception e)
            {
                _log.Write(e);
            }
            return res;
        }

        /// <summary>
        /// Returns the base case of the sheet the user picked, or null when nothing was picked.
        /// </summary>
        public static JikenEntity SelectJiken()
        {
            //画面でシートを選んでもらう
            SheetEntity sheetEntity = SelectSheet();
            if (sheetEntity == null)
                return null;

            //シートに紐づく案件データを取得する
            JikenEntity jiken = sheetEntity.GetJikenBase();
            return jiken;
        }
        #endregion

        /// <summary>
        /// Static, so the static SelectSheet shares it with the instance handlers.
        /// </summary>
        private static ILog _log = Logger.GetLog(typeof(JikenAccessService));
    }
}
