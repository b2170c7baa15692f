/*
 * Defines a closed set of 47 prefecture values, each pairing a two-digit code with its name. All
 * of them are created once in the static constructor and kept in a list in code order. Find walks
 * that list and matches the start of an input string against codes when the input begins with a
 * digit, and against names otherwise, with one private-use-character fallback for 愛媛県. SplitSyozai
 * builds on Find to cut the matched prefix off an address. The list-returning methods hand out new
 * arrays, so callers cannot change the shared list, and equality is decided by code alone.
 */
using System;
using System.Collections.Generic;

namespace Legal.ToukiJouhouService.DataModel
{
    /// <summary>
    /// The constructor is private and only the static constructor calls it, so the 47 static fields
    /// are the only instances that ever exist and reference comparison agrees with Equals for them.
    /// </summary>
    public class PrefectureCode : IEquatable<PrefectureCode>
    {
        /// <summary>
        /// These fields are assigned only in the static constructor and cannot change afterwards;
        /// the number in each field name equals its Code.
        /// </summary>
        public static readonly PrefectureCode JP01;
        public static readonly PrefectureCode JP02;
        public static readonly PrefectureCode JP03;
        public static readonly PrefectureCode JP04;
        public static readonly PrefectureCode JP05;
        public static readonly PrefectureCode JP06;
        public static readonly PrefectureCode JP07;
        public static readonly PrefectureCode JP08;
        public static readonly PrefectureCode JP09;
        public static readonly PrefectureCode JP10;
        public static readonly PrefectureCode JP11;
        public static readonly PrefectureCode JP12;
        public static readonly PrefectureCode JP13;
        public static readonly PrefectureCode JP14;
        public static readonly PrefectureCode JP15;
        public static readonly PrefectureCode JP16;
        public static readonly PrefectureCode JP17;
        public static readonly PrefectureCode JP18;
        public static readonly PrefectureCode JP19;
        public static readonly PrefectureCode JP20;
        public static readonly PrefectureCode JP21;
        public static readonly PrefectureCode JP22;
        public static readonly PrefectureCode JP23;
        public static readonly PrefectureCode JP24;
        public static readonly PrefectureCode JP25;
        public static readonly PrefectureCode JP26;
        public static readonly PrefectureCode JP27;
        public static readonly PrefectureCode JP28;
        public static readonly PrefectureCode JP29;
        public static readonly PrefectureCode JP30;
        public static readonly PrefectureCode JP31;
        public static readonly PrefectureCode JP32;
        public static readonly PrefectureCode JP33;
        public static readonly PrefectureCode JP34;
        public static readonly PrefectureCode JP35;
        public static readonly PrefectureCode JP36;
        public static readonly PrefectureCode JP37;
        public static readonly PrefectureCode JP38;
        public static readonly PrefectureCode JP39;
        public static readonly PrefectureCode JP40;
        public static readonly PrefectureCode JP41;
        public static readonly PrefectureCode JP42;
        public static readonly PrefectureCode JP43;
        public static readonly PrefectureCode JP44;
        public static readonly PrefectureCode JP45;
        public static readonly PrefectureCode JP46;
        public static readonly PrefectureCode JP47;

        /// <summary>
        /// Runs once before the type is first used. Every field must be assigned before it is added
        /// to _prefCodeList, because adding a field earlier would put a null entry in the list.
        /// </summary>
        static PrefectureCode()
        {
            JP01 = new PrefectureCode("01", "北海道");
            JP02 = new PrefectureCode("02", "青森県");
            JP03 = new PrefectureCode("03", "岩手県");
            JP04 = new PrefectureCode("04", "宮城県");
            JP05 = new PrefectureCode("05", "秋田県");
            JP06 = new PrefectureCode("06", "山形県");
            JP07 = new PrefectureCode("07", "福島県");

            JP08 = new PrefectureCode("08", "茨城県");
            JP09 = new PrefectureCode("09", "栃木県");
            JP10 = new PrefectureCode("10", "群馬県");
            JP11 = new PrefectureCode("11", "埼玉県");
            JP12 = new PrefectureCode("12", "千葉県");
            JP13 = new PrefectureCode("13", "東京都");
            JP14 = new PrefectureCode("14", "神奈川県");

            JP15 = new PrefectureCode("15", "新潟県");
            JP16 = new PrefectureCode("16", "富山県");
            JP17 = new PrefectureCode("17", "石川県");
            JP18 = new PrefectureCode("18", "福井県");
            JP19 = new PrefectureCode("19", "山梨県");
            JP20 = new PrefectureCode("20", "長野県");
            JP21 = new PrefectureCode("21", "岐阜県");
            JP22 = new PrefectureCode("22", "静岡県");
            JP23 = new PrefectureCode("23", "愛知県");

            JP24 = new PrefectureCode("24", "三重県");
            JP25 = new PrefectureCode("25", "滋賀県");
            JP26 = new PrefectureCode("26", "京都府");
            JP27 = new PrefectureCode("27", "大阪府");
            JP28 = new PrefectureCode("28", "兵庫県");
            JP29 = new PrefectureCode("29", "奈良県");
            JP30 = new PrefectureCode("30", "和歌山県");


            JP31 = new PrefectureCode("31", "鳥取県");
            JP32 = new PrefectureCode("32", "島根県");
            JP33 = new PrefectureCode("33", "岡山県");
            JP34 = new PrefectureCode("34", "広島県");
            JP35 = new PrefectureCode("35", "山口県");

            JP36 = new PrefectureCode("36", "徳島県");
            JP37 = new PrefectureCode("37", "香川県");
            JP38 = new PrefectureCode("38", "愛媛県");
            JP39 = new PrefectureCode("39", "高知県");

            JP40 = new PrefectureCode("40", "福岡県");
            JP41 = new PrefectureCode("41", "佐賀県");
            JP42 = new PrefectureCode("42", "長崎県");
            JP43 = new PrefectureCode("43", "熊本県");
            JP44 = new PrefectureCode("44", "大分県");
            JP45 = new PrefectureCode("45", "宮崎県");
            JP46 = new PrefectureCode("46", "鹿児島県");
            JP47 = new PrefectureCode("47", "沖縄県");

            _prefCodeList = null;

            _prefCodeList = new List<PrefectureCode>();

            // Entries are appended in ascending code order 01 to 47; Find returns the first match
            // in this order, and GetListByCodeOrder hands out this order.
            _prefCodeList.Add(PrefectureCode.JP01);
            _prefCodeList.Add(PrefectureCode.JP02);
            _prefCodeList.Add(PrefectureCode.JP03);
            _prefCodeList.Add(PrefectureCode.JP04);
            _prefCodeList.Add(PrefectureCode.JP05);
            _prefCodeList.Add(PrefectureCode.JP06);
            _prefCodeList.Add(PrefectureCode.JP07);
            _prefCodeList.Add(PrefectureCode.JP08);
            _prefCodeList.Add(PrefectureCode.JP09);
            _prefCodeList.Add(PrefectureCode.JP10);
            _prefCodeList.Add(PrefectureCode.JP11);
            _prefCodeList.Add(PrefectureCode.JP12);
            _prefCodeList.Add(PrefectureCode.JP13);
            _prefCodeList.Add(PrefectureCode.JP14);
            _prefCodeList.Add(PrefectureCode.JP15);
            _prefCodeList.Add(PrefectureCode.JP16);
            _prefCodeList.Add(PrefectureCode.JP17);
            _prefCodeList.Add(PrefectureCode.JP18);
            _prefCodeList.Add(PrefectureCode.JP19);
            _prefCodeList.Add(PrefectureCode.JP20);
            _prefCodeList.Add(PrefectureCode.JP21);
            _prefCodeList.Add(PrefectureCode.JP22);
            _prefCodeList.Add(PrefectureCode.JP23);
            _prefCodeList.Add(PrefectureCode.JP24);
            _prefCodeList.Add(PrefectureCode.JP25);
            _prefCodeList.Add(PrefectureCode.JP26);
            _prefCodeList.Add(PrefectureCode.JP27);
            _prefCodeList.Add(PrefectureCode.JP28);
            _prefCodeList.Add(PrefectureCode.JP29);
            _prefCodeList.Add(PrefectureCode.JP30);
            _prefCodeList.Add(PrefectureCode.JP31);
            _prefCodeList.Add(PrefectureCode.JP32);
            _prefCodeList.Add(PrefectureCode.JP33);
            _prefCodeList.Add(PrefectureCode.JP34);
            _prefCodeList.Add(PrefectureCode.JP35);
            _prefCodeList.Add(PrefectureCode.JP36);
            _prefCodeList.Add(PrefectureCode.JP37);
            _prefCodeList.Add(PrefectureCode.JP38);
            _prefCodeList.Add(PrefectureCode.JP39);
            _prefCodeList.Add(PrefectureCode.JP40);
            _prefCodeList.Add(PrefectureCode.JP41);
            _prefCodeList.Add(PrefectureCode.JP42);
            _prefCodeList.Add(PrefectureCode.JP43);
            _prefCodeList.Add(PrefectureCode.JP44);
            _prefCodeList.Add(PrefectureCode.JP45);
            _prefCodeList.Add(PrefectureCode.JP46);
            _prefCodeList.Add(PrefectureCode.JP47);
        }

        #region 都道府県コードからのｆｉｎｄ
        /// <summary>
        /// 都道府県コードを検索する
        /// </summary>
        /// <param name="value">1文字以上の文字列</param>
        /// <returns>valueから始まる都道府県で、もっとも最初に該当するもの。見つからなければnull</returns>
        public static PrefectureCode Find(string value)
        {
            // Null or empty input skips all matching and returns null, and this guard also keeps
            // value[0] below from throwing.
            if (!string.IsNullOrEmpty(value))
            {
                //先頭が数字なら都道府県コードとして検索する
                bool isCoded = false;
                // Only the first character decides the mode: "13千代田区" is searched by code, while
                // "東京都千代田区" and also "東京13" are searched by name.
                if (char.IsDigit(value[0]))
                {
                    isCoded = true;
                }

                //検索始め
                foreach (PrefectureCode pc in _prefCodeList)
                {
                    if (isCoded)
                    {
                        // A code match needs both digits at the start, so "13千代田区" gives JP13 and
                        // "130" also gives JP13, while "1千代田" matches nothing because neither "01"
                        // nor "10" is a prefix of it.
                        if (value.StartsWith(pc.Code))
                        {
                            return pc;
                        }
                    }
                    else
                    {
                        // Matching is by prefix, so anything after the name is ignored; "大阪府大阪市北区"
                        // returns JP27.
                        if (value.StartsWith(pc.Name))
                        {
                            return pc;
                        }
                    }
                }

                //たまさか都府県が外字になっているケースがある
                //愛媛県の「媛」が外字になっている場合
                if (!isCoded && value.Length >= 3
                    && value[0] == '愛'
                    && IsGaiji(value[1])
                    && value[2] == '県')
                {
                    // This is reached only in name mode after no listed name matched: a prefix of
                    // 愛, a private-use character and 県 is taken as 愛媛県. The prefix is as long as
                    // the real name, so SplitSyozai's Substring(pc.Name.Length) still removes
                    // exactly three characters.
                    return JP38;
                }
            }
            return null;
        }

        /// <summary>
        /// A char counts as a user-defined glyph when it lies in U+E000 to U+F8FF, both ends
        /// included. Only a single UTF-16 char is tested, so characters from the supplementary
        /// private-use planes, which need surrogate pairs, return false.
        /// </summary>
        private static bool IsGaiji(char c)
        {
            //私用領域
            if (0xE000 <= c && c <= 0xF8FF)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 都道府県や都道府県リスト
        /// <summary>
        /// _prefCodeList
        /// </summary>
        private static List<PrefectureCode> _prefCodeList;
        #endregion 

        #region フィールドと、プロパティと初期化

        /// <summary>
        /// _name and _code are assigned only in the constructor, so an instance's name and code
        /// never change after creation.
        /// </summary>
        private string _name;

        private string _code;

        #endregion

        /// <summary>
        /// 内部値から文字列化
        /// </summary>
        public override string ToString()
        {
            // Returns the name, not the code; JP13 prints as "東京都".
            return this.Name;
        }

        #region ConvertToString
        /// <summary>
        /// 都道府県名リストに
        /// </summary>
        /// <param name="codes">都道府県コードの配列</param>
        /// <returns>都道府県名の配列</returns>
        public static string[] ToNameStringArray(PrefectureCode[] codes)
        {
            string[] strs;
            // A null array yields an empty array rather than null, while a null element inside a
            // non-null array makes codes[i].Name throw NullReferenceException.
            if (codes == null)
            {
                strs = new string[0];
            }
            else
            {
                // The output has the same length and order as the input, one name per element.
                strs = new string[codes.Length];
                for (int i = 0; i < codes.Length; i++)
                {
                    strs[i] = codes[i].Name;
                }
            }

            return strs;
        }
        #endregion

        #region GetList

        /// <summary>
        /// 現在の、コードの順番ベースの内部リストを戻す
        /// </summary>
        /// <returns>内部リスト</returns>
        public static PrefectureCode[] GetListByCodeOrder()
        {
            // ToArray copies the list, so callers can reorder or overwrite the returned array
            // without affecting Find; the elements are still the shared instances.
            return _prefCodeList.ToArray();
        }

        /// <summary>
        /// 「不動産登記申請システムの現在の配置」で一覧表示
        /// </summary>
        /// <returns>区画順</returns>
        public static PrefectureCode[] GetListByFenrobexOrder()
        {
            // Builds a new list on every call by looking up each name through Find, giving 47
            // entries in a fixed display order that differs from code order, for example 秋田県
            // before 岩手県 and 大阪府 after 兵庫県. Each literal equals a Name exactly, so no entry comes
            // back null.
            List<PrefectureCode> pl = new List<PrefectureCode>();
            pl.Add(PrefectureCode.Find("北海道"));
            pl.Add(PrefectureCode.Find("青森県"));
            pl.Add(PrefectureCode.Find("秋田県"));
            pl.Add(PrefectureCode.Find("岩手県"));
            pl.Add(PrefectureCode.Find("宮城県"));
            pl.Add(PrefectureCode.Find("福島県"));
            pl.Add(PrefectureCode.Find("山形県"));
            pl.Add(PrefectureCode.Find("新潟県"));
            pl.Add(PrefectureCode.Find("長野県"));
            pl.Add(PrefectureCode.Find("富山県"));
            pl.Add(PrefectureCode.Find("石川県"));
            pl.Add(PrefectureCode.Find("福井県"));
            pl.Add(PrefectureCode.Find("群馬県"));
            pl.Add(PrefectureCode.Find("栃木県"));
            pl.Add(PrefectureCode.Find("茨城県"));
            pl.Add(PrefectureCode.Find("千葉県"));
            pl.Add(PrefectureCode.Find("埼玉県"));
            pl.Add(PrefectureCode.Find("山梨県"));
            pl.Add(PrefectureCode.Find("東京都"));
            pl.Add(PrefectureCode.Find("神奈川県"));
            pl.Add(PrefectureCode.Find("岐阜県"));
            pl.Add(PrefectureCode.Find("静岡県"));
            pl.Add(PrefectureCode.Find("愛知県"));
            pl.Add(PrefectureCode.Find("三重県"));
            pl.Add(PrefectureCode.Find("滋賀県"));
            pl.Add(PrefectureCode.Find("京都府"));
            pl.Add(PrefectureCode.Find("奈良県"));
            pl.Add(PrefectureCode.Find("和歌山県"));
            pl.Add(PrefectureCode.Find("兵庫県"));
            pl.Add(PrefectureCode.Find("大阪府"));
            pl.Add(PrefectureCode.Find("鳥取県"));
            pl.Add(PrefectureCode.Find("島根県"));
            pl.Add(PrefectureCode.Find("岡山県"));
            pl.Add(PrefectureCode.Find("広島県"));
            pl.Add(PrefectureCode.Find("山口県"));
            pl.Add(PrefectureCode.Find("香川県"));
            pl.Add(PrefectureCode.Find("徳島県"));
            pl.Add(PrefectureCode.Find("高知県"));
            pl.Add(PrefectureCode.Find("愛媛県"));
            pl.Add(PrefectureCode.Find("福岡県"));
            pl.Add(PrefectureCode.Find("佐賀県"));
            pl.Add(PrefectureCode.Find("長崎県"));
            pl.Add(PrefectureCode.Find("大分県"));
            pl.Add(PrefectureCode.Find("熊本県"));
            pl.Add(PrefectureCode.Find("鹿児島県"));
            pl.Add(PrefectureCode.Find("宮崎県"));
            pl.Add(PrefectureCode.Find("沖縄県"));

            return pl.ToArray();
        }
        #endregion

        #region 文字列分解
        /// <summary>
        /// Prefecture stays null when no prefecture was recognized, and Syozai then holds the input
        /// unchanged.
        /// </summary>
        public class SplitSyozaiResult
        {
            public PrefectureCode Prefecture = null;
            public string Syozai = string.Empty;
        }

        /// <summary>
        /// 所在から都道府県を分離する
        /// </summary>
        /// <param name="value">文字列</param>
        /// <returns>都道府県コードと、都道府県以下の地番など</returns>
        public static SplitSyozaiResult SplitSyozai(string value)
        {
            SplitSyozaiResult result = new SplitSyozaiResult();
            // Preset to the whole input so that null, empty or unmatched input comes back as it
            // was; null stays null.
            result.Syozai = value;
            if (!string.IsNullOrEmpty(value))
            {
                PrefectureCode pc = PrefectureCode.Find(value);
                if (pc != null)
                {
                    result.Prefecture = pc;
                    // Uses the same first-character test as Find to know which kind of prefix
                    // matched: "13千代田区" loses two characters and "東京都千代田区" loses three, and both
                    // leave "千代田区".
                    if (char.IsDigit(value[0]))
                    {
                        result.Syozai = value.Substring(pc.Code.Length);
                    }
                    else
                    {
                        result.Syozai = value.Substring(pc.Name.Length);
                    }
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">2桁の都道府県コード</param>
        /// <param name="pname">名前</param>
        private PrefectureCode(string code, string pname)
        {
            this._name = pname;
            this._code = code;
        }

        /// <summary>
        /// 都道府県名
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// 2桁の都道府県コード "01", "02" ...
        /// </summary>
        public string Code
        {
            get { return _code; }
        }

        #region IEquatable<PrefectureCode> メンバ

        /// <summary>
        /// 都道府県コードが同一の値を表すことをチェックする
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(PrefectureCode other)
        {
            // No == operator is defined for this type, so this is a reference check and a null
            // argument returns false instead of throwing.
            if (other == null)
            {
                return false;
            }
            //コード同士は二桁なので別に長さをチェックしない
            return this._code.Equals(other._code);
        }
        #endregion

        #region object メンバ
        public override bool Equals(object obj)
        {
            PrefectureCode pc = obj as PrefectureCode;
            // Any object that is not a PrefectureCode, including null, is treated as unequal.
            return pc != null ? this.Equals(pc) : false;
        }

        public override int GetHashCode()
        {
            // Combines the hashes of name and code. This agrees with the code-only Equals because
            // each code is created with exactly one name, so equal codes always carry equal names.
            return this._name.GetHashCode() ^ this._code.GetHashCode();
        }
        #endregion
    }
}
