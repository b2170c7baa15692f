/*
 * Splits one rights-section item into its name, the Koumoku cell, and its value text, and can hand
 * the value to TkbKenribuPartyValues. The name runs up to the first whitespace. Everything after
 * that whitespace, including all later lines, is the value.
 */
using System;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部の登記事項の項目を表すクラスです。
    /// </summary>
    public class TkbKenribuToukiJikouValue
    {
        /// <summary>
        /// Item names that IsPartyJikou treats as party items. Matching is exact, so both 抵当権者 and
        /// 根抵当権者 have to be listed.
        /// </summary>
        private static readonly string[] KanyosyaTagList = new string[]{
                "所有者",
                "共有者",
                "買戻権者",
                "受託者",
                "権利者",
                "債務者",
                "施行者",
                "指定根抵当権者",
                "指定債務者",
                "根抵当権者",
                "転抵当権者",
                "抵当権者",
                "債権者",
                "連帯債務者",
                "地上権者",
                "永小作権者",
                "賃借権者",
                "転借権者",
                "採石権者",
                "先取特権者",
                "根質権者",
                "転質権者",
                "質権者",
                "受益者",
            };

        private TkbSingleLineToukiItemCell _name = new TkbSingleLineToukiItemCell();
        /// <summary>
        /// Stays null when no value text follows the name. HasKoumokuValue reports this, and
        /// KoumokuValue returns the null as is.
        /// </summary>
        private TJSCharText _value;

        internal TkbKenribuToukiJikouValue(TJSCharText txt)
        {
            if (txt == null)
                return;

            bool isFin = false;

            TkbTextReader rd = new TkbTextReader(txt);
            while (rd.HasMoreLines())
            {
                // Each line loses one leading whitespace character, the indent that continuation
                // lines carry. An empty line becomes an empty string.
                TJSCharString chk = null;
                if (rd.CurrentLine.Length > 0)
                {
                    if (rd.CurrentLine[0].IsWhiteSpace)
                        chk = rd.CurrentLine.Substring(1);
                    else
                        chk = new TJSCharString(rd.CurrentLine);
                }
                else
                    chk = new TJSCharString();

                if (!isFin)
                {
                    int spIdx = -1;
                    for (int i = 0; i < chk.Length; i++)
                    {
                        if (chk[i].IsWhiteSpace)
                        {
                            spIdx = i;
                            break;
                        }
                    }
                    if (spIdx < 0)
                    {
                        _name.RawText.Lines.Add(chk);
                    }
                    else
                    {
                        _name.RawText.Lines.Add(chk.Substring(0, spIdx));
                        int valIdx = -1;

                        for (int i = spIdx + 1; i < chk.Length; i++)
                        {
                            if (!chk[i].IsWhiteSpace)
                            {
                                valIdx = i;
                                break;
                            }
                        }
                        if (valIdx > spIdx)
                        {
                            if (_value == null)
                                _value = new TJSCharText();
                            _value.Lines.Add(chk.Substring(valIdx));
                        }

                        isFin = true;
                    }
                }
                else
                {
                    // Once the name is closed, every later line goes to the value, including empty
                    // ones.
                    if (_value == null)
                        _value = new TJSCharText();
                    _value.Lines.Add(chk);
                }

                rd.MoveNextLine();
            }
        }

        /// <summary>
        /// 登記項目を取得します。
        /// </summary>
        public TkbSingleLineToukiItemCell Koumoku
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// インスタンスが項目値を保持しているか調べます。
        /// </summary>
        public bool HasKoumokuValue
        {
            get
            {
                if (_value != null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 登記項目値を取得します。
        /// </summary>
        public TJSCharText KoumokuValue
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// 項目値を TkbKenribuPartyValues クラスのインスタンスとして解析して返します。
        /// </summary>
        /// <returns></returns>
        public TkbKenribuPartyValues ParseAsParty()
        {
            // A null value gives an empty party collection.
            return new TkbKenribuPartyValues(this.KoumokuValue);
        }

        /// <summary>
        /// 登記項目値が権利当事者であるか調べます。
        /// </summary>
        /// <returns></returns>
        public bool IsPartyJikou()
        {
            // Compares the trimmed plain name with each tag by exact equality.
            string key = this.Koumoku.GetPlainVarString();
            foreach (string kanyosya in KanyosyaTagList)
            {
                if (kanyosya.Equals(key))
                    return true;
            }

            return false;
        }
    }
}
