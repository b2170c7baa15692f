/*
 * Collects inquiry numbers from an XML file and stores each one as a row in TJSyoukaiF or
 * TJSyoukaiS of "ToukiboDB", depending on isBukken. ImportShoukaiBangoXml joins the values of all
 * Syoukai elements into comma-separated strings held in one element. SetShoukaiBangoGroup splits
 * those strings back by position, and SetShoukaiBango writes one number at a time. When a row with
 * the same number and owner exists, its Id is reused unless that row is marked used. Exceptions in
 * the first two methods are swallowed, while a failed write shows a message box.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.Util;
using System.Windows;

namespace JalsaLia.QUABEVIK.ToukiJoho.Util
{
    /// <summary>
    /// 照会書ユーティリティです。
    /// </summary>
    class ShoukaiBangoUtil
    {
        /// <summary>
        /// 照会書XMLから照会番号DBを取得します。
        /// </summary>
        /// <param name="isBukken"></param>
        /// <param name="syoukaiXml"></param>
        /// <param name="g2Id"></param>
        /// <param name="categoryId"></param>
        public static void ImportShoukaiBangoXml(bool isBukken, string syoukaiXml, string g2Id, string categoryId)
        {
            try
            {
                // A missing file makes the import do nothing and report nothing.
                if (File.Exists(syoukaiXml))
                {
                    string no = "";
                    string syoukaiNoIssuedYMD = "";
                    string syoukaiNoLimit = "";
                    string used = "";

                    var doc = XDocument.Load(syoukaiXml);
                    foreach (var ele in doc.Descendants("Syoukai"))
                    {
                        // Separators are added only once no is non-empty, so two elements give
                        // "A,B". The three strings then line up by index as long as no SyoukaiNo
                        // is empty.
                        if (!string.IsNullOrEmpty(no))
                        {
                            no += ",";
                            syoukaiNoIssuedYMD += ",";
                            syoukaiNoLimit += ",";
                        }

                        // A missing child makes XPathSelectElement return null, and reading Value
                        // then throws. The catch below then ends the whole import.
                        no += ele.XPathSelectElement("SyoukaiNo").Value;
                        syoukaiNoIssuedYMD += ele.XPathSelectElement("SyoukaiNoIssuedYMD").Value;
                        syoukaiNoLimit += ele.XPathSelectElement("SyoukaiNoLimit").Value;
                        // Used is overwritten for each element, so only the last element's value
                        // remains.
                        used = ele.XPathSelectElement("Used").Value;
                    }


                    // This element exists only in memory, to hand the joined values to
                    // SetShoukaiBangoGroup. Its Used and SeikyuId children are not read there.
                    XElement kiNode = new XElement("Syoukai",
                        new XElement("SyoukaiNo", StringUtility.HankakuToZenkaku(no)),
                        new XElement("SyoukaiNoIssuedYMD", syoukaiNoIssuedYMD),
                        new XElement("SyoukaiNoLimit", syoukaiNoLimit),
                        new XElement("Used", used),
                        new XElement("SeikyuId", ""))
                    ;

                    // "0" is passed as toukiJohoID, so every imported row gets SeikyuId "0".
                    // categoryId becomes the LTjsId column.
                    SetShoukaiBangoGroup(isBukken, "0", g2Id, kiNode, categoryId);
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// 照会番号群をセットします
        /// </summary>
        /// <param name="isBukken"></param>
        /// <param name="toukiJohoID"></param>
        /// <param name="bukkenID"></param>
        /// <param name="kiNode"></param>
        public static void SetShoukaiBangoGroup(bool isBukken, string toukiJohoID, string bukkenID, XElement kiNode, string tjsBoxId)
        {
            try
            {
                string no = kiNode.XPathSelectElement("SyoukaiNo").Value;

                string syoukaiNoIssuedYMD
                = kiNode.XPathSelectElement("SyoukaiNoIssuedYMD").Value;

                string syoukaiNoLimit
                    = kiNode.XPathSelectElement("SyoukaiNoLimit").Value;

                // Spaces are removed before splitting, so "A, B" gives A and B. If the dates or
                // limits have fewer entries than the numbers, ElementAt throws and the catch ends
                // the loop, but the numbers already written stay saved.
                string[] nos = no.Replace(" ", "").Split(',');
                string[] ymds = syoukaiNoIssuedYMD.Replace(" ", "").Split(',');
                string[] limits = syoukaiNoLimit.Replace(" ", "").Split(',');
                for (int i = 0; i < nos.Count(); i++)
                {
                    SetShoukaiBango(isBukken, toukiJohoID, bukkenID, nos.ElementAt(i), ymds.ElementAt(i), limits.ElementAt(i), tjsBoxId);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 照会番号をセットします
        /// </summary>
        /// <param name="isBukken"></param>
        /// <param name="toukiJohoID"></param>
        /// <param name="g2Id"></param>
        /// <param name="shoukaiBango"></param>
        /// <param name="ymd"></param>
        /// <param name="limit"></param>
        public static void SetShoukaiBango(bool isBukken, string toukiJohoID, string g2Id, string shoukaiBango, string ymd, string limit, string tjsBoxId)
        {
            // These defaults apply when isBukken is true. The other branch swaps the table, the
            // ID-sequence key and the owner column together, and the three must stay paired.
            string tableName = "TJSyoukaiF";
            string tableID = "TJSYOUKAIF";
            string bukkenIDKeyword = "BukkenId";
            if (!isBukken)
            {
                tableName = "TJSyoukaiS"; tableID = "TJSYOUKAIS"; bukkenIDKeyword = "MeiboId";
            }

            // An empty number writes nothing.
            if (!string.IsNullOrEmpty(shoukaiBango))
            {
                var kvbag = new KVBag();
                // This value is overwritten below on every path that writes, either by an existing
                // row's Id or by one from IDServUtil.
                kvbag["Id"] = "0";
                kvbag["SeikyuId"] = toukiJohoID;
                kvbag["SyoukaiNo"] = shoukaiBango;
                kvbag["SyoukaiNoIssuedYMD"] = ymd;
                kvbag["SyoukaiNoLimit"] = limit;
                // Used is written as "0" on every write, including when an existing unused row is
                // rewritten.
                kvbag["Used"] = "0";
                kvbag[bukkenIDKeyword] = g2Id;
                kvbag["LTjsId"] = tjsBoxId;

                IDBProvider p = G2ConnectionPool.Instance.GetProvider("ToukiboDB");

                // 照会番号で検索
                QueryCondition condition = new QueryCondition();
                condition.TableName = tableName;
                condition.AddExpression("SyoukaiNo", QueryOperator.StringEqual, shoukaiBango, false);
                // The owner ID must be equal, so a record of another owner whose ID starts with
                // the same digits is not reused.
                condition.AddExpression(bukkenIDKeyword, QueryOperator.NumEqual, g2Id, false);
                var list = p.Get(condition);

                if (list != null && list.Count > 0)
                {
                    string value = "";

                    // A row whose Used is "1" is left unchanged, and the method returns without
                    // writing.
                    if (list[0].GetValue("Used", out value))
                    {
                        if (value.Equals("1"))
                        {
                            // 使用済の場合は何もしない。
                            return;
                        }
                    }

                    value = "";
                    // If the matching row carries no Id, a new one is issued from this table's
                    // sequence.
                    if (!list[0].GetValue("Id", out value))
                    {
                        value = IDServUtil.GetNextIDStr(tableID);
                    }
                    kvbag["Id"] = value;
                }
                else
                {
                    kvbag["Id"] = IDServUtil.GetNextIDStr(tableID);
                }

                // A failed Set shows a modal message and raises no exception, so the caller gets
                // no result to check.
                if (!p.Set(tableName, kvbag))
                {
                    MessageBox.Show("データベースへの登録に失敗しました。");
                }
            }
        }
    }
}
