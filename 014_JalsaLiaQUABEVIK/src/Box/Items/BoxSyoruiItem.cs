/*
 * Builds the list of documents in a box that can be attached elsewhere, and copies a chosen one
 * into box storage. GetSyoruiAccessorBox queries the category's view for undeleted rows of the box
 * and resolves each row's data folder with GetJikenDataPath. It then reads two optional listings
 * there: a .tsg list loaded by ToukiUtil and an _ExtSyoruiList.xml file whose info nodes are
 * flattened by ConvertInfoNodeToKVPair. Each listed file becomes a SyoruiAccessor whose
 * ExternalAnchor dictionary, keyed by the TAG_ constants, records where the file lives.
 * StoreToBoxSyorui later fetches the file through that anchor and hands the stream to
 * KarteFileInBox.AddFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Storage;
using Legal.G2Bridge.G2Touki;
using JalsaLia.Database;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.Util;
using JalsaLia.QUABEVIK.Box;

namespace JalsaLia.QUABEVIK.Box.Items {
    public class BoxSyoruiItem : BaseItem {

        /// <summary>
        /// Keys of the anchor dictionaries built in GetSyoruiAccessorBox.
        /// </summary>
        public static string TAG_Category = "category";
        public static string TAG_BoxID = "boxid";
        public static string TAG_JikenID = "jikenid";

        /// <summary>
        /// 書類タグ：親ディレクトリ
        /// </summary>
        public static string TAG_ParentDir = "parent_path";
        /// <summary>
        /// 書類タグ：対象書類ファイル名
        /// </summary>
        public static string TAG_FileName = "file_name";

        /// <summary>
        /// ボックス内書類の、拡張書類選択フラグ(登記情報取得で取得したファイルのみ、1が入る)
        /// </summary>
        public static string TAG_ExtSyorui = "ExtSyorui";

        /// <summary>
        /// ボックス内書類の、拡張書類パスの深度
        /// </summary>
        public static string TAG_ExFolderDepth = "exFolder_Depth";

        /// <summary>
        /// ボックス内書類の、拡張書類パスのフォルダ名のプレフィックス
        /// </summary>
        public static string TAG_ExFolderKey = "exFolder_";

        /// <summary>
        /// 添付できる書類を SyoruiAccessor に変換して返す
        /// </summary>
        /// <param name="boxid"></param>
        /// <returns></returns>
        public static SyoruiAccessor[] GetSyoruiAccessorBox(BoxCategory category, string boxid) {
            List<SyoruiAccessor> list = new List<SyoruiAccessor>();

            try {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");

                var query = new QueryCondition();
                // USERSYOSIKI and WProc rows come from their own views; every other category reads
                // QryJikenView.
                switch (category) {
                case BoxCategory.USERSYOSIKI:
                    query.TableName = "QrySyosikiBox";
                    break;
                case BoxCategory.WProc:
                    query.TableName = "QryWordPrcs";
                    break;
                default:
                    query.TableName = "QryJikenView";
                    break;
                }
                query.AddExpression("lngBoxId", QueryOperator.NumEqual, boxid, false);
                // Only rows with bytDelFlag 0 are listed, ordered by lngBoxId, the same column
                // they are filtered on.
                query.AddExpression("bytDelFlag", QueryOperator.NumEqual, "0", false);
                query.AddOrder("lngBoxId", SortDirection.Ascending);

                using (IDBRecordReader reader = provider.ExecuteQuery(query)) {
                    // A null reader makes the method return null rather than an empty array, so
                    // callers see both outcomes.
                    if (reader == null) return null;
                    while (!reader.IsEnd) {
                        IKVBag bag = reader.GetContent();
                        var jid = bag["strSyoruiID"];
                        // Rows without strSyoruiID fall back to strFileName; a row with neither is
                        // skipped but still reaches NextRecord below.
                        if (string.IsNullOrEmpty(jid) && !string.IsNullOrEmpty(bag["strFileName"])) jid = bag["strFileName"]; // ワープロ名対応
                     
                        if (!string.IsNullOrEmpty(jid)) {
                            var parent_dir = GetJikenDataPath(category, jid);
                            // This exception is caught by the outer handler and rewrapped, so one
                            // missing folder ends the whole listing, not just this row.
                            if (!Directory.Exists(parent_dir)) {
                                throw new Exception("データフォルダが見つかりませんでした。");
                            }

                            // 登記情報取得でキャプチャした書類の添付
                            try {
                                // Any failure in this block, including a missing .tsg file, is
                                // swallowed; accessors already added from it stay in the list and
                                // the XML block below still runs.
                                var deffile = jid + ".tsg";
                                // One timestamp is taken before the loop, so every accessor from
                                // the .tsg list gets the same CreateDate.
                                var creDate = DateTime.Now;
                                var info = ToukiUtil.LoadExportableSyoruiList(Path.Combine(parent_dir, deffile));

                                foreach (var item in info) {
                                    var acc = new SyoruiAccessor();
                                    acc.Bunrui = "";
                       
                                    // The dot is stripped, e.g. "report.tde" gives ".tde" then
                                    // "tde", which the case-insensitive check below turns into
                                    // "DOC".
                                    string ext = Path.GetExtension(item.WordFileName);
                                    if (ext.Contains("."))
                                        ext = ext.Replace(".", "");
                                    // Word文書の場合、便宜上の拡張子でめんどくさいので、控えめに "doc" 扱いにしておく
                                    if (ext.Equals("TDE", StringComparison.OrdinalIgnoreCase))
                                        ext = "DOC";

                                    acc.FileType = ext;
                                    acc.Title = item.Title;
                                    acc.CreateDate = creDate;

                                    // The anchor for a .tsg item points at the file name inside
                                    // the row's data folder; TAG_ExtSyorui is not set here, unlike
                                    // in the XML branch.
                                    var anchorData = new Dictionary<string, string>();
                                    anchorData[TAG_Category] = BoxCategoryUtil.ToMnemonic(category);
                                    anchorData[TAG_BoxID] = boxid;
                                    anchorData[TAG_JikenID] = jid;
                                    anchorData[TAG_ParentDir] = parent_dir;
                                    anchorData[TAG_FileName] = item.WordFileName;

                                    acc.Anchor = new ExternalAnchor(LglTopicsService.Instance.KitManifestAppID, "BOX", anchorData);
                                    list.Add(acc);
                                }
                            } catch { }

                            // 登記情報取得・その他酒類ファイルの添付
                            try {
                                // Failures here are swallowed as well: a missing file, an
                                // unparseable info_next_id or an absent objectList element ends
                                // the XML pass for this row, keeping the accessors already added.
                                var deffile = jid + "_ExtSyoruiList.xml";
                                var info = XDocument.Load(Path.Combine(parent_dir, deffile));

                                foreach (XElement obj in info.XPathSelectElements("/root/object")) {
                                    // file / folder 判定
                                    ConvertInfoNodeToKVPair(obj.Element("infoList"));

                                    foreach (XElement fobj in obj.Element("objectList").Elements("object")) {
                                        var acc = new SyoruiAccessor();

                                        var pobjinfo = ConvertInfoNodeToKVPair(fobj.Element("infoList"));
                                        // info_next_id is a 1-based position among the child
                                        // objects; e.g. 2 selects the second child, where cnt is 1
                                        // at the check.
                                        var nextid = int.Parse(pobjinfo["info_next_id"]);
                                        int cnt = 0;
                                        foreach (XElement subfobj in fobj.Element("objectList").Elements("object")) {
                                            if (cnt++ == (nextid - 1)) {    
                                                var fobjinfo = ConvertInfoNodeToKVPair(subfobj.Element("infoList"));
                                                string fileext = fobjinfo["info_file_ext"];
                                                // 公文書 and 図面 are stored as type "ZIP", while 信託
                                                // leaves the inner loop before anything is added, so
                                                // that object yields no accessor.
                                                if (fileext.Equals("公文書", StringComparison.OrdinalIgnoreCase)) {
                                                    // XML/OCF は見ない
                                                    fileext = "ZIP";
                                                } else if (fileext.Equals("図面", StringComparison.OrdinalIgnoreCase)) {
                                                    fileext = "ZIP";
                                                } else if (fileext.Equals("信託", StringComparison.OrdinalIgnoreCase)) {
                                                    break;
                                                }
                                                acc.Bunrui = "";
                                                acc.FileType = fileext;
                                                // The title comes from the parent object's
                                                // info_file_name, while type, date and path come
                                                // from the selected child.
                                                acc.Title = pobjinfo["info_file_name"];
                                                DateTime credate = DateTime.Now;
                                                // If info_credate does not parse, CreateDate is left
                                                // unassigned on this accessor.
                                                if (DateTime.TryParse(fobjinfo["info_credate"], out credate)) {
                                                    acc.CreateDate = credate;
                                                }

                                                var anchorData = new Dictionary<string, string>();
                                                anchorData[TAG_ExtSyorui] = "1";
                                                anchorData[TAG_Category] = BoxCategoryUtil.ToMnemonic(category);
                                                anchorData[TAG_BoxID] = boxid;
                                                anchorData[TAG_JikenID] = jid;
                                                anchorData[TAG_ParentDir] = fobjinfo["info_parent_path"]; // 親フォルダのパスを入れておく必要あり
                                                anchorData[TAG_FileName] = fobjinfo["info_own_name"];
                                                // The folder chain below the data folder is stored
                                                // as numbered entries: with parent_dir "C:\D\J1" and
                                                // info_parent_path "C:\D\J1\A\B", the remainder
                                                // "\A\B" splits into "", "A", "B", giving exFolder_0
                                                // = "A", exFolder_1 = "B" and exFolder_Depth = "2".
                                                // Replace removes every occurrence of parent_dir,
                                                // not only a leading one.
                                                var folders = fobjinfo["info_parent_path"].Replace(parent_dir, "");   
                                                var folder = folders.Split('\\');
                                                int dp = 0;
                                                foreach (var f in folder) {
                                                    if (!string.IsNullOrEmpty(f)) {
                                                        anchorData[TAG_ExFolderKey + (dp++)] = f;
                                                    }
                                                }
                                                anchorData[TAG_ExFolderDepth] = dp.ToString();

                                                acc.Anchor = new ExternalAnchor(LglTopicsService.Instance.KitManifestAppID, "BOX", anchorData);
                                                list.Add(acc);
                                                // Only the selected child is used; scanning of the
                                                // remaining children stops here.
                                                break;
                                            }
                                        }
                                    }
                                }
                            } catch { }
                        }
                        // Reached for every row, including those skipped for lacking an id, so the
                        // loop always advances.
                        reader.NextRecord();
                    }
                }

                return list.ToArray();
            } catch (Exception ex) {
                // Any exception that escapes the per-source handlers, such as the missing-folder
                // one, is wrapped with the original kept as InnerException.
                throw new Exception("書類データの作成中にエラーが発生しました", ex);
            }
        }

        /// <summary>
        /// ボックス種類と事件IDを元に、添付する書類の格納ディレクトリパスを取得する
        /// </summary>
        /// <param name="category"></param>
        /// <param name="jikenId"></param>
        /// <returns></returns>
        public static string GetJikenDataPath(BoxCategory category, string jikenId) {
            // Converts the category to its mnemonic so both overloads build the same path.
            return GetJikenDataPath(BoxCategoryUtil.ToMnemonic(category), jikenId);
        }

        /// <summary>
        /// ボックス種類と事件IDを元に、添付する書類の格納ディレクトリパスを取得する
        /// </summary>
        /// <param name="category"></param>
        /// <param name="jikenId"></param>
        /// <returns></returns>
        public static string GetJikenDataPath(string category, string jikenId) {
            // The bucket key is derived in three steps: a 2-character id gets "0" inserted after
            // its first character, any occurrence of the category mnemonic is removed, and a
            // result longer than 2 keeps only its last 2 characters. E.g. "123456" gives bucket
            // "56" and $(UsrDataDir)Syorui\<category>\56\123456; "A5" becomes "A05" and then "05";
            // a 1-character id is used as is. jikenId must not be null.
            string key = jikenId;
            if (key.Length == 2)            
                key = key.Substring(0, 1) + "0" + key.Substring(1);
            if (key.Contains(category))            
                key = key.Replace(category, "");
            if (key.Length > 2)
                key = key.Substring(key.Length - 2);
            string rawdatapath = @"$(UsrDataDir)Syorui\" + category + @"\" + key + @"\" + jikenId;
            // The $(UsrDataDir) token is resolved through SymbolMap before the path is returned.
            string evaldatapath = SymbolMap.Instance.GetEvalString(rawdatapath);
            return evaldatapath;
        }

        /// <summary>
        /// bag形式の本の index - info ノードを IKVBag に変換する
        /// </summary>
        /// <param name="infoListNode"></param>
        /// <returns></returns>
        static IKVBag ConvertInfoNodeToKVPair(XElement infoListNode) {
            // Every descendant info element adds its name/value pair; an exception, e.g. from a
            // null node or an info without name or value, stops collection and returns the pairs
            // gathered so far, possibly none.
            IKVBag bag = new KVBag();
            try {
                foreach (XElement info in infoListNode.Descendants("info")) {
                    bag.SetValue(info.Element("name").Value, info.Element("value").Value);
                }
            } catch {
            }
            return bag;
        }

        /// <summary>
        /// アンカーから書類を取得し、ボックスに格納する
        /// </summary>
        /// <param name="category"></param>
        /// <param name="boxId"></param>
        /// <param name="acc"></param>
        public static bool StoreToBoxSyorui(BoxCategory category, string boxId, SyoruiAccessor acc) {
            try {
                // Any exception and any non-Success status both yield false; otherwise the result
                // of AddFile is returned, and the stream is disposed after that call.
                IJalsaLiaDoCmdResponse response = acc.Anchor.DoCmdGetStream();
                if (response.Status == ResponseStatus.Success) {
                    using (Stream stream = response.GetStreamBody()) {
                        return KarteFileInBox.AddFile(category, boxId, acc, stream);
                    }
                }
            } catch { }
            return false;
        }

        public BoxSyoruiItem() {
        }
    }
}
