/*
 * Loads name-list records from TkrDB into the inherited bag and offers static helpers that decide
 * whether two name/address pairs match. SameNameAndAddress normalizes both sides through
 * RemoveWhite, RemoveTodouhuken, ZenkakuToHankaku and KansuujiToHalfWidthArabicNumber before
 * comparing. GetDefaultMeiboItem looks up the default record id for a MeiboType and builds the
 * item through the two-argument constructor, which picks the table by type.
 */
using System;
using System.Linq;
using System.Text;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.Box.Items {
    public class MeiboItem : BaseItem {

        #region アクセサ

        /// <summary>
        /// Drops every char.IsWhiteSpace character anywhere in the string, e.g. "A B\tC" becomes
        /// "ABC"; null and empty are returned unchanged.
        /// </summary>
        public static string RemoveWhite(string line) {
            if (!string.IsNullOrEmpty(line)) {
                var sb = new StringBuilder();
                foreach (var ch in line.ToCharArray()) {
                    if (!Char.IsWhiteSpace(ch)) {
                        sb.Append(ch);
                    }
                }
                return sb.ToString();
            }
            return line;
        }

        /// <summary>
        /// The 47 prefecture names that RemoveTodouhuken strips.
        /// </summary>
        public static string[] TodouhuKenAll = new string[] { 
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

        /// <summary>
        /// Every occurrence of each name is removed, not only a leading one, so "東京都港区" becomes
        /// "港区"; null and empty are returned unchanged.
        /// </summary>
        public static string RemoveTodouhuken(string line) {
            if (!string.IsNullOrEmpty(line)) {
                foreach (string td in TodouhuKenAll) {
                    line = line.Replace(td, string.Empty);
                }
            }
            return line;
        }
        /// <summary>
        /// 数字を壱、弐のように書いている場合に変換する
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static string KansuujiToHalfWidthArabicNumber(string line) {
            // Each character is mapped by its position in the first string to the same position in
            // the second, e.g. "三丁目" becomes "3丁目" and "壱" becomes "1". Mapping is character by
            // character, so "十" stays and "二十三" becomes "2十3".
            string match = "〇一二三四五六七八九壱弐参";
            string manatch = "0123456789123";
            if (!string.IsNullOrEmpty(line)) {
                var sb = new StringBuilder();
                foreach (var ch in line.ToCharArray()) {
                    var idx = match.IndexOf(ch);
                    if (idx >= 0) {
                        sb.Append(manatch.Substring(idx, 1));
                    } else {
                        sb.Append(ch);
                    }
                }
                return sb.ToString();
            }
            return line;
        }

        public static bool SameNameAndAddress(string sname, string saddress, string dname, string daddress) {
            sname = sname ?? string.Empty;
            dname = dname ?? string.Empty;
            saddress = saddress ?? string.Empty;
            daddress = daddress ?? string.Empty;

            // Names match after whitespace removal only, while addresses also lose prefecture
            // names and go through ZenkakuToHankaku and the numeral mapping. Because nulls were
            // turned into empty strings above, two null names compare equal.
            if (RemoveWhite(sname) == RemoveWhite(dname) &&
                KansuujiToHalfWidthArabicNumber(RemoveTodouhuken(RemoveWhite(saddress)).ZenkakuToHankaku()) == KansuujiToHalfWidthArabicNumber(RemoveTodouhuken(RemoveWhite(daddress)).ZenkakuToHankaku())) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// デフォルト名議Itemの取得を行います
        /// </summary>
        /// <param name="mtype"></param>
        /// <returns></returns>
        public static MeiboItem GetDefaultMeiboItem(MeiboType mtype) {
            MeiboItem mItem = null;
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
            QueryCondition query = new QueryCondition();
            query.TableName = "DefaultMeiboItem";
            // The filter value is the enum's integer written in decimal.
            query.AddExpression("bytMeiboType", QueryOperator.NumEqual, ((int)mtype).ToString("d"), false);
            using (IDBRecordReader reader = provider.ExecuteQuery(query)) {
                // Only the first row is read; no row, an empty id or "0" leaves the result null.
                if (!reader.IsEnd) {
                    string meiboid = reader.GetValue("lngMeiboID");
                    if (!string.IsNullOrEmpty(meiboid) && meiboid != "0") {
                        mItem = new MeiboItem(meiboid, mtype);
                    }
                }
            }
            return mItem;
        }


        #endregion

        /// <summary>
        /// 名議IDから取得します
        /// </summary>
        /// <param name="idstr"></param>
        public MeiboItem(string idstr)
            : this(idstr, MeiboType.MEIBO_ALL) {
        }

        public MeiboItem(string idstr, MeiboType mtype) {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
            QueryCondition query = new QueryCondition();

            // MEIBO_DAIRININ and MEIBO_TYOUSASI share QryDairinin; MEIBO_ALL, used by the
            // one-argument constructor, and every other type read the MeiboItem table.
            switch (mtype) {
            case MeiboType.MEIBO_DAIRININ:
            case MeiboType.MEIBO_TYOUSASI:
                query.TableName = "QryDairinin";
                break;
            case MeiboType.MEIBO_HOUMU:
                query.TableName = "QryHoumu";
                break;
            default:
                query.TableName = "MeiboItem";
                break;
            }

            query.AddExpression("lngMeiboID", QueryOperator.NumEqual, idstr, false);
            using (IDBRecordReader reader = provider.ExecuteQuery(query)) {
                // Only the first matching row is copied; with none the bag stays empty and the
                // indexer returns empty strings.
                if (!reader.IsEnd) {
                    this.DataPackage.CopyFrom(reader.GetContent());
                }
            }
        }

    }
}
