/*
 * Parses and writes a one-line name/value format of pairs such as name="value" or name=value, held
 * in the case-insensitive dictionary it inherits from. LoadFromNVString walks a char array with a
 * cursor shared by getChar, tokenizeString, parseName and parseValue, alternating name and value
 * reads until the line ends, the input runs out or a name is not followed by '='. Values carry an
 * escape of '$' plus the character shifted by 0x40: modEsc applies it to quote, dollar and space
 * on save, and demodEsc undoes it on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Legal.G2Bridge.G2Rights.Impl
{
    /// <summary>
    /// ESC形式のNVBLoader/Saver
    /// </summary>
    public class G2NVBLoaderSaver : Dictionary<string, string>
    {
        /// <summary>
        /// (注意)大文字・小文字の区別なしのDictionaryをつくる
        /// </summary>
        public G2NVBLoaderSaver() : base(StringComparer.CurrentCultureIgnoreCase) { }
        
        /// <summary>
        /// NVBを読み込む
        /// </summary>
        /// <param name="nvString">NVB文字列</param>
        public void LoadFromNVString(string nvString)
        {
            // Loading replaces the contents; entries from an earlier load or CopyFrom don't
            // survive it.
            this.Clear();

            this._nvChrs = nvString.ToCharArray();
            this._chrPoint = 0;

            string name;
            char delim;

            bool ret = this.parseName(out name, out delim);
            while (ret == true)
            {
                ret = false;

                string val;
                // A pair is stored only when the name ended at '=' and some value could be read.
                // Trace for a="x" b=y: name "a" ends at '=', value "x" ends at the closing quote,
                // which is no line break, so " b" is read and trimmed to "b", value "y" runs to
                // the end of input, and the next parseName finds nothing and ends the loop.
                if (delim == '=' && this.parseValue(out val, out delim))
                {
                    val = this.demodEsc(val);

                    // The indexer overwrites, so a repeated name, matched regardless of case,
                    // keeps its last value.
                    this[name] = val;

                    // A value ending at ESC, CR or LF stops parsing, so only the first line of a
                    // multi-line string is loaded.
                    if (!this.isLineBreakChar(delim))
                    {
                        ret = this.parseName(out name, out delim);
                    }
                }
            }
        }
        
        /// <summary>
        /// 必要に応じて、valueをエスケープしながら文字列にしたものを返す
        /// </summary>
        /// <returns></returns>
        public string SaveToNVString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (var key in this.Keys)
            {
                // Pairs are joined with no separator: {a:"x", b:"y z"} gives a="x"b="y$`z", and
                // loading still splits them because each closing quote ends a value. Names are
                // written without escaping.
                builder.AppendFormat("{0}=\"{1}\"", key, this.modEsc(this[key]));
            }

            return builder.ToString();
        }

        /// <summary>
        /// コピー.
        /// </summary>
        /// <param name="dst"></param>
        public void CopyTo(Dictionary<string, string> dst)
        {
            foreach (var key in this.Keys)
            {
                dst[key] = this[key];
            }
        }

        /// <summary>
        /// コピー.
        /// </summary>
        /// <param name="src"></param>
        public void CopyFrom(Dictionary<string, string> src)
        {
            foreach (var key in src.Keys)
            {
                this[key] = src[key];
            }
        }

        /// <summary>
        /// 指定の文字を読み込んでみるメソッド
        /// </summary>
        /// <param name="ch">out 指定の文字</param>
        /// <returns>文字が読み込めた場合は
        /// 読み込んだ文字数 = trueを返す。
        /// 読み込めなかった場合は
        /// false を返す。</returns>
        private bool getChar(out char ch)
        {
            if (this._chrPoint < this._nvChrs.Count())
            {
                ch = this._nvChrs[this._chrPoint];
                this._chrPoint++;
                return true;
            }
            else
            {
                ch = '\0';
                return false;
            }
        }
        
        /// <summary>
        /// 指定の区切り文字まで文字列を切り出す
        /// </summary>
        /// <param name="name">out 区切りの文字までの文字列</param>
        /// <param name="delim">out 区切り文字</param>
        /// <returns>指定の区切り文字まで文字列を抜き出すことに成功した場合は
        /// 区切り文字数 = trueを返す。 
        /// 抜き出すことができなかった場合
        /// false を返す。</returns>
        private bool parseName(out string name, out char delim)
        {
            // Names end at '=', ESC, CR or LF, and surrounding whitespace is trimmed, so " b "
            // becomes "b".
            bool ret = tokenizeString(out name, "=\x1b\r\n", out delim);

            // 前後のホワイトスペースをカットする
            if (!string.IsNullOrEmpty(name))
            {
                name = name.Trim();
            }

            return ret;
        }

        /// <summary>
        /// 切り出し
        /// </summary>
        /// <param name="data"></param>
        /// <param name="delims"></param>
        /// <param name="delim"></param>
        /// <returns></returns>
        private bool tokenizeString(out string data, string delims, out char delim)
        {
            data = string.Empty;
            delim = '\0';

            bool ret = false;

            char ch;
            // Returns false only when no character is left at all; a delimiter as the very next
            // char gives true with empty data, and input that runs out without a delimiter leaves
            // delim as '\0', which callers treat as neither '=' nor a line break.
            if (this.getChar(out ch))
            {
                ret = true;

                do
                {
                    char tempDelim = '\0';
                    foreach (var str in delims)
                    {
                        if (str == ch)
                        {
                            tempDelim = str;
                            break;
                        }
                    }
                    if (tempDelim != '\0')
                    {
                        delim = tempDelim;
                        return ret;
                    }
                    else
                    {
                        data += ch;
                    }
                }
                while (this.getChar(out ch));

                delim = '\0';
            }

            return ret;
        }

        /// <summary>
        /// 値を切り出す。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="delim"></param>
        /// <returns></returns>
        private bool parseValue(out string value, out char delim)
        {
            value = string.Empty;
            delim = '\0';

            char ch;
            bool ret;
            do
            {
                ret = this.getChar(out ch);
            }
            while (ret && " \u3000\t".IndexOf(ch) >= 0);     // 空文字列以外を読み込むまでループ

            if (ret)
            {
                if (ch == '"')
                {
                    // Inside quotes, spaces are kept; the value ends at the closing quote or a
                    // line-break char, and the quote itself is consumed.
                    ret = this.tokenizeString(out value, "\"\x1b\r\n", out delim);
                }
                else if (!this.isLineBreakChar(ch))
                {
                    // Steps back so the first value character, already read by the skip loop,
                    // becomes part of the token.
                    this._chrPoint--;
                    ret = this.tokenizeString(out value, " \u3000\t\x1b\r\n", out delim);
                }
            }

            return ret;
        }

        /// <summary>
        /// valueをデモディファイしながら文字列にしたものを返す
        /// </summary>
        /// <param name="value">デモディファイする文字列</param>
        /// <returns></returns>
        private string demodEsc(string value)
        {
            string ret = string.Empty;

            if (!string.IsNullOrEmpty(value))
            {
                bool escFlag = false;
                char ch;
                foreach (char demodChar in value)
                {
                    ch = (char)demodChar;

                    if (!escFlag && ch == '$')
                    {
                        escFlag = true;
                    }
                    else if (escFlag)
                    {
                        // The char after '$' is shifted down by 0x40: 'd' (0x64) gives '$' (0x24)
                        // and 'b' (0x62) gives '"' (0x22). A lone '$' at the very end is dropped.
                        ret += (char)(ch - 0x40);
                        escFlag = false;
                    }
                    else
                    {
                        ret += ch;
                    }
                }
            }

            return ret;
        }

        private bool isLineBreakChar(char delim)
        {
            return delim == '\x1b' || delim == '\r' || delim == '\n' ? true : false;
        }

        /// <summary>
        ///     valueをエスケープしながら文字列にしたものを返す
        /// </summary>
        /// <returns></returns>
        private string modEsc(string value)
        {
            string ret = string.Empty;

            if (!string.IsNullOrEmpty(value))
            {
                char ch;
                foreach (char modChar in value)
                {
                    ch = (char)modChar;

                    if (this.isEscChar(ch))
                    {
                        ret += '$';
                        // Shifting up by 0x40 maps space to '`', '"' to 'b' and '$' to 'd', none
                        // of which is itself escaped, so demodEsc restores the original text
                        // exactly.
                        ret += (char)(ch + 0x40);
                    }
                    else
                    {
                        ret += ch;
                    }
                }
            }

            return ret;
        }

        private bool isEscChar(char ch)
        {
            return ch == '"' || ch == '$' || ch == ' ' ? true : false;
        }
        
        private char[] _nvChrs;
        private int _chrPoint;
    }
}
