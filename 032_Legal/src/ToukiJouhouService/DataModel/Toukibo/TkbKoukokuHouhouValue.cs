/*
 * Reads the public-notice method entry of a commercial register line and tells whether electronic
 * notice is used. Parse sorts the value lines into three texts: the method heading, the URL lines
 * and the fallback notice lines. The properties join these back into strings. Parse runs once,
 * from the constructor.
 */
using System;
using System.Linq;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 公告方法欄の値を分析して、
    /// 電子公告を使用しているかの情報や、実際に使用された公告方法の情報を公開するクラスです。
    /// </summary>
    public class TkbKoukokuHouhouValue
    {
        private bool _densikoukoku;
        private TJSCharText _txHouhou = new TJSCharText();
        private TJSCharText _txUrl = new TJSCharText();
        private TJSCharText _txYobi = new TJSCharText();

        private enum PState
        {
            Header,
            Url,
            Yobi,
        }

        internal TkbKoukokuHouhouValue(TkbSyougyouToukiLine tkItem)
        {
            Parse(tkItem);
        }

        /// <summary>
        /// 電子公告が使われているか調べます。
        /// </summary>
        public bool DenshiKoukoku
        {
            get
            {
                return _densikoukoku;
            }
        }

        /// <summary>
        /// 公告方法の一行目の、「電子公告」から始まる文字列です。
        /// </summary>
        public string Houhou
        {
            get
            {
                return _txHouhou.ConcatToSingleLine().ToPlainVarLenString().Trim();
            }
        }

        /// <summary>
        /// 公告方法の二行目の、URLです。
        /// </summary>
        public string Url
        {
            get
            {
                return _txUrl.ConcatToSingleLine().ToPlainVarLenString().Trim();
            }
        }

        /// <summary>
        /// 掲載不能の場合の公告の掲載場所などの情報です。
        /// </summary>
        public string Yobi
        {
            get
            {
                return _txYobi.GetMultiLinePlainString();
            }
        }


        /// <summary>
        /// The texts are cleared first. A null item or a value without lines therefore leaves every
        /// string empty and DenshiKoukoku false.
        /// </summary>
        private void Parse(TkbSyougyouToukiLine tkItem)
        {
            _txHouhou.Clear();
            _txUrl.Clear();
            _txYobi.Clear();

            if (tkItem == null)
                return;
            TJSCharText str = tkItem.GetMultiLineValue();
            if (str == null || str.Lines.Count < 1)
                return;

            TkbTextReader rd = new TkbTextReader(str);
            // Without 電子公告 on the first line, all lines form the method text, and Url and Yobi
            // stay empty.
            if (!rd.CurrentLine.IsRegexMatch("電子公告"))
            {
                _densikoukoku = false;
                while (rd.HasMoreLines())
                {
                    _txHouhou.Lines.Add(rd.CurrentLine);
                    rd.MoveNextLine();
                }
            }
            else
            {
                _densikoukoku = true;
                // The state is updated before the line is stored, so the line that changes it
                // already goes to the new text. Header lasts until a line whose converted, trimmed
                // text contains http. Url lasts until a line has a non-whitespace character above
                // code 255, such as Japanese text. Every remaining line then goes to Yobi, because
                // no case leaves that state.
                PState state = PState.Header;
                while (rd.HasMoreLines())
                {
                    switch (state)
                    {
                        case PState.Header:
                            {
                                // If the conversion throws, the state stays as it was and the line
                                // is stored under it.
                                try
                                {
                                    string chk = JalsaLia.Util.StringUtility.ZenkakuToHankaku(rd.CurrentLine.ToPlainFixLenString().Trim());
                                    if (chk.Contains("http"))
                                        state = PState.Url;
                                }
                                catch { }
                                break;
                            }
                        case PState.Url:
                            {
                                try
                                {
                                    string chk = JalsaLia.Util.StringUtility.ZenkakuToHankaku(rd.CurrentLine.ToPlainFixLenString().Trim());
                                    foreach (char c in chk)
                                    {
                                        if (!char.IsWhiteSpace(c))
                                        {
                                            // A URL line made only of characters up to 255 stays
                                            // in the URL text; any wider character starts the
                                            // fallback text.
                                            if (c > 255)
                                            {
                                                state = PState.Yobi;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch { }
                                break;
                            }
                    }

                    switch (state)
                    {
                        case PState.Header:
                            _txHouhou.Lines.Add(rd.CurrentLine);
                            break;
                        case PState.Url:
                            _txUrl.Lines.Add(rd.CurrentLine);
                            break;
                        default:
                            _txYobi.Lines.Add(rd.CurrentLine);
                            break;
                    }

                    rd.MoveNextLine();
                }
            }
        }
    }
}
