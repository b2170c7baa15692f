/*
 * Exposes box records to outside callers through the command service base class: anchor operations
 * (status, edit, select, file stream, create) and named commands dispatched by DoCmdImpl. Each
 * entry point builds a DoCmdResponse whose status and body report the outcome, and most of them
 * catch exceptions and return them as DoCmdResponseError instead of letting them escape. Box
 * creation and linking share AddBukkenAndKanyosya, which attaches bukken links, kanyosya records
 * and syorui to a box that must already have its ID. Commands also call one another: CREATEBOX
 * creates a box through DoCmdCreateAnchorTargetImpl, links further items through a nested
 * SETBOXBUKKEN call, and opens the editor through navigateTopicToBox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.QUABEVIK.Box.BoxSelect;
using JalsaLia.QUABEVIK.Box.Items;
using JalsaLia.QUABEVIK.Bukken;
using JalsaLia.QUABEVIK.Syougyou;
using JalsaLia.QUABEVIK.ToukiJoho;
using JalsaLia.QUABEVIK.ToukiJoho.Util;
using JalsaLia.Util;
using JalsaLia.QUABEVIK.Driver;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Rights;


namespace JalsaLia.QUABEVIK.Box
{
    /***********************************************************************
     * 外部からのTIKARA内BOXへのアクセスを実装。
     ************************************************************************/
    public class QuabevikBoxAccessService : AbstractDoCmdService
    {
        #region 変数
        /// <summary>
        /// Set once by the constructor and never changed; GetServiceName returns it, so the service
        /// name comes entirely from whoever constructs the service.
        /// </summary>
        private readonly string _serviceName;
        #endregion

        #region 生成（初期化）
        /// <summary>
        /// 「QUABEVIK」版
        /// </summary>
        public QuabevikBoxAccessService(string serviceName)
            : base()
        {
            _serviceName = serviceName;
        }
        #endregion

        #region DoCMDアンカーアクセス用抽象メソッド

        #region AnchorEPPlus
        /// <summary>
        /// Deleting a box through an anchor is not offered: every call returns NotSupport and the
        /// box is left untouched. This matches DoCmdAnchorCanDeleteTargetImpl, which always reports
        /// false.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorDeleteTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            IJalsaLiaDoCmdResponse res = new DoCmdResponse(ResponseStatus.NotSupport);
            return res;
        }

        /// <summary>
        /// Opens the box editor for the box described by paramList and picks the editor tab from
        /// the optional "trigger" entry in options. The response starts as Error and becomes
        /// Success only after navigation returns without throwing. hParentWnd and modeless are
        /// accepted but not read here; DoCmdImpl's EDIT command calls this with null options, so it
        /// always opens on the default tab.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorEditTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, IntPtr hParentWnd, bool modeless, Dictionary<string, string> options)
        {
            IJalsaLiaDoCmdResponse res = new DoCmdResponse(ResponseStatus.Error);
            List<string> args = new List<string>();
            // Default tab, kept when options is null, has no "trigger" entry, or the trigger is
            // empty.
            BoxItem.BoxEditTab bTab = BoxItem.BoxEditTab.TabJLst;
            string tarName;
            if (options != null && options.TryGetValue("trigger", out tarName) && !string.IsNullOrEmpty(tarName))
            {
                // The trigger is lower-cased first, so "Create", "CREATE" and "create" all pick
                // TabBox; "update" picks TabHudou, and "link" or any unknown word such as "delete"
                // falls back to TabJLst.
                switch (tarName.ToLower())
                {
                    case "create": bTab = BoxItem.BoxEditTab.TabBox; break;
                    case "link": bTab = BoxItem.BoxEditTab.TabJLst; break;
                    case "update": bTab = BoxItem.BoxEditTab.TabHudou; break;
                    default: bTab = BoxItem.BoxEditTab.TabJLst; break;
                }
            }
            // An empty navigation string is taken to mean the box is gone, which is why the else
            // branch reports an already-deleted box rather than a parameter error.
            string naviStr = BoxItem.ToNaviStr(paramList, bTab);
            if (!string.IsNullOrEmpty(naviStr))
            {
                args.Add(naviStr);
                try
                {
                    // Navigation failures are caught and returned as an error response, so a
                    // failed editor open never escapes to the caller.
                    LglTopicsService.Instance.NavigateTopic("BoxEdit", args.ToArray());
                    res = new DoCmdResponse(ResponseStatus.Success);
                }
                catch (Exception ex)
                {
                    res = new DoCmdResponseError(ex);
                }
            }
            else
            {
                res = new DoCmdResponseError(new Exception("編集できません。選択した“権”のＢＯＸは既に削除されています。"));
            }
            return res;
        }

        /// <summary>
        /// Lets the user pick a box and returns it as an anchor. The rights check comes first;
        /// without the right, no selection runs and an error response is returned. The optional
        /// "kubun" item is passed to SelectBox unchanged, and when it is missing cKubun is null
        /// after TryGetValue, because TryGetValue overwrites the empty-string default.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter)
        {
            IJalsaLiaDoCmdResponse resp;
            LglRightsMgr rMgr = LglRightsMgr.Instance;
            if (rMgr.getRights("“権”") == TagRIGHTS.RIGHTS_OK)
            {
                string cKubun = string.Empty;
                parameter.Items.TryGetValue("kubun", out cKubun);
                // Only the first returned row is used, even if SelectBox returns several.
                var rs = BoxItem.SelectBox(cKubun);
                // An empty result becomes Cancel rather than Error, so callers can tell "nothing
                // chosen" from a failure.
                if (rs.Count != 0)
                {
                    resp = new DoCmdResponse(ResponseStatus.Success);
                    Dictionary<string, string> linkData = new Dictionary<string, string>()
                    {
                        {"boxid", rs[0]["lngBoxID"]},
                    };
                    // The anchor carries only the box ID under "boxid"; the other anchor methods
                    // here read that same key back from paramList.
                    ExternalAnchor anchor = new ExternalAnchor(LglTopicsService.Instance.KitManifestAppID, "BOX", linkData);
                    resp.SetExternalAnchorBody(anchor);
                }
                else
                {
                    resp = new DoCmdResponse(ResponseStatus.Cancel);
                }
            }
            else
            {
                resp = new DoCmdResponseError(new Exception("“権”のライセンスが使用できません"));
            }
            return resp;
        }

        /// <summary>
        /// Selecting several boxes in one call is not offered; the response is always NotSupport.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetListImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter)
        {
            IJalsaLiaDoCmdResponse res = new DoCmdResponse(ResponseStatus.NotSupport);
            return res;
        }

        protected override string GetServiceName()
        {
            return this._serviceName;
        }

        /// <summary>
        /// Always answers Success with a false status, so callers are told no box can be deleted;
        /// this fits DoCmdAnchorDeleteTargetImpl, which never deletes.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorCanDeleteTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            var status = new BooleanStatusAccessor();
            status.Status = false;
            IJalsaLiaDoCmdResponse res = new DoCmdResponse(ResponseStatus.Success);
            res.SetBooleanStatusBody(status);
            return res;
        }

        /// <summary>
        /// Reports whether the anchored box still exists. A missing "boxid" key throws and comes
        /// back as DoCmdResponseError. An ID that does not parse or is not positive leaves the
        /// response at Error with status UnKnown. A parsed ID gives Success; the status is Deleted
        /// or Editable only when the loaded box has that same ID, otherwise it stays UnKnown.
        /// Example: "abc" gives Error/UnKnown, and "12" for a live box 12 gives Success/Editable.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorGetStatusImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            var status = new AnchorStatusAccessor();
            status.Status = AnchorTargetStatus.UnKnown;
            DoCmdResponse res = new DoCmdResponse(ResponseStatus.Error);
            try
            {
                string idStr = paramList["boxid"];
                int boxId;
                if (int.TryParse(idStr, out boxId) && boxId > 0)
                {
                    // Success is set before the box is loaded, so an ID with no matching box still
                    // answers Success, with the status body left as UnKnown.
                    res.Status = ResponseStatus.Success;
                    var box = new BoxItem(boxId.ToString());
                    // Comparing the requested ID with the loaded box's ID is how a lookup that
                    // found nothing is told apart from a real box.
                    if (boxId == box.ID)
                    {
                        status.Status = box.Deleted ? AnchorTargetStatus.Deleted : AnchorTargetStatus.Editable;
                    }
                }
            }
            catch (Exception ex)
            {
                return new DoCmdResponseError(ex);
            }
            // The status body is attached on the Error path as well, so callers always receive a
            // status, UnKnown when the box could not be resolved.
            res.SetAnchorStatusBody(status);
            return res;
        }
        /// <summary>
        /// Returns a file stored under a box as a stream. The response stays NotSupport unless the
        /// box ID is positive, matches a loaded box, and the built file path exists. Any missing
        /// required key (boxid, the file name, or a folder key that is asked for) and a non-numeric
        /// folder depth throw, and the catch turns that into DoCmdResponseError.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorGetStreamImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            DoCmdResponse res = new DoCmdResponse(ResponseStatus.NotSupport);
            try
            {
                string idStr = paramList["boxid"];
                int boxId;
                if (int.TryParse(idStr, out boxId) && boxId > 0)
                {
                    var box = new BoxItem(boxId.ToString());
                    if (boxId == box.ID)
                    {
                        string filePath = string.Empty;
                        // Category and case ID are optional: category defaults to the mnemonic for
                        // BoxCategory.JIKEN and the case ID to an empty string before they are
                        // used to build the data path.
                        string category = paramList.ContainsKey(BoxSyoruiItem.TAG_Category) ? paramList[BoxSyoruiItem.TAG_Category] : BoxCategoryUtil.ToMnemonic(BoxCategory.JIKEN);
                        string jikenId = paramList.ContainsKey(BoxSyoruiItem.TAG_JikenID) ? paramList[BoxSyoruiItem.TAG_JikenID] : string.Empty;
                        string path = string.Empty;
                        // Three ways to build the folder, in priority order: an explicit parent
                        // directory wins, then the external-syorui form with optional sub-folders,
                        // then the plain case data path.
                        if (paramList.ContainsKey(BoxSyoruiItem.TAG_ParentDir))
                        {
                            // 親ディレクトリ名指定（通常文書管理はこれ）
                            path = paramList[BoxSyoruiItem.TAG_ParentDir];
                        }
                        else if (paramList.ContainsKey(BoxSyoruiItem.TAG_ExtSyorui))
                        {
                            // 外部システムアクセス部（文書管理システムが使用）
                            path = BoxSyoruiItem.GetJikenDataPath(category, jikenId);
                            // With no folder-depth entry, the external form uses the case data
                            // path unchanged.
                            if (paramList.ContainsKey(BoxSyoruiItem.TAG_ExFolderDepth))
                            {
                                // Depth N means keys TAG_ExFolderKey+"0" through
                                // TAG_ExFolderKey+(N-1) must all be present. Example: depth 2 with
                                // key 0 = "a" and key 1 = "" gives path/a, because empty entries
                                // are skipped; depth 0 or a negative depth adds nothing.
                                int folderDepth = int.Parse(paramList[BoxSyoruiItem.TAG_ExFolderDepth]);
                                for (int i = 0; i < folderDepth; i++)
                                {
                                    string exdir = paramList[BoxSyoruiItem.TAG_ExFolderKey + i.ToString()];
                                    if (!string.IsNullOrEmpty(exdir))
                                    {
                                        path = System.IO.Path.Combine(path, paramList[BoxSyoruiItem.TAG_ExFolderKey + i.ToString()]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            path = BoxSyoruiItem.GetJikenDataPath(category, jikenId);
                        }
                        // The file name entry is required in every branch; without it the lookup
                        // throws and the catch returns an error.
                        filePath = System.IO.Path.Combine(path, paramList[BoxSyoruiItem.TAG_FileName]);

                        // A missing file is not an error here: the response simply stays
                        // NotSupport with no body.
                        if (System.IO.File.Exists(filePath))
                        {
                            res.SetStreamBody(filePath);
                            res.Status = ResponseStatus.Success;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new DoCmdResponseError(ex);
            }
            return res;
        }
        #endregion

        #region DoCommand
        /// <summary>
        /// Fills a CommonDataAccessor with one section per requested format name, in the order
        /// given. Without a "boxid" key the result is Error with no body. A missing or deleted box
        /// gives an error response. Unknown names are skipped silently. Repeating a name repeats
        /// the work: summary is overwritten, while the list sections are appended again, so
        /// ["bukken","bukken"] puts each bukken in the list twice.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdGetCommonFormatDatasImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, string[] formats)
        {
            //  id:boxid,要求された共通フォーマットの配列を送信する
            IJalsaLiaDoCmdResponse res = new DoCmdResponse(ResponseStatus.Error);
            if (paramList.ContainsKey("boxid"))
            {
                var box = new BoxItem(paramList["boxid"]);
                // A positive ID that is not deleted counts as a live box; anything else falls
                // through to the deleted-box error below.
                if (box.ID > 0 && !box.Deleted)
                {
                    res = new DoCmdResponse(ResponseStatus.Success);
                    CommonDataAccessor cda = new CommonDataAccessor();
                    foreach (var format in formats)
                    {
                        switch (format)
                        {
                            case "summary":
                                // 概要情報の取得　　（BOXの概要 + 案件の概要）
                                var summary = new SummaryAccessor();
                                // The title joins the box type text, a fixed label and the box
                                // number; the summary content comes from the box itself.
                                summary.Title = box.BoxTypeJStr + "案件（ＢＯＸ番号：" + box.NoStr + "）";
                                summary.CreateDate = box.CreateDate;
                                summary.Content = box.GetKarteSummary();
                                cda.Summary = summary;
                                break;

                            case "bukken":
                                // BOX内の物件を検索し送信　　BukkenAccessor[]
                                BukkenAccessor[] bukkenKanri = BukkenManager.Instance.GetBoxLinkExpertBukkenKanri("JK_BOX_J", box.IDStr);
                                // A null result from the bukken lookup simply leaves the list
                                // empty instead of failing the call.
                                if (bukkenKanri != null)
                                {
                                    foreach (var bukken in bukkenKanri)
                                    {
                                        cda.BukkenList.Add(bukken);
                                    }
                                }
                                break;

                            case "kanyosya":
                                // 関与者情報　　（BOX情報から依頼者＋関与者リストのみ送信）
                                // 依頼者情報
                                var iraisya = KanyosyaItem.GetIraisya(box.IDStr);
                                if (iraisya != null)
                                {
                                    cda.KanyosyaList.Add(iraisya);
                                }
                                // 関与者情報（複数）
                                KanyosyaAccessor[] kanyosyaArry = KanyosyaItem.GetKanyosyaAccessorBox(box.IDStr);
                                if (kanyosyaArry != null)
                                {
                                    foreach (var kanyosyaAcc in kanyosyaArry)
                                    {
                                        cda.KanyosyaList.Add(kanyosyaAcc);
                                    }
                                }
                                break;
                            case "syorui":
                                // 書類情報の通知
                                try
                                {
                                    var syoruiAccArry = BoxSyoruiItem.GetSyoruiAccessorBox(BoxCategory.JIKEN, box.IDStr);
                                    if (syoruiAccArry != null)
                                    {
                                        foreach (var sAcc in syoruiAccArry)
                                        {
                                            cda.SyoruiList.Add(sAcc);
                                        }
                                    }
                                }
                                catch
                                {
                                    // 未対応の可能性があるので処理無し
                                }

                                break;
                        }
                    }
                    // The body is attached once, after all formats are processed, so a partly
                    // filled accessor is still returned when some formats found nothing.
                    res.SetCommonDataBody(cda);
                }
                else
                {
                    res = new DoCmdResponseError(new Exception("選択した“権”のＢＯＸは既に削除されています。"));
                }
            }
            return res;
        }

        /// <summary>
        /// 既存のBOXに共通フォーマットのデータを追加する
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAddCommonFormatDatasImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, CommonDataAccessor commonData)
        {
            // The whole body is wrapped so that a missing "boxid" key or a failure while adding
            // data is returned as DoCmdResponseError rather than thrown.
            try
            {
                int boxId;
                // An unparsable ID gives a parameter error, while a parsed ID whose box does not
                // load or is deleted gives the deleted-box error; the two messages let the caller
                // tell these cases apart.
                if (int.TryParse(paramList["boxid"], out boxId))
                {
                    var box = new BoxItem(boxId.ToString());
                    if (boxId == box.ID && !box.Deleted)
                    {
                        AddBukkenAndKanyosya(box, commonData);
                        return new DoCmdResponse(ResponseStatus.Success);
                    }
                    else
                    {
                        return new DoCmdResponseError(new Exception("ＢＯＸは既に削除されています"));
                    }
                }
                else
                {
                    return new DoCmdResponseError(new Exception("ＢＯＸの指定パラメータエラーです"));
                }
            }
            catch (Exception ex)
            {
                return new DoCmdResponseError(ex);
            }
        }
        //  新規BOXを生成する
        protected override IJalsaLiaDoCmdResponse DoCmdCreateAnchorTargetImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, CommonDataAccessor commonData)
        {
            //  権のライセンスチェック
            LglRightsMgr rMgr = LglRightsMgr.Instance;
            // Creation needs the same right that SelectBox checks; without it nothing is saved and
            // an error response is returned.
            if (rMgr.getRights("“権”") == TagRIGHTS.RIGHTS_OK)
            {
                try
                {
                    var box = new BoxItem();
                    BoxItem.BoxTypes type = BoxItem.BoxTypes.Unknown;
                    string dParam;
                    // Parameter and its Items may both be null (CREATEBOX passes null), in which
                    // case the type is never read and stays Unknown.
                    if (parameter != null && parameter.Items != null && parameter.Items.TryGetValue("boxtype", out dParam))
                    {
                        type = box.SetBoxType(dParam);
                    }
                    // Any type SetBoxType cannot resolve, and a missing "boxtype", both end up as
                    // Hudousan, so a created box always has a known type.
                    if (type == BoxItem.BoxTypes.Unknown)
                    {
                        box.BoxType = BoxItem.BoxTypes.Hudousan;
                    }
                    if (commonData != null && commonData.KanyosyaList != null)
                    {
                        // IKVBagListに変換した関与者情報をBOX情報の保持領域にセットする
                        box.SetIraisya(commonData.KanyosyaList);
                    }
                    // The default office is applied first; the first bukken's office is used only
                    // when that default left Houmukyoku empty. Later bukken do not affect it.
                    box.SetDefaultDairininHoumukyoku();

                    if (string.IsNullOrEmpty(box.Houmukyoku) && commonData != null && commonData.BukkenList != null && commonData.BukkenList.Count > 0)
                    {
                        string keiretsu;
                        keiretsu = commonData.BukkenList[0].KankatsuHomukyoku;
                        box.Houmukyoku = keiretsu;
                    }

                    // BOXの登録に失敗した場合はレスポンスエラー
                    if (!box.Save())
                    {
                        return new DoCmdResponseError(new Exception("BOX登録失敗"));
                    }

                    // BOXに物件情報を登録する
                    AddBukkenAndKanyosya(box, commonData);

                    // 生成が完了した場合はトピック配置返す
                    Dictionary<string, string> linkData = new Dictionary<string, string>()
                    {
                        {"boxid", box.IDStr},
                        {"boxtype", box.BoxType.ToString()},
                    };
                    // The anchor carries the box ID and the enum name of the box type, so callers
                    // can tell which type the fallback chose.
                    ExternalAnchor anchor = new ExternalAnchor(LglTopicsService.Instance.KitManifestAppID, "BOX", linkData);
                    IJalsaLiaDoCmdResponse resp = new DoCmdResponse(ResponseStatus.Success);
                    resp.SetExternalAnchorBody(anchor);
                    return resp;
                }
                catch (Exception ex)
                {
                    return new DoCmdResponseError(ex);
                }
            }
            else
            {
                return new DoCmdResponseError(new Exception("“権”のライセンスが使用できません"));
            }
        }
        #region BOXに物件リスト情報・関与者情報を追加
        /// <summary>
        /// Attaches incoming data to an existing box: bukken links (only for Hudousan or Saiban
        /// boxes), kanyosya entries not yet on the box, and every syorui entry. A null commonData
        /// does nothing at all. The box must already have its ID, since every record written here
        /// is keyed by it.
        /// </summary>
        private void AddBukkenAndKanyosya(BoxItem box, CommonDataAccessor commonData)
        {
            if (commonData != null)
            {
                // This call runs only when there is data to add, before anything is written for
                // the box.
                UpdateCheckerUtil.CheckDSVersion();
                // Boxes of any other type get no bukken links, even when BukkenList has entries;
                // kanyosya and syorui are still added.
                if (box.BoxType == BoxItem.BoxTypes.Hudousan || box.BoxType == BoxItem.BoxTypes.Saiban)
                {
                    if (commonData.BukkenList != null)
                    {
                        var bMan = BukkenManager.Instance;
                        foreach (var bukkenAccessor in commonData.BukkenList)
                        {
                            var bukkenKanri = bMan.MakeExpertBukkenKanri(bukkenAccessor);

                            // A bukken for which no management record could be made is skipped
                            // rather than stopping the loop.
                            if (!string.IsNullOrEmpty(bukkenKanri))
                            {
                                bMan.CreateBoxBukkenLink("JK_BOX_J", box.IDStr, bukkenKanri);
                            }
                        }
                    }
                }

                if (commonData.KanyosyaList != null)
                {
                    var gUser = commonData.KanyosyaList;

                    //  boolean     食い違ったかを確認
                    bool matchFail;

                    //  List<KanyosyaAccessor>     BOXに保存されている関与者情報
                    List<KanyosyaAccessor> saveUser = new List<KanyosyaAccessor>(KanyosyaItem.GetKanyosyaAccessorBox(box.IDStr));

                    #region 関与者情報の検索
                    // Example: incoming A, A2 and B, where A2 has the same name and address as A
                    // and the box has none of them. A is saved and added to the working copy, A2
                    // then matches A and is skipped, and B is saved.
                    foreach (var kyouIn in gUser)
                    {
                        //  食い違いを消去する。
                        matchFail = false;

                        // With an empty saved list this loop never runs, the flag stays false, and
                        // the entry is saved.
                        foreach (var kyouOt in saveUser)
                        {
                            //  食い違いが無ければ終了
                            matchFail = MeiboItem.SameNameAndAddress(kyouIn.Name, kyouIn.AddressLine, kyouOt.Name, kyouOt.AddressLine);

                            if (matchFail)
                            {
                                break;
                            }
                        }

                        //  関与者情報の名前と住所の比較式で食い違いが生じた際の処理
                        if (!matchFail)
                        {
                            // BOXに関与者情報の登録
                            var kyoItem = new KanyosyaItem();
                            kyoItem.SetKanyosyaAccessor(kyouIn, box);
                            // Each new entry is saved on its own, so a failure part way through
                            // leaves the earlier entries saved.
                            kyoItem.Save();
                            // 比較対象の関係者情報に追加しておく
                            saveUser.Add(kyouIn);
                        }
                    }
                    #endregion
                }

                if (commonData.SyoruiList != null && box != null)
                {
                    // Syorui entries are stored without a duplicate check, so sending the same
                    // syorui twice stores it twice.
                    foreach (var syorui in commonData.SyoruiList)
                    {
                        BoxSyoruiItem.StoreToBoxSyorui(BoxCategory.JIKEN, box.IDStr, syorui);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs a named command. The name is upper-cased, so "createbox" and "CreateBox" are the
        /// same command, and an unknown name returns NotSupport. Exceptions not handled inside a
        /// case are caught at the end and returned as DoCmdResponseError. SELECTBOX and
        /// SETBOXBUKKEN instead catch their own errors and return an Error response with an
        /// exception body.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdImpl(string command, IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, IJalsaLiaDoCmdRequest request)
        {
            IJalsaLiaDoCmdResponse res = new DoCmdResponse(ResponseStatus.NotSupport);
            try
            {
                switch (command.ToUpper())
                {
                    case "CREATE":
                        // Creates a box with no incoming data, so only the box itself is saved and
                        // no bukken or kanyosya are linked.
                        res = DoCmdCreateAnchorTargetImpl(appUser, parameter, null);
                        break;

                    case "EDIT":
                        // Null options means no trigger, so the editor opens on TabJLst.
                        res = DoCmdAnchorEditTargetImpl(appUser, parameter.Items, IntPtr.Zero, true, null);
                        break;

                    case "SELECT":
                        res = DoCmdSelectAnchorTargetImpl(appUser, parameter);
                        break;

                    case "BOXINF":
                        {
                            // アンカーで指定されたBOXの情報を返す
                            res = new DoCmdResponse(ResponseStatus.Error);
                            // Without a request, or when the anchor has no "boxid", the result
                            // stays Error with no body.
                            if (request != null)
                            {
                                ExternalAnchor anchor = request.GetExternalAnchorBody();
                                if (anchor.ParamList != null && anchor.ParamList.ContainsKey("boxid"))
                                {
                                    var box = new BoxItem(anchor.ParamList["boxid"]);
                                    // Comparing the loaded box's ID string with the requested one
                                    // is how a lookup that found no box is detected before any
                                    // data is returned.
                                    if (box.IDStr == anchor.ParamList["boxid"])
                                    {
                                        res = new DoCmdResponse(ResponseStatus.Success);
                                        res.SetDictionaryBody(box.GetDataDictionary());
                                    }
                                }
                            }
                        }
                        break;

                    case "CREATEBOX":
                        {
                            string category;
                            // The key "Category" is matched exactly, but its value is upper-cased
                            // below; a missing key becomes empty and, like any unknown category,
                            // leaves the result at NotSupport.
                            if (!parameter.Items.TryGetValue("Category", out category))
                            {
                                category = string.Empty;
                            }
                            switch (category.ToUpper())
                            {
                                // Each value in the request dictionary is one bukken key; the
                                // dictionary's own keys are ignored. The first key with a linked
                                // item creates the box, and each later key is linked to it through
                                // a nested SETBOXBUKKEN. A key with no linked item throws and ends
                                // the whole command, leaving any box already created in place.
                                case "BUKKENBOX":
                                    {
                                        // 先頭の物件でBOXを生成し、残りの物件はそのBOXにリンクする
                                        string boxId = string.Empty;
                                        ToukiJoho.Util.LTjsG2Link.CategoryType catType = LTjsG2LinkUtil.Instance.ConvertCategory(category);
                                        Dictionary<string, string> keys = request.GetDictioaryBody();
                                        foreach (string key in keys.Values)
                                        {
                                            string g2Id = "";
                                            ToukiJoho.Util.LTjsG2Link.LTjsG2Item[] items = LTjsG2LinkUtil.Instance.Get(catType, key);
                                            if (items.Length > 0)
                                            {
                                                g2Id = items[0].G2ID.ToString();
                                            }
                                            if (string.IsNullOrEmpty(g2Id))
                                            {
                                                throw new Exception("物件が登録されていないためにBOXリンクできません");
                                            }
                                            if (string.IsNullOrEmpty(boxId))
                                            {
                                                var fMan = new ToukiJohoFudousanManager();
                                                CommonDataAccessor cData = fMan.GetBukkenKanri(g2Id);
                                                // Null parameter makes the new box fall back to
                                                // Hudousan, and its data comes from the first
                                                // bukken, including the office setting and the
                                                // initial links.
                                                IJalsaLiaDoCmdResponse createRes = DoCmdCreateAnchorTargetImpl(appUser, null, cData);
                                                if (createRes == null)
                                                {
                                                    throw new Exception("BOXの生成に失敗しました");
                                                }
                                                if (createRes is DoCmdResponseError)
                                                {
                                                    // A creation error is passed back unchanged, so the
                                                    // caller sees the creation failure itself rather
                                                    // than a generic message.
                                                    return createRes;
                                                }
                                                ExternalAnchor anchor = createRes.GetExternalAnchorBody();
                                                // The new box's ID is read back from the anchor
                                                // built by DoCmdCreateAnchorTargetImpl, so the later
                                                // keys are linked to that same box.
                                                boxId = anchor.ParamList["boxid"];
                                                res = new DoCmdResponse(ResponseStatus.Success);
                                            }
                                            else
                                            {
                                                IJalsaLiaDoCmdParameter linkParam = new DoCmdParameter(parameter);
                                                linkParam.Items.Add("BoxId", boxId);
                                                // DoNavigate is "False" here, which bool.TryParse
                                                // reads as false, so the nested calls never open the
                                                // editor; only the single navigation after the loop
                                                // runs.
                                                linkParam.Items.Add("DoNavigate", false.ToString());
                                                IJalsaLiaDoCmdRequest linkReq = new DoCmdRequest();
                                                Dictionary<string, string> linkBody = new Dictionary<string, string>();
                                                linkBody.Add("key", key);
                                                linkReq.SetDictionaryBody(linkBody);
                                                // The nested call goes back through DoCmdImpl, so
                                                // the SETBOXBUKKEN case below does the linking with
                                                // the BoxId and the one-key body built here.
                                                IJalsaLiaDoCmdResponse linkRes = DoCmdImpl("SETBOXBUKKEN", appUser, linkParam, linkReq);
                                                if (linkRes == null)
                                                {
                                                    throw new Exception("BOXの生成に失敗しました");
                                                }
                                                if (linkRes is DoCmdResponseError)
                                                {
                                                    return linkRes;
                                                }
                                                res = new DoCmdResponse(ResponseStatus.Success);
                                            }
                                        }
                                        // Runs once after every key is handled and opens the new
                                        // box on TabBox.
                                        navigateTopicToBox(boxId, BoxItem.BoxEditTab.TabBox);
                                        res = new DoCmdResponse(ResponseStatus.Success);
                                    }
                                    break;

                                case "SYOUGYOUBOX":
                                    {
                                        // The SYOUGYOUBOX category is handed off whole to
                                        // QuabevikSyougyouToukiboImpl, which builds its own
                                        // response.
                                        var syougyou = new QuabevikSyougyouToukiboImpl(command, appUser, parameter, request);
                                        res = syougyou.createBox();
                                    }
                                    break;
                            }
                        }
                        break;

                    case "SELECTBOX":
                        {
                            string category;
                            if (!parameter.Items.TryGetValue("Category", out category))
                            {
                                category = string.Empty;
                            }
                            BoxSelectVM.ToukiKubunValue kubun = BoxSelectVM.ToukiKubunValue.Unknown;
                            // Only "bukkenbox", in any letter case, maps to a selectable kind; any
                            // other category returns Cancel without showing a selection.
                            if (category.ToLower().Equals("bukkenbox"))
                            {
                                kubun = BoxSelectVM.ToukiKubunValue.Fudousan;
                            }
                            try
                            {
                                if (kubun == BoxSelectVM.ToukiKubunValue.Unknown)
                                {
                                    res = new DoCmdResponse(ResponseStatus.Cancel);
                                }
                                else
                                {
                                    IKVBagList rs = BoxItem.SelectBox(kubun);
                                    if (rs.Count != 0)
                                    {
                                        Dictionary<string, string> selected = new Dictionary<string, string>()
                                        {
                                            {"Selected", rs[0]["lngBoxID"]},
                                        };
                                        res = new DoCmdResponse(ResponseStatus.Success);
                                        res.SetDictionaryBody(selected);
                                    }
                                    else
                                    {
                                        res = new DoCmdResponse(ResponseStatus.Cancel);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                res = new DoCmdResponse(ResponseStatus.Error);
                                res.SetExceptionBody(ex);
                            }
                        }
                        break;

                    // Links the bukken named in the request body to an existing box given by
                    // "BoxId". An empty or non-numeric BoxId makes int.Parse throw, which this
                    // case's catch turns into an Error response. Keys with no linked item are
                    // skipped, so a body of unknown keys still ends in Success.
                    case "SETBOXBUKKEN":
                        try
                        {
                            string boxId = string.Empty;
                            if (!parameter.Items.TryGetValue("BoxId", out boxId))
                            {
                                boxId = string.Empty;
                            }
                            string naviStr = string.Empty;
                            if (!parameter.Items.TryGetValue("DoNavigate", out naviStr))
                            {
                                naviStr = string.Empty;
                            }
                            // Navigation defaults to true: a missing or empty value keeps true,
                            // "False" in any letter case gives false, and text that is not a
                            // boolean, such as "no", is reset to true.
                            bool doNavigate = true;
                            if (!string.IsNullOrEmpty(naviStr) && !bool.TryParse(naviStr, out doNavigate))
                            {
                                doNavigate = true;
                            }
                            bool houmukyokuSet = false;
                            Dictionary<string, string> keys = request.GetDictioaryBody();
                            foreach (string key in keys.Values)
                            {
                                ToukiJoho.Util.LTjsG2Link.LTjsG2Item[] items = LTjsG2LinkUtil.Instance.Get(ToukiJoho.Util.LTjsG2Link.CategoryType.BukkenBox, key);
                                if (items.Length == 0)
                                {
                                    continue;
                                }
                                int g2Id = items[0].G2ID;
                                // Only the type and ID are set; AddBukkenAndKanyosya needs just
                                // these for its type check and the records it writes, so the full
                                // box is not loaded for every key.
                                var box = new BoxItem();
                                box.BoxType = BoxItem.BoxTypes.Hudousan;
                                box.ID = int.Parse(boxId);
                                var fMan = new ToukiJohoFudousanManager();
                                CommonDataAccessor cData = fMan.GetBukkenKanri(g2Id.ToString());
                                AddBukkenAndKanyosya(box, cData);
                                // Once a box's office has been filled from one key, later keys
                                // skip loading and saving the box again.
                                if (houmukyokuSet)
                                {
                                    continue;
                                }
                                // 管轄法務局が未設定なら先頭物件の法務局を設定する
                                var savedBox = new BoxItem(boxId);
                                // The office is filled only when the saved box has none. If the
                                // box already has one, houmukyokuSet stays false and every key
                                // reloads the box to check again, without changing it.
                                if (string.IsNullOrEmpty(savedBox.Houmukyoku) && cData.BukkenList.Count > 0)
                                {
                                    string keiretsu = cData.BukkenList[0].KankatsuHomukyoku;
                                    savedBox.Houmukyoku = keiretsu;
                                    savedBox.Save();
                                    houmukyokuSet = true;
                                }
                            }
                            if (doNavigate)
                            {
                                // The editor opens on TabHudou, the tab used for bukken data;
                                // nested calls from CREATEBOX turn this off.
                                navigateTopicToBox(boxId, BoxItem.BoxEditTab.TabHudou);
                            }
                            res = new DoCmdResponse(ResponseStatus.Success);
                        }
                        catch (Exception ex)
                        {
                            res = new DoCmdResponse(ResponseStatus.Error);
                            res.SetExceptionBody(ex);
                        }
                        break;

                    case "NAVIGATEBOXLIST":
                        {
                            string category;
                            if (!parameter.Items.TryGetValue("Category", out category))
                            {
                                category = string.Empty;
                            }
                            // A missing CategoryId becomes an empty string, and the lookup with it
                            // must still return an item, or the command fails below.
                            string categoryId = string.Empty;
                            if (!parameter.Items.TryGetValue("CategoryId", out categoryId))
                            {
                                categoryId = string.Empty;
                            }
                            ToukiJoho.Util.LTjsG2Link.CategoryType catType = LTjsG2LinkUtil.Instance.ConvertCategory(category);
                            string g2Id = string.Empty;
                            ToukiJoho.Util.LTjsG2Link.LTjsG2Item[] items = LTjsG2LinkUtil.Instance.Get(catType, categoryId);
                            if (items.Length > 0)
                            {
                                g2Id = items[0].G2ID.ToString();
                                List<string> args = new List<string>();
                                // The BukkenBox category builds a "T" argument straight from the
                                // linked ID; any other category loads the meibo record and chooses
                                // the argument from its type code.
                                if (catType == ToukiJoho.Util.LTjsG2Link.CategoryType.BukkenBox)
                                {
                                    args.Add("事件：不動産,T" + g2Id);
                                }
                                else
                                {
                                    var meibo = new MeiboItem(g2Id);
                                    // A non-numeric type code throws here and the outer catch
                                    // returns it as an error.
                                    int meiboType = int.Parse(meibo["bytMeiboType"]);
                                    switch (meiboType)
                                    {
                                        // These five codes build an "H" argument and code 61
                                        // builds an "M" argument; any other code throws, so no
                                        // navigation happens for it.
                                        case 21:
                                        case 31:
                                        case 41:
                                        case 51:
                                        case 52:
                                            args.Add("事件：商業,H" + g2Id);
                                            break;
                                        case 61:
                                            args.Add("事件：民法法人,M" + g2Id);
                                            break;
                                        default:
                                            throw new Exception("登録されたBOXがありません");
                                    }
                                }
                                // Navigation happens before the final check, and only when an item
                                // was found, which is exactly when g2Id is non-empty.
                                LglTopicsService.Instance.NavigateTopic("BoxList", args.ToArray());
                            }
                            // No linked item leaves g2Id empty; the exception is caught at the end
                            // of DoCmdImpl and returned as DoCmdResponseError.
                            if (string.IsNullOrEmpty(g2Id))
                            {
                                throw new Exception("登録されたBOXがありません");
                            }
                            res = new DoCmdResponse(ResponseStatus.Success);
                        }
                        break;

                    case "TIMEIBO":
                        // Returns a fixed one-entry dictionary under "timei"; no lookup is done
                        // and parameter and request are not read.
                        res = new DoCmdResponse(ResponseStatus.Success);
                        res.SetDictionaryBody(new Dictionary<string, string>()
                        {
                            {"timei", "サンプル県サンプル市．．．"},
                        });
                        break;
                }
            }
            catch (Exception ex)
            {
                res = new DoCmdResponseError(ex);
            }
            return res;
        }

        /// <summary>
        /// Shared by CREATEBOX and SETBOXBUKKEN to open the box editor on a given tab. It builds a
        /// parameter list holding only "boxid" and does not catch navigation errors, so those reach
        /// the calling command's handler.
        /// </summary>
        protected void navigateTopicToBox(string boxId, BoxItem.BoxEditTab btab)
        {
            Dictionary<string, string> paramList = new Dictionary<string, string>();
            paramList.Add("boxid", boxId);
            // Unlike DoCmdAnchorEditTargetImpl, an empty navigation string is not checked here and
            // is passed to navigation as it is.
            string naviStr = BoxItem.ToNaviStr(paramList, btab);
            List<string> args = new List<string>();
            args.Add(naviStr);
            LglTopicsService.Instance.NavigateTopic("BoxEdit", args.ToArray());
        }

        #endregion

        #endregion
    }
}
