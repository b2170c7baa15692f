/*
 * Keeps a database of properties (table bukken), whole buildings (ittou), the links between them
 * (ittou_link) and the links from boxes to properties (bukken_holder), and mirrors each property
 * and building as an XML file in a folder per ID. Reads go through GetDataBase on the ToukiboDB
 * connection, and SearchExpertBukkenKanri finds an existing row by scanning a whole table with
 * CompareBukken, which prefers the real-estate number and otherwise compares the normalized type,
 * location and number. MakeExpertBukkenKanri is the write path: it searches, allocates a new ID
 * when nothing matches, locks that ID, merges the row, finds or creates the whole-building and its
 * link, and then writes the XML through MakeBukkenXml. GetExpertBukkenKanri works the other way,
 * rebuilding an accessor from the row and the XML files. Most methods swallow exceptions and
 * report failure as false, an empty string, null or an empty array.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.Util;
using JalsaLia.QUABEVIK.ToukiJoho.Util;
using JalsaLia.QUABEVIK.Box.Items;
using Legal.G2Bridge.G2Storage.ResourceLock;
using JalsaLia.Util.Logging;

namespace JalsaLia.QUABEVIK.Bukken
{
	/// <summary>
	/// 物件管理マネージャー
	/// </summary>
	class BukkenManager
	{
		/// <summary>物件管理DB接続名</summary>
		private string CONNECTION_NAME = "ToukiboDB";
        /// <summary>物件管理DBテーブル名─物件</summary>
        private string TABLE_BUKKEN = "bukken";
        /// <summary>物件管理DBテーブル名─一棟</summary>
        private string TABLE_ITTOU = "ittou";
        /// <summary>物件管理DBテーブル名─一棟Link</summary>
        private string TABLE_ITTOULINK = "ittou_link";
        /// <summary>物件管理DBテーブル名─Bukken_Holderリンク</summary>
        private string TABLE_BOXLINK = "bukken_holder";
        /// <summary>ログ処理</summary>
        private static ILog Log = Logger.GetLog(typeof(BukkenManager));

        /// <summary>
        /// 物件マネージャーを取得する
        /// </summary>
        public static BukkenManager Instance
        {
            // Each access builds a new manager. The instance fields only hold fixed names, so no
            // state carries over between calls, and the only static member is the logger.
            get { return new BukkenManager(); }
        }

		#region 参照系

        /// <summary>
        /// 物件管理DBテーブルからレコードを取得する
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="expressions">Where条件</param>
        /// <returns>取得した情報</returns>
        public IKVBagList GetDataBase(string tableName, List<QueryExpression> expressions)
        {
            // A provider is fetched from the pool on every call rather than kept on the instance,
            // and UpdateDataBase and ExistsDataValue do the same.
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            QueryCondition condition = new QueryCondition();
            condition.TableName = tableName;

            // Null or an empty list adds no conditions, so the query returns every row of the
            // table. Both SearchExpertBukkenKanri overloads rely on this to scan a whole table.
            if (expressions != null)
            {
                foreach (QueryExpression expression in expressions)
                {
                    condition.AddExpression(expression);
                }
            }

            // Exceptions from the provider are not caught here. Callers that sit inside try blocks
            // turn them into their own failure values.
            return provider.Get(condition);
        }

		/// <summary>
		/// 物件管理DBテーブルを更新する
		/// </summary>
		/// <param name="tableName">テーブル名</param>
		/// <param name="kvb">登録内容</param>
		/// <returns>成功したか</returns>
		public bool UpdateDataBase(string tableName, IKVBag kvb)
        {
            // Any exception, including a failed connection lookup, is swallowed and reported as
            // false. A caller therefore gets the same result for a refused write and for an error.
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
                return provider.Set(tableName, kvb);
            }
            catch { }
            return false;
        }

        /// <summary>
        /// 物件Link情報が存在するか
        /// </summary>
        /// <param name="ctype">カテゴリタイプ</param>
        /// <param name="cid">カテゴリ固有ID</param>
        /// <returns>判定結果</returns>
        public bool ExistsByBukkenLink(ToukiJoho.Util.LTjsG2Link.CategoryType ctype, string cid)
        {
            // Only the first linked item is checked, because the loop returns on its first pass.
            // With no items at all the result is false.
            foreach (ToukiJoho.Util.LTjsG2Link.LTjsG2Item item in LTjsG2LinkUtil.Instance.Get(ctype, cid))
            {
                return ExistsBukkenValue(item.G2ID.ToString());
            }
            return false;
        }

		/// <summary>
		/// 物件DB存在チェック
		/// </summary>
		/// <param name="id">物件固有ID</param>
		/// <returns>判定結果</returns>
		public bool ExistsBukkenValue(string id)
		{
            // NumEqual compares bukkenid as a number, so the string ID is passed as the literal
            // unchanged.
            QueryExpression ex = new QueryExpression();
            ex.TargetProp = "bukkenid";
            ex.Operator = QueryOperator.NumEqual;
            ex.Literal = id;
            List<QueryExpression> expressions = new List<QueryExpression>();
            expressions.Add(ex);
			// A failed query also comes back as false through ExistsDataValue, so it looks the
			// same as a missing row.
			return this.ExistsDataValue(TABLE_BUKKEN, expressions);
		}

        /// <summary>
        /// 物件MDB内存在チェック
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="expressions">Where条件</param>
        /// <returns>判定結果</returns>
        private bool ExistsDataValue(string tableName, List<QueryExpression> expressions)
        {
            // The body repeats GetDataBase's condition building but wraps it so that any exception
            // becomes false.
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
                QueryCondition condition = new QueryCondition();
                condition.TableName = tableName;
                if (expressions != null)
                {
                    foreach (QueryExpression expression in expressions)
                    {
                        condition.AddExpression(expression);
                    }
                }
                IKVBagList list = provider.Get(condition);
                // One matching row is enough, and more rows also give true.
                if (list.Count > 0) return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// 専用物件管理から該当物件の物件IDを返す
        /// </summary>
        /// <param name="acsBukken">物件</param>
        /// <returns>物件ID</returns>
        public string SearchExpertBukkenKanri(BukkenAccessor acsBukken)
        {
            // 空座標取得
            IKVBagList result = new KVBagList();
            // The bag holds the fields CompareBukken reads (type, syozai2, bango and hdobango),
            // filled in by ConvertAccessorToKVBag.
            IKVBag sItem = ConvertAccessorToKVBag(acsBukken);
            // 表示用　補正
            sItem["syozai"] = GetBukkenCompareString(sItem["syozai"]);
            // CompareBukken does not read the adjusted syozai. It uses syozai2 and bango and
            // normalizes both again itself.
            sItem["bango"] = GetBukkenCompareString(sItem["bango"]);

            // An empty condition list loads the entire bukken table, and every row is compared in
            // memory.
            IKVBagList list = GetDataBase(TABLE_BUKKEN, new List<QueryExpression>());
            foreach (KVBag item in list)
            {
                // チェック
                if (CompareBukken(sItem, item))
                {
                    result.Add(item);
                }
            }
            // Whether one row or several match, the first one in the order the provider returned
            // them is used. With no match, the empty string tells MakeExpertBukkenKanri to
            // allocate a new ID.
            if (result.Count() > 0)
            {
                IKVBag evalItem = null;
                // １件のみなら中身をチェック
                if (result.Count() == 1)
                    evalItem = result[0];
                else
                {
                    // 先頭のものを使用する
                    evalItem = result[0];
                }
                if (evalItem != null)
                    return evalItem["bukkenid"];
            }
            return string.Empty;
        }

		/// <summary>
		/// 専用物件管理から該当一棟で保存されている物件IDを返す
		/// </summary>
        /// <param name="acsIttou">一棟</param>
		/// <param name="acsLinkedBukken">関連物件</param>
		/// <returns>物件ID</returns>
		public string SearchExpertBukkenKanri(IttouAccessor acsIttou, BukkenAccessor acsLinkedBukken)
		{
			// 取得
			IKVBagList result = new KVBagList();
			// The whole ittou table is read and compared row by row in memory.
			IKVBagList list = GetDataBase(TABLE_ITTOU, new List<QueryExpression>());
            IKVBag sItem = null;

			foreach (KVBag item in list)
            {
                // 基準値を初期化して比較を行う
                sItem = ConvertAccessorToKVBag(acsIttou, acsLinkedBukken);
                // 表示用　補正
                sItem["syozai2"] = GetBukkenCompareString(sItem["syozai2"]);
                sItem["bango"] = GetBukkenCompareString(sItem["bango"]);

				// A row matches when CompareBukken finds the real-estate numbers equal. Failing
				// that, it matches when the normalized location and building number are equal,
				// with ■ standing for any character.
				if (CompareBukken(sItem, item))
				{
					result.Add(item);
				}
			}
			// As in the property search, the first matching row wins whatever the count. Its
			// ittouid is returned, or the empty string when nothing matched.
			if (result.Count() > 0)
			{
				IKVBag item = null;
				// １件のみなら中身をチェック
				if (result.Count() == 1)
					item = result[0];
				else
				{
                    // とりあえず抽出件数が1以上なら既存の一棟を使用する
					item = result[0];
				}
				if (item != null)
					return item["ittouid"];
			}
			return string.Empty;
		}

        /// <summary>
        /// ボックスに属する物件を取得する
        /// </summary>
        /// <param name="boxCategory">Boxカテゴリ</param>
        /// <param name="boxID">Boxマネージャー内のID</param>
        /// <returns>属する物件</returns>
        public BukkenAccessor[] GetBoxLinkExpertBukkenKanri(string boxCategory, string boxID)
        {
            try
            {
                // All IDs are gathered first and each is loaded afterwards, so the link query
                // finishes before any lookup of a single property starts.
                List<string> bukkenNumbers = new List<string>();
                List<QueryExpression> expressions = new List<QueryExpression>();
                // Both conditions match a single value exactly; rows whose record can
                // no longer be read are skipped.
                expressions.Add(new QueryExpression() { TargetProp = "objcategory", Literal = boxCategory, Operator = QueryOperator.StringEqual });
                expressions.Add(new QueryExpression() { TargetProp = "objid", Literal = boxID, Operator = QueryOperator.StringEqual });
                IKVBagList list = GetDataBase(TABLE_BOXLINK, expressions);
                foreach (IKVBag bag in list)
                {
                    bukkenNumbers.Add(bag["bukkenid"]);
                }
                List<BukkenAccessor> bukkenAccessors = new List<BukkenAccessor>();
                foreach (string number in bukkenNumbers)
                {
                    // GetExpertBukkenKanri returns null when the property's data folder is missing
                    // or its lookup fails, and such IDs are left out of the array.
                    BukkenAccessor bukkenKanri = GetExpertBukkenKanri(number);
                    if (bukkenKanri != null)
                    {
                        bukkenAccessors.Add(bukkenKanri);
                    }
                }
                return bukkenAccessors.ToArray();
            }
            catch { }
            // Any exception in the link query ends the call with an empty array, the same result
            // as a box with no properties.
            return new List<BukkenAccessor>().ToArray();
        }

        /// <summary>
        /// 専用物件管理から物件情報を取得する
        /// </summary>
        /// <param name="bukkenID">物件ID</param>
        /// <returns>物件</returns>
        public BukkenAccessor GetExpertBukkenKanri(string bukkenID)
        {
            try
            {
                // The accessor is created before the query. An ID with no row therefore still
                // yields an accessor, as long as its data folder exists.
                BukkenAccessor result = new BukkenAccessor();
                List<QueryExpression> expressions = new List<QueryExpression>();
                expressions.Add(new QueryExpression() { TargetProp = "bukkenid", Literal = bukkenID, Operator = QueryOperator.NumEqual });
                IKVBagList list = GetDataBase(TABLE_BUKKEN, expressions);
                // Only the first row is used, because the loop breaks after one pass.
                foreach (IKVBag bag in list)
                {
                    // The stored type strings 土地, 建物 and 区分 map back to the three enum values, the
                    // reverse of ConvertAccessorToKVBag. Any other string becomes the enum's
                    // default value.
                    switch (bag["type"])
                    {
                        case "土地":
                            result.Type = BukkenType.Toti;
                            break;
                        case "建物":
                            result.Type = BukkenType.Tatemono;
                            break;
                        case "区分":
                            result.Type = BukkenType.Kubun;
                            break;
                        default:
                            result.Type = default(BukkenType);
                            break;
                    }
                    // syozai2 holds the location as the caller gave it, while syozai holds it
                    // after HankakuToZenkaku. syozai2 is therefore preferred, and syozai is used
                    // when it is empty.
                    result.Syozai = ConvertToTYGaiji(string.IsNullOrEmpty(bag["syozai2"]) ? bag["syozai"] : bag["syozai2"]);
                    result.Bango = ConvertToTYGaiji(bag["bango"]);
                    result.TatemonoBango = ConvertToTYGaiji(bag["tbango"]);
                    result.FudosanBango = ConvertToTYGaiji(bag["hdobango"]);
                    // The valuation is stored as formatted text such as １，２３４円. It is parsed back
                    // to a decimal here and becomes 0 if it cannot be parsed.
                    result.Hyokagaku = ConvertToMoneyDecimal(ConvertToTYGaiji(bag["hyoukagaku"]));
                    break;
                }
                // The data folder must exist. If it does not, the exception below reaches the
                // outer handler and the whole call returns null, dropping the values already read
                // from the row.
                string filePath = G2DataConnectUtil.GetToukiboDataPath("bukken", bukkenID);
                if (!Directory.Exists(filePath))
                {
                    throw new Exception("データフォルダが見つかりませんでした。");
                }
                // From here on, a missing or unreadable XML file is swallowed, so the caller gets
                // the fields from the row without the XML details.
                try
                {
                    // The file inside the folder is named after the ID, the same name
                    // MakeBukkenXml writes.
                    XDocument doc = XDocument.Load(Path.Combine(filePath, bukkenID + ".xml"));
                    // Which elements are read depends on the type. A type outside the three cases
                    // reads nothing here but still picks up the building link below.
                    switch (result.Type)
                    {
                        case BukkenType.Toti:
                            // For land, 地目 and 地積 are taken as stored, without the character
                            // conversion applied to the other fields.
                            result.Timoku = ToukiJohoXLinqUtil.Instance.GetXPathValue(doc, "/bukken/表題部/地目");
                            result.Tiseki = ToukiJohoXLinqUtil.Instance.GetXPathValue(doc, "/bukken/表題部/地積");
                            result.Yukamenseki = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(doc, "/bukken/表題部/床面積"));
                            break;
                        case BukkenType.Tatemono:
                            result.Syurui = ToukiJohoXLinqUtil.Instance.GetXPathValue(doc, "/bukken/表題部/種類");
                            result.Kozo = ToukiJohoXLinqUtil.Instance.GetXPathValue(doc, "/bukken/表題部/構造");
                            result.Yukamenseki = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(doc, "/bukken/表題部/床面積"));
                            if ((doc.XPathSelectElement("/bukken/表題部/附属建物リスト/附属建物") != null))
                            {
                                // Each 附属建物 element becomes one FuzokuAccessor, added to the list
                                // before its fields are filled. The building case does not read
                                // 評価額 for these, while the unit case below does.
                                foreach (XElement item in doc.XPathSelectElements("/bukken/表題部/附属建物リスト/附属建物"))
                                {
                                    FuzokuAccessor addAccessor = new FuzokuAccessor();
                                    result.FuzokuList.Add(addAccessor);
                                    addAccessor.Fugo = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "符号"));
                                    addAccessor.Syurui = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "種類");
                                    addAccessor.Kozo = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "構造");
                                    addAccessor.Yukamenseki = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "床面積"));
                                }
                            }
                            break;
                        case BukkenType.Kubun:
                            result.Syurui = ToukiJohoXLinqUtil.Instance.GetXPathValue(doc, "/bukken/表題部/種類");
                            result.Kozo = ToukiJohoXLinqUtil.Instance.GetXPathValue(doc, "/bukken/表題部/構造");
                            result.Yukamenseki = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(doc, "/bukken/表題部/床面積"));
                            if ((doc.XPathSelectElement("/bukken/表題部/附属建物リスト/附属建物") != null))
                            {
                                // Unlike the building case, each annex here also reads 評価額 and
                                // parses it with ConvertToMoneyDecimal.
                                foreach (XElement item in doc.XPathSelectElements("/bukken/表題部/附属建物リスト/附属建物"))
                                {
                                    FuzokuAccessor addAccessor = new FuzokuAccessor();
                                    result.FuzokuList.Add(addAccessor);
                                    addAccessor.Fugo = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "符号"));
                                    addAccessor.Syurui = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "種類");
                                    addAccessor.Kozo = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "構造");
                                    addAccessor.Yukamenseki = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "床面積"));
                                    addAccessor.Hyokagaku = ConvertToMoneyDecimal(ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "評価額")));
                                }
                            }
                            if (doc.XPathSelectElement("/bukken/表題部/敷地権リスト/敷地権") != null)
                            {
                                // Each 敷地権 element becomes one SikitikenAccessor. 符号, 所在地番 and 評価額
                                // go through the character conversion, and the other fields are
                                // copied as text.
                                foreach (XElement item in doc.XPathSelectElements("/bukken/表題部/敷地権リスト/敷地権"))
                                {
                                    SikitikenAccessor addAccessor = new SikitikenAccessor();
                                    result.SikitikenList.Add(addAccessor);
                                    addAccessor.Fugo = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "符号"));
                                    addAccessor.SyozaiTiban = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "所在地番"));
                                    addAccessor.Timoku = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "地目");
                                    addAccessor.Tiseki = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "地積");
                                    addAccessor.Syurui = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "種類");
                                    addAccessor.Wariai = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "割合");
                                    addAccessor.Hyokagaku = ConvertToMoneyDecimal(ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "評価額")));
                                }
                            }
                            if (doc.XPathSelectElement("/bukken/表題部/附属敷地権リスト/附属敷地権") != null)
                            {
                                // 附属敷地権 entries carry two codes, 附属符号 for the annex and 敷地権符号 for
                                // the site right. MakeBukkenXml uses the same pair to find an
                                // existing entry.
                                foreach (XElement item in doc.XPathSelectElements("/bukken/表題部/附属敷地権リスト/附属敷地権"))
                                {
                                    FuzokuSikitikenAccessor addAccessor = new FuzokuSikitikenAccessor();
                                    result.FuzokuSikitikenList.Add(addAccessor);
                                    addAccessor.FuzokuFugo = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "附属符号"));
                                    addAccessor.Fugo = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "敷地権符号"));
                                    addAccessor.SyozaiTiban = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "所在地番"));
                                    addAccessor.Timoku = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "地目");
                                    addAccessor.Tiseki = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "地積");
                                    addAccessor.Syurui = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "種類");
                                    addAccessor.Wariai = ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "割合");
                                    addAccessor.Hyokagaku = ConvertToMoneyDecimal(ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(item, "評価額")));
                                }
                            }
                            break;
                    }

                    // The building link is read for every type, although MakeBukkenXml writes it
                    // only for units. An empty value skips the building lookup.
                    string ittouID = ToukiJohoXLinqUtil.Instance.GetXPathValue(doc, "/bukken/一棟リンク/ittouid");
                    if (!string.IsNullOrEmpty(ittouID))
                    {
                        // A failure to load the building's XML is swallowed. result.Ittou then
                        // stays unset, while the property itself is still returned.
                        try
                        {
                            // The building file has the same layout as the property file: a folder
                            // from GetToukiboDataPath for the category and ID, containing ID.xml.
                            XDocument ittouDoc = XDocument.Load(Path.Combine(G2DataConnectUtil.GetToukiboDataPath("ittou", ittouID), ittouID + ".xml"));
                            // XDocument.Load either returns a document or throws, so the body
                            // below runs whenever loading succeeded.
                            if (ittouDoc != null)
                            {
                                IttouAccessor itAccessor = new IttouAccessor();
                                result.Ittou = itAccessor;
                                itAccessor.Syozai = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(ittouDoc, "/ittou/表題部/所在"));
                                itAccessor.Bango = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(ittouDoc, "/ittou/表題部/一棟建物番号"));
                                itAccessor.Kozo = ToukiJohoXLinqUtil.Instance.GetXPathValue(ittouDoc, "/ittou/表題部/構造");
                                itAccessor.Yukamenseki = ConvertToTYGaiji(ToukiJohoXLinqUtil.Instance.GetXPathValue(ittouDoc, "/ittou/表題部/床面積"));
                            }
                        }
                        catch { }
                    }
                }
                catch { }
                // Reaching here means the data folder existed. The XML parts may or may not have
                // been filled.
                return result;
            }
            catch { }
            // Null is returned when the folder is missing or when the query or the type mapping
            // throws.
            return null;
        }

        /// <summary>
        /// 物件情報が同一か判定する
        /// </summary>
        /// <param name="acs">判定物件情報</param>
        /// <param name="kv">判定基準物件情報</param>
        /// <returns>判定結果</returns>
        private bool CompareBukken(IKVBag acs, IKVBag kv)
        {
            // The real-estate number decides the match; when either number is empty (a
            // whole-building has none) CompareBukkenHdoNo throws and the type, location and
            // number below decide.
            try
            {
                // 不動産番号のみで判定処理を行う

                try
                {
                    // A true or false from the real-estate number is final. Only the exception
                    // raised for an empty number lets the other items decide, so two different
                    // numbers never fall through to a location match.
                    return CompareBukkenHdoNo(acs, kv);
                }
                catch { }

                // 物件判定項目
                string[] keyNames = new string[] {
                    "type", "syozai2", "bango"
                };
                // The caller's side is normalized once here, while the stored side is normalized
                // for each key inside the loop.
                Dictionary<string, string> compareDic = new Dictionary<string, string>();
                compareDic["type"] = acs["type"];
                compareDic["syozai2"] = GetBukkenCompareString(acs["syozai2"]);
                compareDic["bango"] = GetBukkenCompareString(acs["bango"]);

                // Only keys present in acs and named in keyNames are compared. A bag without a
                // type key, such as the building bag, is therefore matched on syozai2 and bango
                // alone, and a bag holding none of the three keys matches every row.
                foreach (string key in acs.Keys)
                {
                    if (keyNames.Contains(key))
                    {
                        string userValue = compareDic[key];
                        string dataValue = GetBukkenCompareString(kv[key]);
                        // For example, a stored bango of 12■ matches 123 from the caller, because
                        // ■ on either side matches any single character at that position.
                        if (!equalsWithSolronorShikaku(userValue, dataValue))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch { }
            // Any exception while comparing makes the two rows count as different.
            return false;
        }

        /// <summary>
        /// 物件情報が同一か判定する
        /// </summary>
        /// <param name="acs">判定物件情報</param>
        /// <param name="kv">判定基準物件情報</param>
        /// <returns>判定結果</returns>
        private bool CompareBukkenHdoNo(IKVBag acs, IKVBag kv)
        {
            try
            {
                string key = "hdobango";
                // The caller's number only gets width conversion, while the stored number goes
                // through GetBukkenCompareString first.
                string userValue = StringUtility.ZenkakuToHankaku(acs[key]);
                string dataValue = StringUtility.ZenkakuToHankaku(GetBukkenCompareString(kv[key]));

                userValue = userValue.Replace("-", "");
                // Hyphens are dropped on both sides, so 1234-5678 and 12345678 compare equal.
                dataValue = dataValue.Replace("-", "");

                // An empty number on either side is no match of two blanks: the exception goes
                // to the caller, which compares the other items instead.
                if (string.IsNullOrEmpty(userValue) || string.IsNullOrEmpty(dataValue))
                {
                    throw new Exception("不動産番号が未入力のために比較処理を中断します");
                }

                // Both sides must be the same length, and ■ in either one matches any character.
                if (equalsWithSolronorShikaku(userValue, dataValue))
                {
                    return true;
                }
            }
            catch { throw; }
            // Non-empty numbers that differ end here with false, and CompareBukken returns that as
            // the final answer.
            return false;
        }

        /// <summary>
        /// 文字列比較(■のみﾘﾘｰｽ)
        /// </summary>
        /// <param name="val1">対象文字列</param>
        /// <param name="val2">比較文字列</param>
        /// <returns>判定結果</returns>
        private bool equalsWithSolronorShikaku(string val1, string val2)
        {
            // Values of different lengths never match, so a number that only begins another
            // one is not taken for it.
            bool result = val1.Length == val2.Length;
            // 比較文字数分の印が存在する事を確認する
            for (int i = 0; result && i < val1.Length; i++)
            {

                // １文字を取得する
                string userValue = val1.Substring(i, 1);
                // The comparison works one UTF-16 char at a time and uses ordinal string.Equals.
                // Any difference in width or case is therefore a mismatch, which is why callers
                // convert width beforehand.
                string dataValue = val2.Substring(i, 1);

                // A position matches when either side holds ■ or both characters are equal. For
                // example, 12■4 against 1234 gives true, while 1254 against 1234 fails at index 2.
                if (!userValue.Equals("■") && !dataValue.Equals("■") && !userValue.Equals(dataValue))
                {
                    result = false;
                    break;
                }
            }
            // Two empty strings give true, because the lengths match and the loop never runs. A
            // null argument throws when Length is read.
            return result;
        }

        /// <summary>
        /// 比較用補正
        /// </summary>
        /// <param name="value">補正前文字列</param>
        /// <returns>補正後文字列</returns>
        private string GetBukkenCompareString(string value)
        {
            try
            {
                string result = value;
                string[] zenkens = new string[]{
                    "北海道",
                    "青森県",
                    "岩手県",
                    "宮城県",
                    "秋田県",
                    "山形県",
                    "福島県",
                    "茨城県",
                    "栃木県",
                    "群馬県",
                    "埼玉県",
                    "千葉県",
                    "東京都",
                    "神奈川県",
                    "新潟県",
                    "富山県",
                    "石川県",
                    "福井県",
                    "山梨県",
                    "長野県",
                    "岐阜県",
                    "静岡県",
                    "愛知県",
                    "三重県",
                    "滋賀県",
                    "京都府",
                    "大阪府",
                    "兵庫県",
                    "奈良県",
                    "和歌山県",
                    "鳥取県",
                    "島根県",
                    "岡山県",
                    "広島県",
                    "山口県",
                    "徳島県",
                    "香川県",
                    "愛媛県",
                    "高知県",
                    "福岡県",
                    "佐賀県",
                    "長崎県",
                    "熊本県",
                    "大分県",
                    "宮崎県",
                    "鹿児島県",
                    "沖縄県"
                };

                // Every prefecture name is tried in turn. When the value starts with one, that
                // name is removed wherever it appears, so a location written with or without its
                // prefecture compares equal.
                foreach (string zenken in zenkens)
                {
                    if (result.StartsWith(zenken))
                    {
                        result = result.Replace(zenken, string.Empty);
                    }
                }
                // Width conversion runs before space removal, so only spaces that are half-width
                // after the conversion are removed.
                result = StringUtility.ZenkakuToHankaku(result);
                result = result.Replace(" ", string.Empty);

                // 一～九までの漢数字をアラビア算用数字に変換する
                Dictionary<string, string> kanjiNumDic = new Dictionary<string, string>();
                // Only the single kanji digits are mapped, each replaced wherever it occurs. 十 and
                // larger numerals stay as they are, so 二十三 becomes 2十3, not 23.
                kanjiNumDic["一"] = "1";
                kanjiNumDic["二"] = "2";
                kanjiNumDic["三"] = "3";
                kanjiNumDic["四"] = "4";
                kanjiNumDic["五"] = "5";
                kanjiNumDic["六"] = "6";
                kanjiNumDic["七"] = "7";
                kanjiNumDic["八"] = "8";
                kanjiNumDic["九"] = "9";
                foreach(string key in kanjiNumDic.Keys)
                {
                    result = result.Replace(key, kanjiNumDic[key]);
                }

                return result;
            }
            catch{}
            // On any exception, for instance StartsWith on a null value, the input is returned
            // unchanged.
            return value;
        }

		/// <summary>
		/// 専用物件管理へ物件情報を登録する
		/// </summary>
		/// <param name="acsBukken">物件</param>
        /// <returns>成功した場合：専用物件管理へ登録した物件ID</returns>
		public string MakeExpertBukkenKanri(BukkenAccessor acsBukken)
        {
			try
			{
                // isAddMode records that the ID was newly allocated. Later it decides whether a
                // building link row is written.
                bool isAddMode = false;
                // 抽出値か存在しない場合と、存在しても合致しない物件を生成する場合に新規登録処理を行う
				string result = SearchExpertBukkenKanri(acsBukken);
				// No match means a new property, and IDServUtil hands out the next bukken ID
				// before anything is written.
				if (string.IsNullOrEmpty(result))
				{
					string category = "bukken";
					result = IDServUtil.GetNextIDStr(category);
                    isAddMode = true;
				}

                // The lock is taken on the chosen ID, whether existing or new. It is held until
                // the using block ends, covering the row update, the building handling and the XML
                // write.
                string lockID = ToukiJohoLockUtil.GetLockID(LockTarget.Lock_Bukken, string.Empty, result);
                string resourceGroupKey = lockID;
                using (IG2ResourceLock bukken = G2ResourceLockMgr.Instance.GetEditLockObject(lockID, resourceGroupKey))
                {
                    // If the lock cannot be taken, the exception is logged below and the call
                    // returns the empty string without writing anything.
                    if(!bukken.LockResource())
                    {
                        throw new Exception("ロックされているために処理を中断しました");
                    }

                    IKVBag valueBag = null;

                    // 物件マスター保存
                    // 対象の物件が存在しているのかをチェック
                    List<QueryExpression> expressions = new List<QueryExpression>();
                    expressions.Add(new QueryExpression() { TargetProp = "bukkenid", Literal = result, Operator = QueryOperator.NumEqual });
                    // The row is read again under the lock rather than trusting the search result,
                    // so a new ID that already has a row is also handled as an update.
                    IKVBagList valueBagList = GetDataBase(TABLE_BUKKEN, expressions);
                    if (valueBagList.Count > 0 )
                    {
                        // 登録されている場合は環境ファイルから最新情報へ更新する
                        valueBag = valueBagList[0];
                        IKVBag newValueBag = ConvertAccessorToKVBag(acsBukken);
                        List<string> itemNames = new List<string>{
                        "type",
                        "syozai",
                        "syozai2",
                        "bango",
                        "tbango",
                        "houmu",
                        "hyoukagaku",
                        "moddate",
                        "hyodate",
                        "hdobango",
                        };

                        // Only keys already in the stored row and listed in itemNames are
                        // refreshed, and only with non-empty new values. Memo, flag and person
                        // columns, and anything blank in the input, keep their stored values. For
                        // example, a blank hdobango leaves the stored number in place, while
                        // moddate and hyodate take today's date from the new bag.
                        foreach(string key in valueBag.Keys)
                        {
                            if (itemNames.Contains(key))
                            {
                                if(!string.IsNullOrEmpty(newValueBag[key]))
                                {
                                    valueBag[key] = newValueBag[key];
                                }
                            }
                        }
                    }
                    else
                    {
                        // 未登録の場合は新規格納する
                        valueBag = ConvertAccessorToKVBag(acsBukken);
                        // A new row takes every column from ConvertAccessorToKVBag, plus the ID.
                        valueBag["bukkenid"] = result;
                    }

                    // 地積更正日が未設定の場合は初期値を設定する
                    if (string.IsNullOrEmpty(valueBag["tjdate"]))
                    {
                        // tjdate is never saved empty; a row without one gets 0.
                        valueBag["tjdate"] = "0";
                    }

                    // 作成できなければ異常動作とみなして終了
                    if (!UpdateDataBase(TABLE_BUKKEN, valueBag))
                    {
                        // A failed save stops the call before any building or XML work, and the
                        // logged exception leads to the empty-string return.
                        throw new Exception("物件DBへの登録に失敗しました");
                    }

                    // 一棟情報の生成
                    if (!string.IsNullOrEmpty(result) && acsBukken.Ittou != null)
                    {
                        string ittouid = string.Empty;
                        expressions = new List<QueryExpression>();
                        expressions.Add(new QueryExpression() { TargetProp = "bukkenid", Literal = result, Operator = QueryOperator.NumEqual });
                        // An existing link row for this property decides the building first. The
                        // building table is searched only when there is no such row.
                        IKVBagList ittoulist = GetDataBase(TABLE_ITTOULINK, expressions);
                        if (ittoulist.Count > 0)
                        {
                            try
                            {
                                // A link row without a readable ittouid counts as no link, and the
                                // building table is searched instead.
                                ittouid = ittoulist[0]["ittouid"];
                            }
                            catch { }
                        }

                        // 一棟のDBを検索し、該当があればリンク先として選定する
                        if (string.IsNullOrEmpty(ittouid))
                            ittouid = SearchExpertBukkenKanri(acsBukken.Ittou, acsBukken);

                        // 該当する一棟が存在しない場合は登録する
                        if (string.IsNullOrEmpty(ittouid))
                        {
                            // With no linked or matching building, a new ittou ID is allocated and
                            // its row and XML are written. If the row cannot be saved, ittouid
                            // stays empty and no link is made.
                            IKVBag ittouBag = ConvertAccessorToKVBag(acsBukken.Ittou, acsBukken);
                            string category = "ittou";
                            string ittouResult = IDServUtil.GetNextIDStr(category);
                            ittouBag["ittouid"] = ittouResult;
                            if (UpdateDataBase(TABLE_ITTOU, ittouBag))
                            {
                                // The building XML is written from acsBukken. Its Ittou supplies
                                // most values, and the property's own location is used when the
                                // building has none.
                                MakeBukkenXml("ittou", ittouBag["ittouid"], acsBukken, ittouBag);
                                ittouid = ittouBag["ittouid"];
                            }
                        }

                        // 参照を一棟へ移す
                        valueBag["ittouid"] = ittouid;

                        // 新規のリンク情報作成
                        if ((isAddMode || ittoulist.Count == 0) && !string.IsNullOrEmpty(ittouid))
                        {
                            // A link row is added only for a newly allocated property or when no
                            // link existed yet, so an existing link row is not added a second
                            // time.
                            IKVBag linkBag = new KVBag();
                            linkBag["ittouid"] = ittouid;
                            linkBag["bukkenid"] = result;
                            UpdateDataBase(TABLE_ITTOULINK, linkBag);
                        }
                    }

                    // 取得した物件情報をXMLとして生成する
                    if (!string.IsNullOrEmpty(result) && !MakeBukkenXml("bukken", result, acsBukken, valueBag))
                    {
                        // The property XML receives the merged row, including the ittouid set on
                        // it after the database save. If the XML write fails, the call throws and
                        // returns the empty string, while the row and links already saved stay in
                        // place.
                        throw new Exception("物件Xmlの生成に失敗しました。");
                    }
                }
				// The returned ID is the existing or new property ID, once the row and XML are
				// written.
				return result;
			}
			catch (Exception e)
			{
                // Every failure path ends here: the exception is logged and the empty string
                // returned.
                Log.Write(e);
			}
			return string.Empty;
		}

        /// <summary>
        /// 物件情報XMLを作成する
        /// </summary>
        /// <param name="category">カテゴリ名</param>
        /// <param name="id">固有ID</param>
        /// <param name="acsBukken">物件</param>
        /// <param name="kv">取得済物件情報</param>
        /// <returns>結果</returns>
        private bool MakeBukkenXml(string category, string id, BukkenAccessor acsBukken, IKVBag kv)
        {
            try
            {
                // Each category and ID has its own folder, created on the first write.
                string filePath = G2DataConnectUtil.GetToukiboDataPath(category, id);

                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                string fileName = Path.Combine(filePath, id + ".xml");
                XDocument doc = null;

                // An existing file is loaded so that values not written below are kept, such as
                // history sections and list entries missing from the input. An unreadable file is
                // replaced by a fresh document.
                if (File.Exists(fileName))
                {
                    try
                    {
                        doc = XDocument.Load(fileName);
                    }
                    catch { }
                }
                if (doc == null)
                {
                    doc = new System.Xml.Linq.XDocument();
                    // A fresh document gets a root element named after the category, bukken or
                    // ittou, which is where the XPaths below start.
                    doc.Add(new System.Xml.Linq.XElement(category));
                }
                ToukiJohoXLinqUtil util = ToukiJohoXLinqUtil.Instance;
                string parentPath = category;

                switch (category)
                {
                    case "bukken":
                        // Keyを編集
                        string keyPath = parentPath + "/key";
                        // Every column of the row becomes an element under key, named after the
                        // column.
                        foreach (string key in kv.Keys)
                        {
                            // Column names are matched in lower case here, while the element path
                            // keeps the column's own spelling.
                            string keyName = key.ToLower();
                            if (keyName == "bukkenid")
                            {
                                // 物件IDのみ特殊項目
                                util.SetXPathValue(doc, keyPath + "/id", kv[key]);
                            }
                            else if (keyName == "ittouid" || keyName == "tjdate")
                            {
                                // 一棟リンクと地積更正日はサブ概念に格納するので対象外とする
                            }
                            else if (keyName == "credate" || keyName == "moddate" || keyName == "hyodate")
                            {
                                // 日付関連は「-0-0」等の編集事故を防ぐ
                                string strDate = kv[key];
                                // Stored dates are yyyyMMdd and are written as yyyy/MM/dd. A value
                                // shorter than eight characters makes Substring throw and is
                                // written unchanged.
                                if (!string.IsNullOrEmpty(strDate))
                                {
                                    try
                                    {
                                        strDate = strDate.Substring(0, 4) + "/" + strDate.Substring(4, 2) + "/" + strDate.Substring(6, 2);
                                    }
                                    catch{}
                                }
                                util.SetXPathValue(doc, keyPath + "/" + key, strDate);
                            }
                            else
                            {
                                util.SetXPathValue(doc, keyPath + "/" + key, kv[key]);
                            }
                        }

                        // 表題部編集
                        string xPathP = parentPath + "/表題部";
                        // The 表題部 section depends on the property type. The data date is always
                        // today, and text such as location and numbers is converted with
                        // HankakuToZenkaku.
                        switch (acsBukken.Type)
                        {
                            case BukkenType.Toti:
                                // Land has no floor area and no annexes, and its number goes under
                                // 地番 rather than 家屋番号.
                                util.SetXPathValue(doc, xPathP + "/データ日付", DateTime.Today.ToString("yyyy/MM/dd"));
                                util.SetXPathValue(doc, xPathP + "/所在", StringUtility.HankakuToZenkaku(acsBukken.Syozai));
                                util.SetXPathValue(doc, xPathP + "/地番", StringUtility.HankakuToZenkaku(acsBukken.Bango));
                                util.SetXPathValue(doc, xPathP + "/不動産番号", (acsBukken.FudosanBango));
                                util.SetXPathValue(doc, xPathP + "/地目", acsBukken.Timoku);
                                util.SetXPathValue(doc, xPathP + "/地積", StringUtility.HankakuToZenkaku(acsBukken.Tiseki));
                                util.SetXPathValue(doc, xPathP + "/評価額", ConvertToHyoukagaku(acsBukken.Hyokagaku));
                                break;
                            case BukkenType.Tatemono:
                                util.SetXPathValue(doc, xPathP + "/データ日付", DateTime.Today.ToString("yyyy/MM/dd"));
                                util.SetXPathValue(doc, xPathP + "/不動産番号", (acsBukken.FudosanBango));
                                util.SetXPathValue(doc, xPathP + "/所在", StringUtility.HankakuToZenkaku(acsBukken.Syozai));
                                util.SetXPathValue(doc, xPathP + "/家屋番号", StringUtility.HankakuToZenkaku(acsBukken.Bango));
                                util.SetXPathValue(doc, xPathP + "/種類", acsBukken.Syurui);
                                util.SetXPathValue(doc, xPathP + "/構造", StringUtility.HankakuToZenkaku(acsBukken.Kozo));
                                util.SetXPathValue(doc, xPathP + "/床面積", ConvertToMenseki(acsBukken.Yukamenseki));
                                util.SetXPathValue(doc, xPathP + "/評価額", ConvertToHyoukagaku(acsBukken.Hyokagaku));
                                // For buildings, the per-square-metre price and the remarks are
                                // written as empty strings on every write.
                                util.SetXPathValue(doc, xPathP + "/一平米単価", string.Empty);
                                util.SetXPathValue(doc, xPathP + "/備考", string.Empty);

                                if (acsBukken.FuzokuList != null && acsBukken.FuzokuList.Count > 0)
                                {
                                    // Annexes are merged into the list element returned by
                                    // CreateXPathElement, matched by 符号. A known 符号 updates that
                                    // entry, an unknown one appends a new entry, and entries
                                    // missing from the input stay.
                                    XElement fuzokuElement = util.CreateXPathElement(doc, xPathP + "/附属建物リスト");

                                    foreach (FuzokuAccessor fa in acsBukken.FuzokuList)
                                    {
                                        XElement existNode = null;
                                        try
                                        {
                                            foreach (XElement fuzokuItem in fuzokuElement.Elements("附属建物"))
                                            {
                                                // An entry without a 符号 child makes Element return
                                                // null, and the access throws. The catch ends the
                                                // search, and if nothing matched before that point
                                                // the annex is appended as new.
                                                if (fuzokuItem.Element("符号").Value == fa.Fugo)
                                                {
                                                    existNode = fuzokuItem;
                                                    break;
                                                }
                                            }
                                        }
                                        catch { }

                                        if (existNode == null)
                                        {
                                            // New annex entries always include empty 一平米単価 and 備考
                                            // elements.
                                            fuzokuElement.Add(new XElement("附属建物",
                                                new XElement("符号", fa.Fugo),
                                                new XElement("種類", fa.Syurui),
                                                new XElement("構造", StringUtility.HankakuToZenkaku(fa.Kozo)),
                                                new XElement("床面積", ConvertToMenseki(fa.Yukamenseki)),
                                                new XElement("評価額", ConvertToHyoukagaku(fa.Hyokagaku)),
                                                new XElement("一平米単価", string.Empty),
                                                new XElement("備考", string.Empty)));
                                        }
                                        else
                                        {
                                            // Updates pass isNullOverwrite false, so an empty
                                            // input value keeps what the file already had.
                                            SetXElementValue(existNode, "符号", fa.Fugo, false);
                                            SetXElementValue(existNode, "種類", fa.Syurui, false);
                                            SetXElementValue(existNode, "構造", StringUtility.HankakuToZenkaku(fa.Kozo), false);
                                            SetXElementValue(existNode, "床面積", ConvertToMenseki(fa.Yukamenseki), false);
                                            SetXElementValue(existNode, "評価額", ConvertToHyoukagaku(fa.Hyokagaku), false);
                                        }
                                    }
                                }
                                break;
                            case BukkenType.Kubun:
                                util.SetXPathValue(doc, xPathP + "/データ日付", DateTime.Today.ToString("yyyy/MM/dd"));
                                util.SetXPathValue(doc, xPathP + "/不動産番号", (acsBukken.FudosanBango));
                                util.SetXPathValue(doc, xPathP + "/所在", StringUtility.HankakuToZenkaku(acsBukken.Syozai));
                                util.SetXPathValue(doc, xPathP + "/家屋番号", StringUtility.HankakuToZenkaku(acsBukken.Bango));
                                // Units also record the building number under 建物番号.
                                util.SetXPathValue(doc, xPathP + "/建物番号", StringUtility.HankakuToZenkaku(acsBukken.TatemonoBango));
                                util.SetXPathValue(doc, xPathP + "/種類", acsBukken.Syurui);
                                util.SetXPathValue(doc, xPathP + "/構造", StringUtility.HankakuToZenkaku(acsBukken.Kozo));
                                util.SetXPathValue(doc, xPathP + "/床面積", ConvertToMenseki(acsBukken.Yukamenseki));
                                util.SetXPathValue(doc, xPathP + "/評価額", ConvertToHyoukagaku(acsBukken.Hyokagaku));

                                // Site rights are merged by 符号 in the same way as annexes, and new
                                // entries write 所在地番 as given.
                                if (acsBukken.SikitikenList != null && acsBukken.SikitikenList.Count > 0)
                                {
                                    XElement addElement = util.CreateXPathElement(doc, xPathP + "/敷地権リスト");

                                    foreach (SikitikenAccessor sa in acsBukken.SikitikenList)
                                    {
                                        XElement existNode = null;
                                        try
                                        {
                                            foreach (XElement addItem in addElement.Elements("敷地権"))
                                            {
                                                if (addItem.Element("符号").Value == sa.Fugo)
                                                {
                                                    existNode = addItem;
                                                    break;
                                                }
                                            }
                                        }
                                        catch { }

                                        if (existNode == null)
                                        {

                                            addElement.Add(new XElement("敷地権",
                                                new XElement("符号", sa.Fugo),
                                                new XElement("所在地番", sa.SyozaiTiban),
                                                new XElement("地目", sa.Timoku),
                                                new XElement("地積", StringUtility.HankakuToZenkaku(sa.Tiseki)),
                                                new XElement("種類", sa.Syurui),
                                                new XElement("割合", sa.Wariai),
                                                new XElement("評価額", ConvertToHyoukagaku(sa.Hyokagaku))));
                                        }
                                        else
                                        {
                                            SetXElementValue(existNode, "符号", sa.Fugo, false);
                                            SetXElementValue(existNode, "所在地番", sa.SyozaiTiban, false);
                                            SetXElementValue(existNode, "地目", sa.Timoku, false);
                                            SetXElementValue(existNode, "地積", StringUtility.HankakuToZenkaku(sa.Tiseki), false);
                                            SetXElementValue(existNode, "種類", sa.Syurui, false);
                                            SetXElementValue(existNode, "割合", sa.Wariai, false);
                                            SetXElementValue(existNode, "評価額", ConvertToHyoukagaku(sa.Hyokagaku), false);
                                        }
                                    }
                                }
                                if (acsBukken.FuzokuList != null && acsBukken.FuzokuList.Count > 0)
                                {
                                    XElement addElement = util.CreateXPathElement(doc, xPathP + "/附属建物リスト");

                                    foreach (FuzokuAccessor fa in acsBukken.FuzokuList)
                                    {
                                        XElement existNode = null;
                                        try
                                        {
                                            foreach (XElement addItem in addElement.Elements("附属建物"))
                                            {
                                                if (addItem.Element("符号").Value == fa.Fugo)
                                                {
                                                    existNode = addItem;
                                                    break;
                                                }
                                            }
                                        }
                                        catch { }

                                        if (existNode == null)
                                        {

                                            addElement.Add(new XElement("附属建物",
                                                new XElement("符号", fa.Fugo),
                                                new XElement("種類", fa.Syurui),
                                                new XElement("構造", StringUtility.HankakuToZenkaku(fa.Kozo)),
                                                new XElement("床面積", ConvertToMenseki(fa.Yukamenseki)),
                                                new XElement("評価額", ConvertToHyoukagaku(fa.Hyokagaku)),
                                                new XElement("一平米単価", string.Empty),
                                                new XElement("備考", string.Empty)));
                                        }
                                        else
                                        {
                                            SetXElementValue(existNode, "符号", fa.Fugo, false);
                                            SetXElementValue(existNode, "種類", fa.Syurui, false);
                                            SetXElementValue(existNode, "構造", StringUtility.HankakuToZenkaku(fa.Kozo), false);
                                            SetXElementValue(existNode, "床面積", ConvertToMenseki(fa.Yukamenseki), false);
                                            SetXElementValue(existNode, "評価額", ConvertToHyoukagaku(fa.Hyokagaku), false);
                                            // These two calls pass empty strings with
                                            // isNullOverwrite false, so SetXElementValue returns
                                            // early and the existing 一平米単価 and 備考 stay as they
                                            // are.
                                            SetXElementValue(existNode, "一平米単価", string.Empty, false);
                                            SetXElementValue(existNode, "備考", string.Empty, false);
                                        }
                                    }
                                }
                                if (acsBukken.FuzokuSikitikenList != null && acsBukken.FuzokuSikitikenList.Count > 0)
                                {
                                    XElement addElement = util.CreateXPathElement(doc, xPathP + "/附属敷地権リスト");

                                    foreach (FuzokuSikitikenAccessor fsa in acsBukken.FuzokuSikitikenList)
                                    {
                                        XElement existNode = null;
                                        try
                                        {
                                            foreach (XElement addItem in addElement.Elements("附属敷地権"))
                                            {
                                                // A site right of an annex is identified by the pair
                                                // of annex code and site-right code, so the same
                                                // site-right code under two annexes gives two
                                                // entries.
                                                if (addItem.Element("附属符号").Value == fsa.FuzokuFugo && addItem.Element("敷地権符号").Value == fsa.Fugo)
                                                {
                                                    existNode = addItem;
                                                    break;
                                                }
                                            }
                                        }
                                        catch { }

                                        // A new 附属敷地権 entry converts 所在地番 with HankakuToZenkaku,
                                        // unlike the site-right list above.
                                        if (existNode == null)
                                        {
                                            addElement.Add(new XElement("附属敷地権",
                                                new XElement("附属符号", fsa.FuzokuFugo),
                                                new XElement("敷地権符号", fsa.Fugo),
                                                new XElement("所在地番", StringUtility.HankakuToZenkaku(fsa.SyozaiTiban)),
                                                new XElement("地目", fsa.Timoku),
                                                new XElement("地積", StringUtility.HankakuToZenkaku(fsa.Tiseki)),
                                                new XElement("種類", fsa.Syurui),
                                                new XElement("割合", fsa.Wariai),
                                                new XElement("評価額", ConvertToHyoukagaku(fsa.Hyokagaku))));
                                        }
                                        else
                                        {
                                            SetXElementValue(existNode, "附属符号", fsa.FuzokuFugo, false);
                                            SetXElementValue(existNode, "敷地権符号", fsa.Fugo, false);
                                            SetXElementValue(existNode, "所在地番", StringUtility.HankakuToZenkaku(fsa.SyozaiTiban), false);
                                            SetXElementValue(existNode, "地目", fsa.Timoku, false);
                                            SetXElementValue(existNode, "地積", StringUtility.HankakuToZenkaku(fsa.Tiseki), false);
                                            SetXElementValue(existNode, "種類", fsa.Syurui, false);
                                            SetXElementValue(existNode, "割合", fsa.Wariai, false);
                                            SetXElementValue(existNode, "評価額", ConvertToHyoukagaku(fsa.Hyokagaku), false);
                                        }
                                    }
                                }
                                // Only units write the building link, taken from the ittouid
                                // MakeExpertBukkenKanri set on the row. GetExpertBukkenKanri reads
                                // this path to load the building.
                                util.SetXPathValue(doc, parentPath + "/一棟リンク/ittouid", kv["ittouid"]);
                                break;
                        }
                        // The history and extension sections are created empty only when missing,
                        // so their content survives every rewrite.
                        if (doc.XPathSelectElement(parentPath + "/乙区履歴") == null)
                        {
                            util.SetXPathValue(doc, parentPath + "/乙区履歴", string.Empty, true);
                        }
                        if (doc.XPathSelectElement(parentPath + "/拡張情報") == null)
                        {
                            util.SetXPathValue(doc, parentPath + "/拡張情報", string.Empty, true);
                        }
                        if (doc.XPathSelectElement(parentPath + "/甲区履歴") == null)
                        {
                            util.SetXPathValue(doc, parentPath + "/甲区履歴", string.Empty, true);
                        }
                        break;
                    // Within this class, building files are written only when
                    // MakeExpertBukkenKanri creates a new building. acsBukken.Ittou must be set,
                    // or the access below throws and the call returns false.
                    case "ittou":
                        // Keyを編集
                        IttouAccessor itsc = acsBukken.Ittou;
                        string keyPath2 = parentPath + "/key";
                        // Here keys are compared exactly as written, so only the column named
                        // ittouid moves to key/id.
                        foreach (string key in kv.Keys)
                        {
                            if (key == "ittouid")
                            {
                                // 一棟IDのみ特殊項目
                                util.SetXPathValue(doc, keyPath2 + "/id", kv[key]);
                            }
                            else if (key == "credate" || key == "moddate" || key == "hyodate")
                            {
                                // 日付関連は「-0-0」等の編集事故を防ぐ
                                string strDate = kv[key];
                                // Dates are reformatted the same way as in the property file, and
                                // shorter values are kept unchanged.
                                if (!string.IsNullOrEmpty(strDate))
                                {
                                    try
                                    {
                                        strDate = strDate.Substring(0, 4) + "/" + strDate.Substring(4, 2) + "/" + strDate.Substring(6, 2);
                                    }
                                    catch{}
                                }
                                util.SetXPathValue(doc, keyPath2 + "/" + key, strDate);
                            }
                            else
                            {
                                util.SetXPathValue(doc, keyPath2 + "/" + key, kv[key]);
                            }
                        }

                        // 表題部編集
                        string xPathP2 = parentPath + "/表題部";
                        // The building's location falls back to the linked property's location
                        // when the building has none.
                        util.SetXPathValue(doc, xPathP2 + "/所在", StringUtility.HankakuToZenkaku(!string.IsNullOrEmpty(itsc.Syozai) ? itsc.Syozai : acsBukken.Syozai));
                        util.SetXPathValue(doc, xPathP2 + "/一棟建物番号", StringUtility.HankakuToZenkaku(itsc.Bango));
                        // 構造 is written as given, while location, number and floor area are
                        // converted with HankakuToZenkaku. Floor area does not go through
                        // ConvertToMenseki here.
                        util.SetXPathValue(doc, xPathP2 + "/構造", itsc.Kozo);
                        util.SetXPathValue(doc, xPathP2 + "/床面積", StringUtility.HankakuToZenkaku(itsc.Yukamenseki));
                        if (doc.XPathSelectElement(parentPath + "/拡張情報") == null)
                        {
                            util.SetXPathValue(doc, parentPath + "/拡張情報", string.Empty, true);
                        }
                        break;
                }
                
                if (doc != null)
                {
                    // 既存ファイルが存在すれば事前削除を行う
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                    doc.Save(fileName);
                    return true;
                }
            }
            catch (Exception e)
            {
                // Any exception, from creating the folder to saving the file, is logged and
                // reported as false.
                Log.Write(e);
            }
            return false;
        }

		/// <summary>
		/// 指定ボックスと物件を関連付ける
		/// </summary>
		/// <param name="category">ボックスカテゴリ</param>
		/// <param name="boxID">ボックスマネージャー内のID</param>
		/// <param name="bukkenID">関連付ける物件ID</param>
		/// <returns>判定結果</returns>
		public bool CreateBoxBukkenLink(string category, string boxID, string bukkenID)
		{
			try
			{
                // Each call writes one row linking the box, identified by category and ID, to the
                // property. GetBoxLinkExpertBukkenKanri queries this table by the same two values.
                IKVBag kv = new KVBag();
                kv.SetValue("objcategory", category);
                kv.SetValue("objid", boxID);
                kv.SetValue("bukkenid", bukkenID);
                // The result of the provider's Set is returned, and UpdateDataBase turns
                // exceptions into false.
                return UpdateDataBase(TABLE_BOXLINK, kv);
			}
			catch (Exception e)
			{
                Log.Write(e);
			}
			return false;
		}


		/// <summary>
		/// 物件情報をDB格納形式へ変換する
		/// </summary>
		/// <param name="acsBukken">物件情報</param>
		/// <returns>物件情報</returns>
		private IKVBag ConvertAccessorToKVBag(BukkenAccessor acsBukken)
		{
			// Builds a full bukken row: the caller's fields, fixed defaults for the memo, flag and
			// person columns, and today's date for the three date columns.
			IKVBag result = new KVBag();
			string type = string.Empty;

			// The type names are the reverse of the mapping in GetExpertBukkenKanri. A type
			// outside the three gives an empty type string, and a location comparison in
			// CompareBukken then needs an empty stored type as well.
			switch (acsBukken.Type)
			{
				case BukkenType.Toti:
					type = "土地";
					break;
				case BukkenType.Tatemono:
					type = "建物";
					break;
				case BukkenType.Kubun:
					type = "区分";
					break;
				default:
					break;
			}
			result["type"] = type;
			// syozai and bango are stored after HankakuToZenkaku, while syozai2 below keeps the
			// caller's text, which GetExpertBukkenKanri reads first.
			result["syozai"] = StringUtility.HankakuToZenkaku(acsBukken.Syozai);
			result["bango"] = StringUtility.HankakuToZenkaku(acsBukken.Bango);
			result["tbango"] = acsBukken.TatemonoBango;
			result["syoyuusya"] = string.Empty;
			result["houmu"] = acsBukken.KankatsuHomukyoku;
			result["invalid"] = "0";
			result["iraisya"] = string.Empty;
			result["saimusya"] = string.Empty;
			result["hitoAll"] = string.Empty;
			result["messitu"] = "0";
			result["colorid"] = "0";
			// The valuation is stored as formatted text, for example 1234567 becomes １，２３４，５６７円,
			// and ConvertToMoneyDecimal parses it back.
			result["hyoukagaku"] = ConvertToHyoukagaku(acsBukken.Hyokagaku);
			result["memo1"] = string.Empty;
			result["memo2"] = string.Empty;
			result["memo3"] = string.Empty;
			result["memo4"] = string.Empty;
			result["memo5"] = string.Empty;
			result["kenrisyo"] = "0";
			// The three dates come from ConvertToBukkenDate as yyyyMMdd, which MakeBukkenXml later
			// rewrites with slashes.
			result["credate"] = ConvertToBukkenDate(DateTime.Today);
			result["moddate"] = ConvertToBukkenDate(DateTime.Today);
			result["hyodate"] = ConvertToBukkenDate(DateTime.Today);
			result["syozai2"] = acsBukken.Syozai;
			// hdobango carries the real-estate number unchanged. CompareBukkenHdoNo normalizes it
			// only when comparing.
			result["hdobango"] = acsBukken.FudosanBango;
			result["tjdate"] = "0";
			return result;
		}

		/// <summary>
		/// 物件情報をDB格納形式へ変換する
		/// </summary>
		/// <param name="acsIttou">物件</param>
        /// <param name="acsLinkedBukken">関連物件</param>
		/// <returns>物件情報</returns>
		private IKVBag ConvertAccessorToKVBag(IttouAccessor acsIttou, BukkenAccessor acsLinkedBukken)
		{
			// The building row has no type and no hdobango, so CompareBukken matches buildings by
			// location and number; hyodate and tjdate are not set either.
			IKVBag result = new KVBag();
			result["syozai"] = acsIttou.Syozai;
			result["bango"] = acsIttou.Bango;
			// Without a linked property, the jurisdiction column is empty.
			result["houmu"] = acsLinkedBukken != null ? acsLinkedBukken.KankatsuHomukyoku : string.Empty;
			result["iraisya"] = string.Empty;
			result["messitu"] = "0";
			result["colorid"] = "0";
			result["memo1"] = string.Empty;
			result["memo2"] = string.Empty;
			result["memo3"] = string.Empty;
			result["memo4"] = string.Empty;
			result["memo5"] = string.Empty;
			result["credate"] = ConvertToBukkenDate(DateTime.Today);
            result["moddate"] = ConvertToBukkenDate(DateTime.Today);
            // syozai and syozai2 both hold the building's location unchanged. The search overload
            // replaces syozai2 with its comparison form before matching.
            result["syozai2"] = acsIttou.Syozai;
			return result;
		}

		/// <summary>
		/// 日付変換
		/// </summary>
        /// <param name="date">日付</param>
		/// <returns>編集済情報</returns>
		private string ConvertToBukkenDate(DateTime date)
		{
			// Gives an eight-digit string of year, month and day with no separators.
			return date.ToString("yyyyMMdd");
		}

        /// <summary>
        /// 金額変換
        /// </summary>
        /// <param name="val">変換対象値</param>
        /// <returns>編集済情報</returns>
        private decimal ConvertToMoneyDecimal(string val)
        {
            // For example, 1,234円 loses the yen sign and parses to 1234 where the current culture
            // uses a comma as group separator. Text that still fails to parse, including empty
            // text, gives 0.
            decimal result = 0;
            string convValue = StringUtility.ZenkakuToHankaku(val);
            convValue = convValue.Replace("円", string.Empty);
            // Both the backslash and the full-width yen sign are removed, since either can serve
            // as the yen sign in the stored text.
            convValue = convValue.Replace("\\", string.Empty);
            convValue = convValue.Replace("￥", string.Empty);
            if (decimal.TryParse(convValue, out result))
            {
                return result;
            }
            return 0;
        }


		/// <summary>
		/// 床面積変換
		/// </summary>
		/// <param name="val">変換対象値</param>
		/// <returns>編集済情報</returns>
		private string ConvertToMenseki(string val)
        {
            try
            {
                // CenterUnit is used when the profile is missing or its menseki value is not 0, 1
                // or 2.
                MensekiFormat format = MensekiFormat.CenterUnit;
                //設定情報
                IKVBag ikvb = G2DataConnectUtil.LoadProfile("Touki\\Toukibo\\ToukiboOption.ini", "変換形式");
                if (ikvb != null)
                {
                    string menseki = ikvb["menseki"];
                    switch (menseki)
                    {
                        case "0":
                            format = MensekiFormat.NoneUnit;
                            break;
                        case "1":
                            format = MensekiFormat.EndUnit;
                            break;
                        case "2":
                            format = MensekiFormat.EndUnitJP;
                            break;
                    }
                }
                return MensekiUtility.ToFormat(val, format, true);
            }
            catch
            {
                // If reading the profile or formatting throws, the raw value is only
                // width-converted.
                return StringUtility.HankakuToZenkaku(val);
            }
        }

        /// <summary>
        /// 縦書き文字を通常文字列に変換する
        /// </summary>
        /// <param name="val">変換対象値</param>
        /// <returns>編集済情報</returns>
        private string ConvertToTYGaiji(string val)
        {
            // In GetExpertBukkenKanri, most values read from the row or XML pass through this,
            // while 地目, 地積, 種類, 構造 and 割合 are read as they are.
            return TateyokoGAIJI.TateyokoToNormal(val);
        }

        /// <summary>
        /// 評価額変換
        /// </summary>
        /// <param name="val">変換対象値</param>
        /// <returns>編集済情報</returns>
        private string ConvertToHyoukagaku(decimal? val)
        {
            // The #,### format produces no text for zero, so zero and null both yield an empty
            // string without 円. For example, 1234567 gives 1,234,567円 before width conversion.
            string result = val.HasValue ? val.Value.ToString("#,###") : string.Empty;
            if (!string.IsNullOrEmpty(result))
            {
                result += "円";
            }
            // The whole result, including digits, commas and 円, goes through HankakuToZenkaku.
            result = StringUtility.HankakuToZenkaku(result);
            return result;
        }

        #region 補助系

        /// <summary>
        /// 値を取得したにしたがって登録・更新・削除を判定する
        /// </summary>
        /// <param name="element">該当エレメント</param>
        /// <param name="name">エレメント名</param>
        /// <param name="value">設定値</param>
        /// <param name="isNullOverwrite">空白で上書きを行うか（登録前提のため基本はfalse）</param>
        private void SetXElementValue(XElement element, string name, object value, bool isNullOverwrite)
        {
            try
            {
                // With isNullOverwrite false, an empty value leaves the element untouched. A null
                // value throws at ToString and is ignored by the catch, whatever isNullOverwrite
                // is.
                if (!isNullOverwrite && string.IsNullOrEmpty(value.ToString()))
                {
                    // 該当値がなく登録を行わないので何もしない
                    return;
                }
                // XElement.SetElementValue replaces the named child's value, or adds the child
                // when it is absent.
                element.SetElementValue(name, value);
            }
            catch
            {
            }
        }

        #endregion
        #endregion
    }
}
