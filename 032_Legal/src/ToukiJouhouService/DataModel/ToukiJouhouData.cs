/*
 * Turns a saved register-information HTML page into an in-memory model: text lines in Text, UDC
 * glyph patterns in UdcPattern, and header values such as Kubun, SeqNo, Tibancd and the SyoukaiNo
 * data. ParseHtmlDocument loads the page through ToukiJouhouHtmlDocument and runs the nested
 * Parser, which writes straight into this object's private fields in a fixed order: parameters,
 * body lines, inserted header lines, UDC patterns, then a rescan that fills any header value still
 * empty. SetKeyInfo reads those fields, so it only yields parsed values after ParseHtmlDocument
 * has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JalsaLia.Util;
using JalsaLia.Util.Logging;

using HtmlAgilityPack;

namespace Legal.ToukiJouhouService.DataModel
{
    // 登記情報Html文書データを解析し、登記情報データを表す「ToukiJouhouData」を作成する。
    public class ToukiJouhouData
    {
        #region メンバフィールド

        /// <summary>
        /// Shared by all instances; SetKeyInfo writes each caught exception here instead of
        /// rethrowing it.
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(ToukiJouhouData));

        private TJSUdcPatternData   _udcPatterns = new TJSUdcPatternData();                 // UDCフォントパターンデータ
        private TJSCharText         _textData = new TJSCharText();                          // 登記情報の文字列データ
        private TJSServiceKubun     _kubun = TJSServiceKubun.Unknown;                       // 登記情報区分
        private bool                _hasSyoukaiNo = false;                                  // 照会番号を保持しているか
        private bool                NeedsDatePointLine;                                     // 現在日時の行を挿入するか
        /// <summary>
        /// The three SyoukaiNo fields are set by ParsePrecondition when p_kind is "2" or "3", or
        /// recovered from the text by ParseWantCondition only while still empty; _syoukaiNo is a
        /// comma-separated list.
        /// </summary>
        private string              _syoukaiNo = string.Empty;                              // 照会番号
        private string              _syoukaiNoIssuedYMD = string.Empty;                     // 照会番号発行日
        private string              _syoukaiNoLimit = string.Empty;                         // 照会番号有効日数
        private string              _p_seq = string.Empty;                                  // applet:p_seq
        private string              _p_tibancd = string.Empty;                              // applet:p_tibancd
        private string              _p_ymdhms = string.Empty;                               // applet:p_ymdhms

        #endregion

        #region 静的定数

        /// <summary>
        /// 不動産旧形式用となるぴったりの最大文字数
        /// </summary>
        public const int FudosanOldFormatMaxLineLength = 76;

        /// <summary>
        /// 不動産新形式用となるぴったりの最大文字数
        /// </summary>
        public const int FudosanNewFormatMaxLineLength = 61;

        /// <summary>
        /// 商業登記用データの最大文字数
        /// </summary>
        public const int SyougyoMaxLineLength = 52;

        #endregion

        /// <summary>
        /// UDCフォントパターンデータ
        /// </summary>
        public TJSUdcPatternData UdcPattern
        {
            get { return _udcPatterns; }
        }

        /// <summary>
        /// 登記情報の文字列データ
        /// </summary>
        public TJSCharText Text
        {
            get { return _textData; }
        }

        /// <summary>
        /// 登記情報区分
        /// </summary>
        public TJSServiceKubun Kubun
        {
            get { return _kubun; }
            set { _kubun = value; }
        }

        /// <summary>
        /// Only the exact strings "1" and "3" map to a known kind; null, empty or anything else,
        /// such as "2", leaves Unknown, which also turns off header insertion through
        /// IsToukiboData.
        /// </summary>
        private void SetKubun(string kubun)
        {
            //マジックナンバー定義：１（不動産登記）
            //マジックナンバー定義：３（商業登記）
            Kubun = TJSServiceKubun.Unknown;
            if (!string.IsNullOrEmpty(kubun))
            {
                if (kubun.Equals("1"))
                {
                    Kubun = TJSServiceKubun.Fudousan;
                }
                else if (kubun.Equals("3"))
                {
                    Kubun = TJSServiceKubun.Syougyou;
                }
            }
        }

        private bool IsToukiboData
        {
            get
            {
                // ParseHeaderInfo uses this as a gate: Unknown and the web certificate kind get
                // neither the date line nor the SyoukaiNo block.
                if(Kubun==TJSServiceKubun.Fudousan || Kubun==TJSServiceKubun.Syougyou)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 不動産登記旧様式であればtrueを返す
        /// </summary>
        public bool IsFudousanOldFormat
        {
            get
            {
                // Recomputed on each read from the lines present at that moment. Only Fudousan
                // with a longest line of exactly 76 gives true; exactly 61, any other length such
                // as 70, or any other kind gives false.
                int maxLength = this.Text.GetMaxLineLength();
                if (Kubun == TJSServiceKubun.Fudousan)
                {
                    switch (maxLength)
                    {
                        case FudosanNewFormatMaxLineLength:
                            return false;
                        case FudosanOldFormatMaxLineLength:
                            return true;
                    }

                }
                return false;
            }
        }

        /// <summary>
        /// 照会回答番号を持っているか
        /// </summary>
        public bool HasSyoukaiNo
        {
            get { return this._hasSyoukaiNo; }
            set { this._hasSyoukaiNo = value; }
        }

        /// <summary>
        /// 照会回答番号
        /// </summary>
        public string SyoukaiNo
        {
            get { return _syoukaiNo; }
        }

        public string[] GetSyoukaiNoArray()
        {
            // Null or empty gives an empty array; otherwise the split is on ',' only, without
            // trimming, so " 12" keeps its space and GetDisplaySyoukaiNoArray trims it.
            if(string.IsNullOrEmpty(SyoukaiNo))
            {
                return new string[]{};
            }
            return this.SyoukaiNo.Split( ',' );
        }

        /// <summary>
        /// seq番号
        /// </summary>
        public string SeqNo
        {
            get { return this._p_seq; }
        }

        /// <summary>
        /// 登記所コード
        /// </summary>
        public string Tibancd
        {
            get { return this._p_tibancd; }
        }

        /// <summary>
        /// 現在の情報を表す日時文字列
        /// </summary>
        public string CurrentYMDHMS
        {
            get { return this._p_ymdhms; }
        }

        /// <summary>
        /// 登記情報Html文書データの解析を行う
        /// </summary>
        /// <param name="path">登記情報Htmlファイルのパス</param>
        public void ParseHtmlDocument(string path)
        {
            // Exceptions from loading or from any Parser step, such as a missing <DATA> or <UDC>
            // marker or an <ERROR> block, reach the caller, and lines already added stay in Text.
            ToukiJouhouHtmlDocument toukiJouhouHtmlDocument = new ToukiJouhouHtmlDocument();
            toukiJouhouHtmlDocument.Load(path);
            ParseHtmlDocument(toukiJouhouHtmlDocument);
        }

        /// <summary>
        /// 登記情報Html文書データの解析を行う
        /// </summary>
        /// <param name="hdoc">登記情報Html文書データ</param>
        private void ParseHtmlDocument(ToukiJouhouHtmlDocument hdoc)
        {
            if (hdoc == null)
            {
                throw new ArgumentNullException("hdoc");
            }
            // A new Parser is created for each call; parsing again on the same object appends to
            // the existing lines instead of replacing them.
            Parser parser = new Parser(this, hdoc);
            parser.Parse();
        }

        /// <summary>
        /// Copies SeqNo, Tibancd and the timestamp on every call, and the three SyoukaiNo values
        /// only when HasSyoukaiNo is true. It then builds a TkbToukibo from this model through
        /// TkbAnalyzer, which adds its own keys; a null bag returns at once.
        /// </summary>
        public void SetKeyInfo(TJSKeyInfoBag keyInfo)
        {
            if (keyInfo == null)
            {
                return;
            }
            try
            {
                keyInfo.CurrentYMDHMS = this._p_ymdhms;
                keyInfo.SeqNo         = this.SeqNo;
                keyInfo.Tibancd       = this.Tibancd;
                if (this.HasSyoukaiNo)
                {
                    keyInfo.SyoukaiNo              = this.SyoukaiNo;
                    keyInfo.SyoukaiNoIssuedYMD     = this._syoukaiNoIssuedYMD;
                    keyInfo.SyoukaiNoLimit         = this._syoukaiNoLimit;
                }
                Toukibo.TkbAnalyzer ana = new Toukibo.TkbAnalyzer();
                Toukibo.TkbToukibo tkb = ana.Analyze(this);
                tkb.SetKeyInfo(keyInfo);
            }
            catch (Exception ex)
            {
                // Any exception from copying or analysis is logged and swallowed, so the bag may
                // be left partly filled and the caller gets no signal.
                Log.Write(ex);
            }
        }

        #region インナークラス

        /// <summary>
        /// Holds the target model and the source document for one Parse call, and assigns the outer
        /// object's private fields directly, which a nested class is allowed to do.
        /// </summary>
        private class Parser
        {
            private ToukiJouhouData TjData;
            private ToukiJouhouHtmlDocument HtmlDoc;
            public Parser(ToukiJouhouData toukiJouhouData, ToukiJouhouHtmlDocument hjDoc)
            {
                TjData = toukiJouhouData;
                HtmlDoc = hjDoc;
            }
            public void Parse()
            {
                // The order is required: ParsePrecondition sets Kubun, NeedsDatePointLine and
                // HasSyoukaiNo, which ParseHeaderInfo tests; the body must exist before header
                // lines are inserted at its top and before IsFudousanOldFormat measures lines;
                // ParseWantCondition runs last so it also sees the inserted header lines.
                ParsePrecondition();
                ParseToukiboDataBody();
                ParseHeaderInfo();
                ParseUdcData();
                ParseWantCondition();
            }

            /// <summary>
            /// 前提となるパラメータを解析する
            /// </summary>
            private void ParsePrecondition()
            {
                TjData.SetKubun( HtmlDoc.GetKubun() );
                TjData.NeedsDatePointLine = false;
                //p_jikiが「0」の場合は現在日時の行を挿入する
                string timeKubun = HtmlDoc.GetJiki();
                // A missing parameter yields string.Empty from GetAppletAttributeValue, so Equals
                // never sees null and no date line is requested.
                if (timeKubun.Equals("0"))
                {
                    TjData.NeedsDatePointLine = true;
                }

                //マジックナンバー定義：２、３（照会番号付き）
                TjData.HasSyoukaiNo = false;
                string kind = HtmlDoc.GetKind();
                // Other p_kind values leave the three SyoukaiNo fields empty, so
                // ParseWantCondition may recover them from the text.
                if (kind.Equals("2") || kind.Equals("3"))
                {
                    TjData.HasSyoukaiNo = true;
                    TjData._syoukaiNo           = HtmlDoc.GetShokai();
                    // Prefixing "20" turns a two-digit-year value into the eight-character form
                    // that ParseHeaderInfo slices 4+2+2; with an empty p_ymd the field becomes
                    // just "20", which is too short to print and, being non-empty, is not refilled
                    // by ParseWantCondition.
                    TjData._syoukaiNoIssuedYMD  = "20" + HtmlDoc.GetYmd();
                    TjData._syoukaiNoLimit      = HtmlDoc.GetLimit();
                }
                TjData._p_seq                   = HtmlDoc.GetSeq();
                TjData._p_tibancd               = HtmlDoc.GetTibancd();
                TjData._p_ymdhms                = HtmlDoc.GetYmdhms();
            }

            /// <summary>
            /// データ本体
            /// </summary>
            private void ParseToukiboDataBody()
            {
                string toukiboData = HtmlDoc.GetToukiboDataBody();
                string errorMessage = ToukiJouhouHtmlDocument.ExtractToukiboDataBodyErrorMessage( toukiboData );
                // An <ERROR> block aborts parsing with its text as the message, before any line is
                // added.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage); //エラー情報を発見
                }
                // Each body line is run-length expanded, turned into a TJSCharString and appended
                // in order.
                StringTokenizer st1 = new StringTokenizer( toukiboData, "\r\n", false );
                while (st1.HasMoreTokens())
                {
                    string token = st1.NextToken();
                    string expanded = ExpandRunlength(token);
                    TJSCharString tjLine = ToTJCharCollection(expanded);
                    TjData.Text.Lines.Add(tjLine);
                }
            }

            /// <summary>
            /// Walks the line once. Text from '&lt;' to '&gt;' is copied as it is, so digits inside
            /// tags are never counts; a digit repeats the preceding character; anything else is
            /// copied. One or two digits form the count, and the preceding character is already
            /// appended, so count - 1 copies are added: "A3B" gives "AAAB", "A12" gives twelve A's,
            /// and "A1" or "A0" leave one A.
            /// </summary>
            private string ExpandRunlength( string strValue )
            {
                int pos = 0;
                StringBuilder expand = new StringBuilder();
                for (; pos < strValue.Length; pos++)
                {
                    char ch = strValue[pos];
                    if (ch == '<')
                    {
                        int gt = strValue.IndexOf('>', pos);
                        if (0 <= gt && gt < strValue.Length)
                        {
                            // Both brackets are included: with pos 3 and gt 7 the length is 5.
                            int len = gt + 1 - pos; //文字数
                            string gaiji = strValue.Substring(pos,len);
                            expand.Append(gaiji);
                            pos = gt; //for文のpos++で'>'の次へ進む
                        }
                        else //規格に合っていない
                        {
                            expand.Append(strValue.Substring(pos));
                            break; //規格に合っていないので、抜ける。
                        }
                    }
                    else if ('0' <= ch && ch <= '9')
                    {
                        //直前の文字を数字の回数だけ繰り返す（ランレングス圧縮）
                        char lastCh = strValue[pos - 1];
                        int lastCount = int.Parse(ch.ToString());
                        if ( pos + 1 < strValue.Length )
                        {
                            char nc = strValue[pos + 1];
                            if ('0' <= nc && nc <= '9')
                            {
                                // At most two digits are read per count, so the longest run is 99.
                                pos++; //２桁の数字とする
                                lastCount = (lastCount * 10) + int.Parse( nc.ToString() );
                            }
                        }
                        //直前の文字は既に１つ追加済み
                        for (int x = 0; x < lastCount - 1; x++)
                        {
                            expand.Append(lastCh);
                        }
                    }
                    else
                    {
                        expand.Append(ch);
                    }
                }
                return expand.ToString();
            }

            /// <summary>
            ///  <Uタグ、外字タグで括られた文字を１文字として扱う
            /// </summary>
            /// <param name="orgValue"></param>
            /// <returns></returns>
            private TJSCharString ToTJCharCollection( string orgValue )
            {
                // Plain text between tags is appended with the current flag, <U> sets the flag and
                // </U> clears it. Any other tag whose first character is a hex digit goes through
                // AppendBmpChar as a single character, and the remaining tags are dropped.
                // Example: "ab<U>cd</U><1A2B>" appends "ab" unflagged, "cd" flagged and the 1A2B
                // tag as one unflagged character.
                TJSCharString line = new TJSCharString();
                bool isZenkakuOrGaiji = false;
                StringTokenizer stGaiji = new StringTokenizer(orgValue, "<", true);
                while (stGaiji.HasMoreTokens())
                {
                    string gaijiToken1 = stGaiji.NextToken("<");
                    if (gaijiToken1.Equals("<"))
                    {
                        if (stGaiji.HasMoreTokens())
                        {
                            string gaiji = stGaiji.NextToken(">");
                            string nextdelim = stGaiji.NextToken(); //「>」を読む

                            //ガイジの種類データ
                            if (gaiji.Equals("U"))
                            {
                                isZenkakuOrGaiji = true;
                            }
                            else if (gaiji.Equals("/U"))
                            {
                                isZenkakuOrGaiji = false;
                            }
                            else
                            {
                                //ガイジの実体データ
                                //先頭が「[0-9a-fA-F]」の範囲内にあるもの
                                if ('0' > gaiji[0] || gaiji[0] > '9')
                                {
                                    if ('A' > gaiji[0] || gaiji[0] > 'F')
                                    {
                                        if ('a' > gaiji[0] || gaiji[0] > 'f')
                                        {
                                            continue;
                                        }
                                    }
                                }
                                line.AppendBmpChar(gaiji, isZenkakuOrGaiji);
                            }
                        }
                    }
                    else
                    {
                        line.Append(gaijiToken1, isZenkakuOrGaiji);
                    }
                }
                return line;
            }

            /// <summary>
            /// 上部に日時や照会番号の行を挿入
            /// </summary>
            private void ParseHeaderInfo()
            {
                //現在時刻の文言
                if (TjData.NeedsDatePointLine && TjData.IsToukiboData)
                {
                    string ymdhms = HtmlDoc.GetYmdhms();
                    if (ymdhms != null && ymdhms.Length >= 12)
                    {
                        string yyyy = ymdhms.Substring(0, 4);
                        string mm = ymdhms.Substring(4, 2);
                        string dd = ymdhms.Substring(6, 2);
                        string HH = ymdhms.Substring(8, 2);
                        string ii = ymdhms.Substring(10, 2);
                        string sInsertDateLine = yyyy + "／" + mm + "／" + dd + "　" + HH + "：" + ii;
                        sInsertDateLine = ToWideNumberString(sInsertDateLine) + "　現在の情報です。";
                        TjData.Text.Lines.Insert(0, new TJSCharString(sInsertDateLine));
                    }
                }

                //「照会番号付き」の場合に特有
                if (TjData.HasSyoukaiNo && TjData.IsToukiboData)
                {
                    int insertDateLine = 0;
                    for (int i = 0; i < TjData.Text.Lines.Count && i < 5; i++)
                    {
                        string checkStr = TjData.Text.Lines[i].ToPlainFixLenString();
                        if (checkStr.Contains("現在の情報です"))
                        {
                            insertDateLine = i;
                            break;
                        }
                    }
                    insertDateLine++;
                    TjData.Text.Lines.Insert(insertDateLine, new TJSCharString());
                    insertDateLine++;
                    // ToWideNumberString keeps the length, so eight or more characters print as
                    // YYYY／MM／DD, and a shorter value leaves the label with no date.
                    string ymd = ToWideNumberString(TjData._syoukaiNoIssuedYMD);
                    string ymdFilter = "";
                    if (!string.IsNullOrEmpty(ymd) && ymd.Length >= 8)
                    {
                        ymdFilter += ymd.Substring(0, 4);
                        ymdFilter += "／";
                        ymdFilter += ymd.Substring(4, 2);
                        ymdFilter += "／";
                        ymdFilter += ymd.Substring(6, 2);
                    }
                    string ymdFilterLine = "発行年月日：" + ymdFilter;
                    TjData.Text.Lines.Insert(insertDateLine, new TJSCharString(ymdFilterLine));
                    insertDateLine++;

                    int addLineCount = 0;//照会番号分の行をカウントする

                    // The number of SyoukaiNo lines that the block is padded up to with blanks: 3
                    // for Syougyou and 2 otherwise.
                    int maxLength = (TjData.Kubun == TJSServiceKubun.Syougyou) ? 3 : 2;
                    // Chooses the gap between numbers: three full-width spaces for the old
                    // Fudousan layout and one otherwise; ParseWantCondition turns either gap back
                    // into one comma.
                    bool isOldFudousanFormat = TjData.IsFudousanOldFormat;
                    // A line is flushed when count reaches this value after a number is added, so
                    // each line holds one more: 5 numbers for Fudousan and 4 for Syougyou.
                    int SYOUKAI_NO_LINE_COUNT_FUDOUSAN = 4;
                    if (TjData.Kubun == TJSServiceKubun.Syougyou)
                    {
                        SYOUKAI_NO_LINE_COUNT_FUDOUSAN = 3;
                    }
                    string tempSyoukaiNoLine = string.Empty;
                    int count = 0;
                    string[] displaySyoukaiNoArray = GetDisplaySyoukaiNoArray();
                    for (int i = 0; i < displaySyoukaiNoArray.Length; i++)
                    {
                        if (count == 0)
                        {
                            // Continuation lines start with six full-width spaces, the width of
                            // the label, so the numbers stay aligned.
                            if (i == 0)
                            {
                                tempSyoukaiNoLine = "照会番号　：";
                            }
                            else
                            {
                                tempSyoukaiNoLine = "　　　　　　";
                            }
                        }
                        else
                        {
                            if (isOldFudousanFormat)
                            {
                                tempSyoukaiNoLine += "　　　";
                            }
                            else
                            {
                                tempSyoukaiNoLine += "　";
                            }
                        }
                        string syoukaiNo = displaySyoukaiNoArray[i];
                        tempSyoukaiNoLine += syoukaiNo;
                        if (count >= SYOUKAI_NO_LINE_COUNT_FUDOUSAN)
                        {
                            TjData.Text.Lines.Insert(insertDateLine, new TJSCharString(tempSyoukaiNoLine));
                            insertDateLine++;
                            addLineCount++;
                            tempSyoukaiNoLine = string.Empty;
                            count = 0;
                        }
                        else
                        {
                            count++;
                        }
                    }
                    // Writes the last, partly filled line; with no numbers nothing is written, not
                    // even the label.
                    if (!string.IsNullOrEmpty(tempSyoukaiNoLine))
                    {
                        TjData.Text.Lines.Insert(insertDateLine, new TJSCharString(tempSyoukaiNoLine));
                        insertDateLine++;
                        addLineCount++;
                    }

                    //照会番号の行数が maxLength に満たない分だけ空行を挿入する
                    int remain = maxLength - addLineCount;
                    for (int i = 0; i < remain; i++)
                    {
                        TjData.Text.Lines.Insert(insertDateLine, new TJSCharString());
                        insertDateLine++;
                    }

                    string limitStr = ToWideNumberString(TjData._syoukaiNoLimit);
                    string bodyLine = "照会番号の有効期間は発行年月日から" + limitStr + "日間です。";
                    TjData.Text.Lines.Insert(insertDateLine, new TJSCharString(bodyLine));
                    insertDateLine++;
                    TjData.Text.Lines.Insert(insertDateLine, new TJSCharString());
                    insertDateLine++;
                }
            }

            /// <summary>
            /// Each entry is trimmed, parsed as a long, zero-padded to ten digits and widened, so "
            /// 123" becomes "０００００００１２３"; an empty or non-numeric entry makes long.Parse throw,
            /// which ends the parse.
            /// </summary>
            private string[] GetDisplaySyoukaiNoArray()
            {
                List<string> displaySyoukaiNoList = new List<string>();
                foreach(string syoukaiNo in TjData.GetSyoukaiNoArray())
                {
                    long nSyoukaiNo = long.Parse(syoukaiNo.Trim());
                    string sSyoukaiNo = nSyoukaiNo.ToString("D10");
                    string sDisplaySyoukaiNo = ToWideNumberString(sSyoukaiNo);
                    displaySyoukaiNoList.Add(sDisplaySyoukaiNo);
                }
                return displaySyoukaiNoList.ToArray();
            }

            /// <summary>
            /// UDC部分を解析する
            /// </summary>
            private void ParseUdcData()
            {
                // Stores every tag entry longer than 12 characters by splitting it into an
                // 8-character code and the rest as data; shorter entries and text between tags are
                // ignored. TJSUdcPattern needs at least 7 data characters, so an entry of 13 or 14
                // characters throws instead of being stored.
                string udcData = GetUdcData();
                StringTokenizer stUdc = new StringTokenizer(udcData, "<", true);
                while (stUdc.HasMoreTokens())
                {
                    string udcToken1 = stUdc.NextToken("<");
                    if (udcToken1.Equals("<"))
                    {
                        if (stUdc.HasMoreTokens())
                        {
                            string udcPattern = stUdc.NextToken(">");
                            string delim = stUdc.NextToken();

                            if (udcPattern.Length > 12) //１３文字以上
                            {
                                string code = udcPattern.Substring(0, 8);
                                string data = udcPattern.Substring(8);
                                TjData.UdcPattern.AddPattern(code, data);
                            }
                        }
                    }
                }
            }

            private string GetUdcData()
            {
                string udcText = HtmlDoc.GetUdc();
                // Removes the literal backslash-r-backslash-n text, not real line breaks, which
                // leaves the entries back to back.
                string unescaped = udcText.Replace("\\r\\n", "");  // <UDC>\\r\\n～\\r\\n</UDC>となるようです
                int index = unescaped.IndexOf("<UDC>");
                // A missing p_udc parameter gives string.Empty and lands here, so a page without
                // UDC data fails the parse.
                if (index < 0)
                {
                    throw new Exception("データの先頭である<UDC>\\r\\nが見つかりません。");
                }
                index += "<UDC>".Length;
                int endIndex = unescaped.IndexOf("</UDC>", index);
                if (endIndex < index)
                {
                    throw new Exception("データの最後である</UDC>が見つかりません。");
                }
                string udcData = unescaped.Substring(index, endIndex - index);
                return udcData;
            }

            /// <summary>
            /// Replaces only ASCII 0-9 with full-width digits, one for one, so the length is kept:
            /// "0123" becomes "０１２３"; null or empty is returned unchanged.
            /// </summary>
            public static string ToWideNumberString(string s)
            {
                if (string.IsNullOrEmpty(s))
                {
                    return s;
                }
                s = s.Replace('0', '０');
                s = s.Replace('1', '１');
                s = s.Replace('2', '２');
                s = s.Replace('3', '３');
                s = s.Replace('4', '４');
                s = s.Replace('5', '５');
                s = s.Replace('6', '６');
                s = s.Replace('7', '７');
                s = s.Replace('8', '８');
                s = s.Replace('9', '９');
                return s;
            }

            /// <summary>
            /// Scans from the top and stops at the first line containing ┏, or after a 所有者一覧表 line.
            /// Each header value is filled only while still empty, matching the labels that
            /// ParseHeaderInfo writes. isWant means the previous line held SyoukaiNo values, so the
            /// next non-empty line is read as more numbers; a blank line or a timestamp, issue-date
            /// or limit line ends the run.
            /// </summary>
            private void ParseWantCondition()
            {
                bool isWant = false;
                string syoukaiNo = string.Empty;
                foreach (TJSCharString line in TjData.Text.Lines)
                {
                    string lstr = line.ToString();
                    // Trim also strips full-width spaces, so the six-space indent of continuation
                    // lines is gone before matching.
                    lstr = lstr.Trim();
                    if (lstr.IndexOf("┏") >= 0)
                    {
                        break;
                    }
                    if (string.IsNullOrEmpty(lstr))
                    {
                        isWant = false;
                        continue;
                    }
                    if (string.IsNullOrEmpty(TjData._p_ymdhms) && lstr.IndexOf("現在の情報です") >= 0)
                    {
                        isWant = false;
                        // Takes the text before the marker, applies ZenkakuToHankaku, removes '/',
                        // ':' and spaces, and appends "00" for seconds.
                        string tempYmdhms = lstr.Substring(0, lstr.IndexOf("現在の情報です"));
                        tempYmdhms = StringUtility.ZenkakuToHankaku(tempYmdhms).Replace("/", "");
                        tempYmdhms = tempYmdhms.Replace(":", "");
                        tempYmdhms = tempYmdhms.Replace(" ", "");
                        TjData._p_ymdhms = tempYmdhms + "00";
                    }
                    if (string.IsNullOrEmpty(TjData._syoukaiNoIssuedYMD) && lstr.IndexOf("発行年月日：") >= 0)
                    {
                        isWant = false;
                        string tempYmd = lstr.Substring(lstr.IndexOf("発行年月日：") + "発行年月日：".Length);
                        TjData._syoukaiNoIssuedYMD = StringUtility.ZenkakuToHankaku(tempYmd).Replace("/", "");
                    }
                    bool isSyoukaiNoLine = false;
                    if (string.IsNullOrEmpty(TjData._syoukaiNo) && lstr.IndexOf("照会番号　：") >= 0)
                    {
                        isWant = true;
                        isSyoukaiNoLine = true;
                        string tempSyoukaiNo = lstr.Substring(lstr.IndexOf("照会番号　：") + "照会番号　：".Length);
                        tempSyoukaiNo = StringUtility.ZenkakuToHankaku(tempSyoukaiNo);
                        // The three-space gap is replaced before single spaces so that an
                        // old-layout gap becomes one comma and not three: "A   B C" becomes
                        // "A,B,C".
                        tempSyoukaiNo = tempSyoukaiNo.Replace("   ", ",");
                        syoukaiNo = tempSyoukaiNo.Replace(" ", ",");
                    }
                    if (string.IsNullOrEmpty(TjData._syoukaiNoLimit) && lstr.IndexOf("照会番号の有効期間は発行年月日から") >= 0)
                    {
                        isWant = false;
                        string tempSyoukaiNoLimit = lstr.Substring(lstr.IndexOf("照会番号の有効期間は発行年月日から") + "照会番号の有効期間は発行年月日から".Length);
                        tempSyoukaiNoLimit = tempSyoukaiNoLimit.Replace("日間です。", "");
                        TjData._syoukaiNoLimit = StringUtility.ZenkakuToHankaku(tempSyoukaiNoLimit);
                    }
                    if(isSyoukaiNoLine==false)
                    {
                        if (isWant)
                        {
                            string nextSyoukaiNo = StringUtility.ZenkakuToHankaku(lstr);
                            nextSyoukaiNo = nextSyoukaiNo.Replace("   ", ",");
                            syoukaiNo += ("," + nextSyoukaiNo.Replace(" ", ","));//照会番号が複数行に渡る場合のため
                        }
                    }

                    // This check runs after the line's other fields are handled, and it also
                    // clears values set by ParsePrecondition before stopping.
                    if (lstr.IndexOf("所有者一覧表") >= 0)
                    {
                        //所有者一覧表の場合は照会番号の情報を持たないので、各データをリセットする。
                        syoukaiNo = string.Empty;
                        TjData._syoukaiNoLimit = string.Empty;
                        TjData._syoukaiNoIssuedYMD = string.Empty;
                        TjData._p_ymdhms = string.Empty;
                        break;
                    }
                }
                // Only a non-empty collection is stored, so an existing SyoukaiNo is never
                // overwritten, and finding one sets HasSyoukaiNo even when p_kind did not.
                if (!string.IsNullOrEmpty(syoukaiNo))
                {
                    TjData._syoukaiNo = syoukaiNo;
                    TjData.HasSyoukaiNo = true;
                }
            }
        }
        #endregion
    }
}
