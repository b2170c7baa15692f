using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows;

using Legal.G2Bridge.G2ENV;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.XmlAccessor;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.ExternalAccess.Service;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.Util;
using JalsaLia.Util.G2;
using JalsaLia.Util.Xml;
using JalsaLia.Util.Zip;
using JalsaLia.QUABEVIK.Box;
using JalsaLia.QUABEVIK.Box.Items;
using JalsaLia.QUABEVIK.ToukiJoho.Util;
using JalsaLia.QUABEVIK.ToukiJoho.Util.LTjsG2Link;

using MeiboItem = JalsaLia.QUABEVIK.Box.Items.MeiboItem;

namespace JalsaLia.QUABEVIK.Syougyou
{
    public class QuabevikSyougyouToukiboImpl : QuabevikBoxAccessService
    {
        private string _command;
        private IJalsaLiaAppUserInfo _appUser;
        private IJalsaLiaDoCmdParameter _parameter;
        private IJalsaLiaDoCmdRequest _request;

        /// <summary>
        /// メイボのデータフォルダを取得する
        /// </summary>
        /// <param name="meiboId">メイボID</param>
        /// <returns>フォルダパス</returns>
        public static string GetMeiboDir(string meiboId)
        {
            // The folder name is a hash of "TOUKIBO" plus the ID, so the same meiboId always maps
            // to the same folder under $(UsrDataDir)\Meibo; a failure to create it is swallowed
            // and the path is returned anyway.
            string hashKey = "TOUKIBO" + meiboId;
            HashFileName hashName = new HashFileName(hashKey);
            string meiboDir = Path.Combine(Path.Combine(SymbolMap.Instance.GetEvalString("$(UsrDataDir)"), "Meibo"), hashName.MakeHashFileName());
            try
            {
                Directory.CreateDirectory(meiboDir);
            }
            catch { }
            return meiboDir;
        }

        /// <summary>
        /// 既存のリンク先メイボIDを取得する（削除済みの場合は空文字）
        /// </summary>
        /// <param name="categoryID">カテゴリID</param>
        /// <returns>メイボID</returns>
        public static string GetExistLinkMeiboID(string categoryID)
        {
            // Only the first stored link counts; with none, FirstOrDefault yields null and the
            // method returns empty.
            string linkId = LTjsG2LinkUtil.Instance.Get(CategoryType.SyougyouBox, categoryID).Select(x => x.G2ID.ToString()).FirstOrDefault();
            if (string.IsNullOrEmpty(linkId))
            {
                return string.Empty;
            }

            MeiboItem meibo = new MeiboItem(linkId);
            // A meibo whose bytDelFlag is "1" gets the same empty result as a category ID that was
            // never linked.
            if (string.Equals(meibo["bytDelFlag"], "1"))
            {
                return string.Empty;
            }
            return linkId;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <param name="appUser">ユーザー情報</param>
        /// <param name="parameter">送信パラメータ</param>
        /// <param name="request">送信リクエスト</param>
        public QuabevikSyougyouToukiboImpl(string command, IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, IJalsaLiaDoCmdRequest request)
            : base(string.Empty)
        {
            _command = command;
            _appUser = appUser;
            _parameter = parameter;
            _request = request;
        }

        /// <summary>
        /// 登記簿情報をメイボへ書き込む
        /// </summary>
        public IJalsaLiaDoCmdResponse writeToukibo()
        {
            string catID = _parameter.Items["Category"];//業務箱
            // CategoryID becomes the LTjsID of the link saved below and is the key that
            // GetExistLinkMeiboID checks.
            string tMeiboID = _parameter.Items["CategoryID"];//メイボーID
            string TargetDir = _parameter.Items["TargetDir"];//TargetDir
            string updateTime = _parameter.Items["UpdatedDate"];//updateTime 更新日時

            string canSkipLinkStr;
            // CanSkipLink is optional: when absent the string stays null, the case-insensitive
            // compare with "true" is non-zero, and a failed registration cancels.
            _parameter.Items.TryGetValue("CanSkipLink", out canSkipLinkStr);

            // Both dictionaries ignore key case; p1 carries command inputs and p2 receives
            // outputs, so later calls clear both first.
            Dictionary<string, string> p1 = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> p2 = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            //MeiboWriteIn.xml
            LXDomDocument xmlDomDoc33 = new LXDomDocument();
            xmlDomDoc33.Load(Path.Combine(TargetDir, "MeiboWriteIn.xml"));
            p1.Add("kaisyano", xmlDomDoc33.Document.GetXPathStringValue("/Register/meiboitem/kaisyano"));
            p1.Add("name", xmlDomDoc33.Document.GetXPathStringValue("/Register/meiboitem/name"));
            p1.Add("add", xmlDomDoc33.Document.GetXPathStringValue("/Register/meiboitem/add"));
            p1.Add("cancelok", "1");

            try
            {
                // isshiten is added only when the honten attribute exists and is not "true" in any
                // letter case; if reading it throws, the catch leaves isshiten unset.
                if (!"true".Equals(xmlDomDoc33.Document.SelectSingleNode("/Register/meiboitem").Attributes["honten"].Value.ToLower()))
                {
                    p1.Add("isshiten", "1");
                }
            }
            catch { }

            // registByToukibo returns id, iscreated and showrireki in p2; the last two are passed
            // on to updateByToukibo.
            LglTopicsService.Instance.DoCmdBag("Meibo\\registByToukibo", p1, p2);

            string retid = string.Empty;
            string iscreated = string.Empty;
            string retRireki = string.Empty;

            p2.TryGetValue("id", out retid);
            p2.TryGetValue("iscreated", out iscreated);
            p2.TryGetValue("showrireki", out retRireki);

            // An empty id counts as OK only when CanSkipLink is "true" and the category ID already
            // links to a meibo not flagged deleted; otherwise the result is Cancel.
            if (string.IsNullOrEmpty(retid))
            {
                if (string.Compare("true", canSkipLinkStr, true) == 0
                    && !string.IsNullOrEmpty(GetExistLinkMeiboID(tMeiboID)))
                {
                    // QuabevikLinkの既存が存在していたらエラーにしない(6-3-1)
                    return new DoCmdResponse(ResponseStatus.OK);
                }
                return new DoCmdResponse(ResponseStatus.Cancel);

            }
            else
            {
                p1.Clear();
                p2.Clear();
                //MeiboXML書込み
                p1.Add("id", retid);
                p1.Add("pathname", Path.Combine(TargetDir, "Meibo.xml"));
                LglTopicsService.Instance.DoCmdBag("Meibo\\meiboXML", p1, p2);

                p1.Clear();
                p2.Clear();
                //小箱メイボをメイボ表に反映

                p1.Add("id", retid);
                p1.Add("pathname", Path.Combine(TargetDir, "MeiboWriteIn.xml"));
                p1.Add("iscreated", iscreated);
                p1.Add("showrireki", retRireki);

                // p2 is not cleared after this call, so the rollback read below is the value
                // updateByToukibo returned.
                LglTopicsService.Instance.DoCmdBag("Meibo\\updateByToukibo", p1, p2);

                // 照会番号インポート失敗エラーは無視する（6-4-3）
                try
                {
                    var shoukaiBangoPath = Path.Combine(TargetDir, "Syoukai.xml");
                    // Any exception from the import is swallowed, so it never changes the result.
                    ShoukaiBangoUtil.ImportShoukaiBangoXml(false, shoukaiBangoPath, retid, tMeiboID);
                }
                catch { }

                string rollback = string.Empty;
                p2.TryGetValue("rollback", out rollback);

                // Any non-empty rollback value ends with Cancel and skips both the archive and the
                // link update.
                if (string.IsNullOrEmpty(rollback))
                {
                    //情報をTIKARAへ送出
                    string syutuDir = string.Empty;
                    syutuDir = GetMeiboDir(retid);
                    string zipFile = Path.Combine(syutuDir, "TJSDATA.ZIP");
                    // The new archive is written beside the old one, which it replaces only once
                    // written.
                    File.Delete(zipFile + ".tmp");

                    try
                    {
                        // Exceptions from zipping, deleting or moving are swallowed, so the link
                        // is still recorded and OK returned.
                        ZipUtil.CreateZipFile932(zipFile + ".tmp", TargetDir, string.Empty);
                        File.Delete(zipFile);
                        File.Move(zipFile + ".tmp", zipFile);
                    }
                    catch { }

                    int meiboId2;
                    // G2ID is an int, so a non-numeric id returns OK without recording a link.
                    if (int.TryParse(retid, out meiboId2))
                    {
                        LTjsG2Item item = new LTjsG2Item();
                        item.Category = CategoryType.SyougyouBox;
                        item.LTjsID = tMeiboID;
                        item.LTjsDate = updateTime;
                        item.G2ID = meiboId2;

                        // Existing links for this category and LTjsID are deleted before the new
                        // item is saved.
                        LTjsG2LinkUtil.Instance.Delete(item.Category, item.LTjsID);
                        LTjsG2LinkUtil.Instance.Update(item);
                    }

                    return new DoCmdResponse(ResponseStatus.OK);
                }

                return new DoCmdResponse(ResponseStatus.Cancel);
            }
        }

        /// <summary>
        /// 業務箱登録メソッド
        /// </summary>
        /// <returns></returns>
        public IJalsaLiaDoCmdResponse createBox()
        {
            string category = _parameter.Items["Category"];
            CategoryType catType = LTjsG2LinkUtil.Instance.ConvertCategory(category);

            Dictionary<string, string> meiboList = _request.GetDictioaryBody();
            // The loop returns at the first body value that already has a link, so at most one box
            // is created per call; if no value is linked, the result is Error.
            foreach (var kv in meiboList)
            {
                string quabevikID = kv.Value;
                string newId = LTjsG2LinkUtil.Instance.Get(catType, quabevikID).Select(x => x.G2ID.ToString()).FirstOrDefault();

                if (string.IsNullOrEmpty(newId) == false)
                {
                    var p2 = new DoCmdParameter();
                    var body = new CommonDataAccessor();

                    // メイボ一覧情報から法人・商業名を抽出する
                    var boxMeibo = new MeiboItem(newId, MeiboType.MEIBO_ALL);
                    // 21 and 31 give the box type 商業, while 41, 51, 52 and 61 give 法人. Any other
                    // value returns Error before a box exists, and int.Parse throws on non-numeric
                    // text.
                    int meiboType = int.Parse(boxMeibo["bytMeiboType"]);

                    switch (meiboType)
                    {
                        case 21:
                        case 31:                            // 商業
                            p2.Items.Add("boxtype", "商業");
                            break;
                        case 41:
                        case 51:
                        case 52:
                        case 61:                            // 法人
                            p2.Items.Add("boxtype", "法人");
                            break;
                        default:
                            return new DoCmdResponse(ResponseStatus.Error);
                    }

                    // 簡略化のため依頼者として連携
                    try
                    {
                        // If building this entry throws, the body is sent without it and the box
                        // is still created.
                        var kanyosyaTag = new KanyosyaAccessor(KanyosyaType.Hojin);
                        kanyosyaTag.Name = boxMeibo["strName"];
                        kanyosyaTag.Address = boxMeibo["strAdrsH"];
                        kanyosyaTag.Tel = boxMeibo["strTel"];
                        kanyosyaTag.Fax = boxMeibo["strFax"];

                        var roleTag = new RoleAccessor();
                        roleTag.Name = "依頼者";
                        kanyosyaTag.RoleList.Add(roleTag);
                        body.KanyosyaList.Add(kanyosyaTag);
                    }
                    catch { }

                    // The new box's ID is read from the anchor's boxid parameter, then saved with
                    // the meibo ID before the box screen opens.
                    var resDataAnchor = DoCmdCreateAnchorTargetImpl(_appUser, p2, body);
                    var anchor = resDataAnchor.GetExternalAnchorBody();

                    string boxID = string.Empty;
                    boxID = anchor.ParamList["boxid"];

                    // 10.4.1
                    var item = new BoxHoujinLinkItem();
                    item["lngHoujinID"] = newId;
                    item["lngBoxID"] = boxID;
                    item.Save();

                    // 業務箱画面を自動表示する。
                    navigateTopicToBox(boxID, BoxItem.BoxEditTab.TabBox);

                    return new DoCmdResponse(ResponseStatus.OK);
                }
            }

            return new DoCmdResponse(ResponseStatus.Error);
        }
    }
}
