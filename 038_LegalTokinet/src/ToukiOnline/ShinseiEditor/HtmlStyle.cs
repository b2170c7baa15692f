/*
 * Parses a stylesheet written one rule per line, as "selector{key:value;...}", into HtmlStyleItem
 * objects and writes it back out. SetInnerText hands each trimmed, non-blank line to
 * HtmlStyleItem.SetLine, and GetInnerText joins the non-empty GetLine results with CRLF. A line
 * that does not parse still becomes an item, but its output is empty, so it is dropped on output
 * instead of raising an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// root.cssを文字列から読込/出力するのに使うクラスです。
    /// CSSの形式は以下のとおりでなければいけません。
    /// 文字列の処理に失敗しても、エラーは起こさず、正常な文字列のみ残すようにしています。
    /// 
    /// Selector{key:value;key: value;}
    /// </summary>
    class HtmlStyle
    {

        private List<HtmlStyleItem> _styles;

        /// <summary>
        /// 文字列形式から読込取る。
        /// </summary>
        /// <param name="text"></param>
        public void SetInnerText(string text)
        {
            //文字列を解析する
            using(System.IO.StringReader sr = new System.IO.StringReader(text))
            {
                string line = string.Empty;//読込で使用
                // New items are appended without clearing the list, so loading twice keeps the
                // rules from both texts.
                while( (line = sr.ReadLine()) != null)
                {

                    line = line.Trim();
                    if (!string.IsNullOrEmpty(line))
                    {
                        HtmlStyleItem item = new HtmlStyleItem();
                        item.SetLine(line);
                        this.Styles.Add(item);
                    }
                }
            }

        }

        /// <summary>
        /// 文字列形式に変換させる
        /// </summary>
        /// <returns></returns>
        public string GetInnerText()
        {
            string sb = string.Empty;
            foreach(var item in Styles)
            {
                string text = item.GetLine();
                if (!string.IsNullOrEmpty(text))
                {
                    sb += text + "\r\n";
                }
            }
            return sb;
        }

        /// <summary>
        /// スタイルの集合体を取得
        /// </summary>
        public List<HtmlStyleItem> Styles
        {
            get
            {
                if (this._styles == null)
                {
                    this._styles = new List<HtmlStyleItem>();
                }
                    return _styles;
            }
        }
    }

    /// <summary>
    /// 指定したCSSのクラス一つを示す
    /// </summary>
    class HtmlStyleItem
    {

        //値の配列
        private Dictionary<string, string> _styles;

        /// <summary>
        /// 文字列を変換して、ステートを作る
        /// </summary>
        /// <param name="line"></param>
        public void SetLine(string line)
        {
            // Only the first "{" and the first "}" are used, so one rule per line is assumed and
            // anything after the first "}" is ignored.
            int start = line.IndexOf("{", 0, StringComparison.OrdinalIgnoreCase);
            int end = line.IndexOf("}", 0, StringComparison.OrdinalIgnoreCase);

            // When braces are missing or reversed, Selector stays null and Styles stays empty, so
            // GetLine returns an empty string for this item.
            if (start >= 0 && end >= 0 && end > start)
            {
                //セレクタ名を抜き出す
                this.Selector = line.Substring(0, start).Trim();

                //中の値の文字列を抜き出し
                string vls = line.Substring(start + 1, end - start - 1);
                foreach (var v in vls.Split(';'))
                {
                    // A pair is kept only if it splits into exactly two parts, so segments with no
                    // colon, the empty segment after a final ";" and values holding a second colon
                    // are skipped.
                    string[] kv = v.Split(':');
                    if (kv != null && kv.Count() == 2)
                    {
                        // Keys compare case-insensitively, so a later "Color" overwrites an
                        // earlier "color". Example: "p{color:red;font-size: 12px}" gives Selector
                        // "p" with color=red and font-size=12px.
                        this.Styles[kv[0].Trim()] = kv[1].Trim();
                    }
                }
            }
        }



        /// <summary>
        /// ステートを文字列に変換する
        /// </summary>
        /// <returns></returns>
        public string GetLine()
        {
            if(string.IsNullOrEmpty(Selector))
            {
                return string.Empty;
            }

            string vl = string.Empty;
            foreach (var k in this.Styles.Keys)
            {
                // Each pair is written as "key:value; ", so the example above comes back as
                // "p{color:red; font-size:12px; }".
                vl = vl + k + ":" + this.Styles[k] + "; ";
            }

            if (string.IsNullOrEmpty(vl))
            {
                return string.Empty;
            }
            return this.Selector + "{" + vl + "}";
        }

        #region セレクタ

        /// <summary>
        /// 選択子
        /// </summary>
        public string Selector
        {
            get;
            set;
        }

        /// <summary>
        /// スタイルの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetValue(string key)
        {
            try
            {
                // A missing key throws in the dictionary indexer, and the catch turns that into an
                // empty string. Callers therefore cannot tell a missing key from an empty value.
                return Styles[key];
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// スタイルとしてもつ値の集合
        /// </summary>
        public Dictionary<string, string> Styles
        {
            get
            {
                if (_styles == null)
                {
                    this._styles = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                }
                return this._styles;
            }
        }

        #endregion
    }
}
