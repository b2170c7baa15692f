/*
 * Extracts text from each page of a PDF by scanning the page's raw content stream byte by byte,
 * and produces one string with line-break markers and underline tags. CreateText opens the reader,
 * creates a BitmapCreator that tracks the current page and font and supplies CMaps, and passes
 * each page's bytes to ExtractTextFromPDFBytes. That scanner watches a sliding window for
 * operators, moves a pen position to place line breaks, underlines characters lying just above
 * line segments drawn outside text objects, and decodes two-byte string codes through the CMap.
 * Characters flagged by IsGaijiCode become escaped code tags, and their bitmap names are collected
 * for GaijiDatas.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.fonts.cmaps;
using Legal.Util.iText;

namespace Legal.Util.ToukiJouhouService
{
    public class PDFTextCreator
    {
        private string _pdfFile;
        /// <summary>
        /// Holds the result of the last Create; it stays null until Create has run, so TextData
        /// must be read after Create.
        /// </summary>
        private string _textdata;
        /// <summary>
        /// CMap for the font currently selected. It is replaced at the start of each page and
        /// whenever a font name token switches fonts, and PageCMap reads it during decoding. While
        /// it is null, every decoded code is written as a filled square.
        /// </summary>
        private CMap _cmap;
        /// <summary>
        /// Maps each flagged character code to the bitmap name obtained for it. Keys compare
        /// ignoring case, so codes differing only in hex letter case count once. CreateText clears
        /// it at the start of each run.
        /// </summary>
        private Dictionary<string, string> _gaijiDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Created in each CreateText on the open reader and disposed in its finally block; it
        /// carries the current page and font and supplies CMaps, font names, font codes and bitmap
        /// names.
        /// </summary>
        private BitmapCreator _bcreator;
        /// <summary>
        /// Null until Testing is first read; it then caches the result of the marker-file check for
        /// the life of this instance.
        /// </summary>
        private bool? _testing = null;
        /// <summary>
        /// Every window index below is written relative to this size, such as _numberOfCharsToKeep
        /// - 1 for the newest character.
        /// </summary>
        private static int _numberOfCharsToKeep = 300;      // text開始条件のindexを見つけるための文字数
        public PDFTextCreator(string pdfFile)
        {
            _pdfFile = pdfFile;
        }
        public void Create()
        {
            // Each call rereads the file and replaces both the text and the collected bitmap names
            // from any earlier call.
            _textdata = CreateText(_pdfFile);
        }

        public string TextData
        {
            get { return _textdata; }
        }

        public string[] GaijiDatas
        {
            get
            {
                // Builds a new array from the dictionary values on each read, one bitmap name per
                // distinct code, so callers get a snapshot.
                List<string> gaijiList = new List<string>(_gaijiDic.Values);
                return gaijiList.ToArray();
            }
        }

        /// <summary>
        /// /////////////////// プロパティ
        /// </summary>
        private CMap PageCMap
        {
            get { return _cmap; }
        }
        private BitmapCreator BCreator
        {
            get { return _bcreator; }
        }

        private bool Testing
        {
            get
            {
                // Only the first read touches the file system; later reads return the cached flag.
                if (!_testing.HasValue)
                {
                    // The marker path starts from the drive of the system directory, taken as its
                    // first two characters, such as "C:" from "C:\Windows\system32".
                    string testfile = Environment.SystemDirectory.Substring(0,2) + @"\Legal\LTAppTestMode";
                    if (System.IO.File.Exists(testfile))
                    {
                        _testing = true;
                    }
                    else
                    {
                        _testing = false;
                    }
                }
                return _testing.Value;
            }
        }
        //
        // Model internal methods
        //

        private string CreateText(string pdfFilePath)
        {
            PdfReader reader              = null;
            string allPageString          = string.Empty;
            // Clearing here keeps codes found by an earlier Create out of this run's list.
            _gaijiDic.Clear();
            try
            {
                reader = new PdfReader(pdfFilePath);
                _bcreator = new BitmapCreator(reader);

                for (int pageCount = 1; pageCount <= reader.NumberOfPages; pageCount++)
                {
                    // The page must be set before GetCurrentCMap so that the CMap comes from this
                    // page's fonts.
                    _bcreator.CurrentPage = pageCount;

                    // ページごとのフォントを得る
                    _cmap = _bcreator.GetCurrentCMap();
                    
                    // ページごとに実行する
                    byte[] ctBytes = reader.GetPageContent(pageCount);
                    // Page results are joined with no separator; line-break markers come only from
                    // operators inside each stream.
                    string textData = this.ExtractTextFromPDFBytes(ctBytes);

                    // テキストデータをバッファリングする
                    allPageString += textData;
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                this.BCreator.Dispose();
            }
            return allPageString;
        }

        /// <summary>
        /// ピックアップしたフォント情報からテキストデータを作り出す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string ExtractTextFromPDFBytes(byte[] input)
        {
            // A missing or empty content stream yields an empty string for that page.
            if (input == null || input.Length == 0) return "";

            string resultString = "";
            // True between a BT and the following ET; only then are strings decoded and
            // positioning operators read.
            bool inTextObject = false;
            // Collects the two bytes of one character code. secondByteCounter is not reset at a
            // closing parenthesis, so an odd trailing byte pairs with the first byte of the next
            // string.
            byte[] secondByte = new byte[2];
            int secondByteCounter = 0;
            // Line segments built from m/l operator pairs found outside text objects, kept in
            // stream order; IsLinePosision checks them for underlining.
            PDFLines lines = new PDFLines();
            // True after an m operator until its l, so the next l completes the last added
            // segment.
            bool isLine = false;
            // startPos is the current pen position and startPos2 the line origin the pen returns
            // to on a line break; both are set back to null at each BT.
            PDFCoordinate startPos = null;
            PDFCoordinate startPos2 = null;
            // Per-glyph advance used until a Tf sets the size; after "12 Tf", each decoded
            // character moves X by 12.
            decimal fontsize = 0.98m;

            bool inTokenString = false;
            bool isBackslash = false;
            // 0 outside a literal string, 1 inside one opened by an unescaped '('.
            int tokenCount = 0;
            // Sliding window of the last 300 characters read, with the newest at the last index.
            // Filling it with spaces first lets the boundary checks see whitespace before the
            // first operator in the stream.
            char[] bookmarks = new char[_numberOfCharsToKeep];      // 文字数は適当に大きめにしとく
            for (int nn= 0; nn< _numberOfCharsToKeep;nn++)
            {
                bookmarks[nn] = ' ';
            }
            for (int inputPointer = 0; inputPointer < input.Length; inputPointer++)
            {
                // Each byte is taken as one char; multi-byte character codes are rebuilt later in
                // secondByte.
                char next = (char)input[inputPointer];

                // Here the window still ends at the previous byte, because next is shifted in only
                // at the end of the loop. An operator is matched once the whitespace after it has
                // arrived, and operators are only looked for while no string is open.
                if (inTextObject)
                {
                    // ================================================
                    // テキストオブジェクト部分のみ処理する
                    // ================================================
                    if (tokenCount == 0)
                    {
                        // テキスト位置取り
                        if (CheckToken(new string[] { "TD", "Td"}, bookmarks))
                        {
                            // A Td whose operands cannot be parsed, such as one with fewer than
                            // two numbers before it, is ignored by the catch below.
                            try
                            {
                                // Start index 295 is the last character before the whitespace, Td,
                                // whitespace found at indexes 296 to 299. For "BT 72 700 Td " the
                                // backward scan yields " 72 700", so X is 72 and Y is 700.
                                PDFCoordinate crd = PDFCoordinate.CreateStringDataRev(bookmarks, _numberOfCharsToKeep - 5);
                                // The first Td in a text object fixes the line origin; startPos is
                                // a separate object so moving the pen leaves startPos2 unchanged.
                                if (startPos == null)
                                {
                                    startPos2 = crd;
                                    startPos = new PDFCoordinate();
                                    startPos.X = startPos2.X;
                                    startPos.Y = startPos2.Y;
                                }
                                else
                                {
                                    // Only a downward move (negative Y offset) starts a new line,
                                    // appending the verbatim text backslash-r backslash-n rather
                                    // than control characters; a move with zero or positive Y
                                    // leaves the pen where it is.
                                    if (0 > crd.Y)
                                    {
                                        // ここで改行
                                        resultString += @"\r\n";
                                        startPos.X = startPos2.X;                // 行初めに戻る
                                        // Y accumulates the offset: from Y 700, "0 -14 Td" moves
                                        // the pen to 686, while X returns to the origin's X.
                                        startPos.Y += crd.Y;
                                    }
                                }
                            }
                            catch
                            {
                                // DO NOTHING
                            }
                        }
                        else if (CheckToken(new string[] { "'", "T*", "\"" }, bookmarks))
                        {
                            // ここで改行
                            resultString += @"\r\n";
                            // A T* before any Td starts both the pen and the origin at 0,0.
                            if (startPos == null)
                            {
                                startPos2 = new PDFCoordinate();
                                startPos = new PDFCoordinate();
                            }
                            startPos.X = startPos2.X;                // 行初めに戻る
                            // T* steps the pen down by the current font size.
                            startPos.Y -= fontsize;
                        }
                        else if (CheckToken(new string[] { "Tj" }, bookmarks))
                        {
                            // DO NOTHING
                        }
                        else if (CheckToken(new string[] { "Tf" }, bookmarks))
                        {
                            // フォントサイズの取得
                            fontsize = PDFCoordinate.CreateNumberData(bookmarks, _numberOfCharsToKeep - 5);
                        }
                        else
                        {
                            // フォント名を取得する
                            string fontName = CheckFontToken(BCreator.FontNames, bookmarks);
                            // Any other whitespace-bounded text equal to one of the font names
                            // switches font, whether or not a Tf follows it.
                            if (!string.IsNullOrEmpty(fontName))
                            {
                                //フォントの切り替えを検出
                                if (BCreator.CurrentFont != fontName)
                                {
                                    //フォントが切り替わった
                                    BCreator.CurrentFont = fontName;
                                    // Reloading the CMap here makes the following string bytes
                                    // decode with the newly selected font.
                                    _cmap = _bcreator.GetCurrentCMap();
                                }
                            }
                        }
                    }
                    // ET ends the text object; the pen keeps its value until the next BT clears
                    // it.
                    if (tokenCount == 0 && CheckToken(new string[] { "ET" }, bookmarks))
                    {
                        inTextObject = false;
                    }
                    // ================================================
                    // Text抽出処理
                    // ================================================
                    else if (next == '('
                        && tokenCount == 0
                        && !isBackslash)
                    {
                        // Because isBackslash is checked, an escaped parenthesis never opens or
                        // closes a string, and a '(' inside an open string is stored as a byte
                        // instead.
                        tokenCount = 1;
                    }
                    // ========================================================
                    else if (next == ')'
                        && tokenCount == 1
                        && !isBackslash)
                    {
                        tokenCount = 0;
                    }
                    // =======================================================
                    else if (tokenCount == 1)
                    {
                        if (next == '\\'
                            && !isBackslash)
                        {
                            // The backslash itself is not stored; the byte after it decides what
                            // is written.
                            isBackslash = true;
                        }
                        else
                        {
                            if (isBackslash)
                            {
                                // Named escapes map to their control or parenthesis bytes, for
                                // example \n to 0x0a and \( to 0x28.
                                switch (next)
                                {
                                    case 'n':
                                        secondByte[secondByteCounter++] = 0x0a;
                                        break;
                                    case 'r':
                                        secondByte[secondByteCounter++] = 0x0d;
                                        break;
                                    case 't':
                                        secondByte[secondByteCounter++] = 0x09;
                                        break;
                                    case 'f':
                                        secondByte[secondByteCounter++] = 0x0c;
                                        break;
                                    case '(':
                                        secondByte[secondByteCounter++] = 0x28;
                                        break;
                                    case ')':
                                        secondByte[secondByteCounter++] = 0x29;
                                        break;
                                    case 'b':
                                        secondByte[secondByteCounter++] = 0x08;
                                        break;
                                    // One to three octal digits give a single byte.
                                    case '0': case '1': case '2': case '3':
                                    case '4': case '5': case '6': case '7':
                                        // An escape such as \101 gives 1*64 + 0*8 + 1 = 65. The
                                        // extra digits are consumed by advancing inputPointer
                                        // directly, so they never enter the window.
                                        int oct = next - '0';
                                        for (int k = 0; k < 2 && inputPointer + 1 < input.Length && input[inputPointer + 1] >= '0' && input[inputPointer + 1] <= '7'; k++)
                                        {
                                            oct = oct * 8 + (input[++inputPointer] - '0');
                                        }
                                        // A value above 255, as from \777 (511), keeps only its
                                        // low byte through the cast, giving 255.
                                        secondByte[secondByteCounter++] = (byte)oct;
                                        break;
                                    // Any other escaped byte, including a backslash, is
                                    // stored unchanged.
                                    default:
                                        secondByte[secondByteCounter++] = input[inputPointer];
                                        break;
                                }
                            }
                            else
                            {
                                // Unescaped bytes inside a string are stored as read.
                                secondByte[secondByteCounter++] = input[inputPointer];
                            }
                            // Every two stored bytes form one code looked up in the CMap in the
                            // order they were read.
                            if (secondByteCounter == 2)
                            {
                                string text = PageCMap != null ? PageCMap.Lookup(secondByte,0,2) : null;
                                if (text == null)
                                {
                                    // Codes missing from the CMap, or in a font without one, are
                                    // shown as a filled square.
                                    text = "■";
                                }

                                // A nonzero result (1, 2 or 3) marks the character for special
                                // handling, and the same value is put into the font code request.
                                int isGaiji = IsGaijiCode(text[0]);
                                if (isGaiji != 0)
                                {
                                    //====================================================
                                    try
                                    {
                                        // For a private-use character (result 1) the request key
                                        // is "11"; results 2 and 3 give "12" and "13".
                                        string gcode = BCreator.GetCurrentFontCode("1" + isGaiji.ToString());
                                        // The code joins the font code with the character's
                                        // four-digit hex value, so for U+E001 it ends in "E001".
                                        string gaijiCode = gcode + ((int)text[0]).ToString("X4");
                                        // kanjiData records the raw code bytes, for example 0x12
                                        // and 0xAB give "100012AB".
                                        string kanjiData = string.Format("1000{0:X2}{1:X2}", (int)secondByte[0], (int)secondByte[1]);
                                        // The character is written as a tag around the code, with
                                        // &lt; and &gt; kept as literal entity text.
                                        text = "&lt;" + gaijiCode + "&gt;";
                                        // Only a code's first successful occurrence requests a
                                        // bitmap; later occurrences reuse the tag without another
                                        // request.
                                        if (!_gaijiDic.ContainsKey(gaijiCode))
                                        {
                                            // In test mode each new code is appended, with its raw
                                            // bytes, to a log file.
                                            if (Testing)
                                            {
                                                File.AppendAllText(@"c:\legal\CodeCheck.txt", kanjiData + "=" + gaijiCode + "\r\n");
                                            }
                                            string bitmapName = BCreator.GetFenrobexGaijiString(gaijiCode,kanjiData);
                                            // An empty bitmap name keeps the code out of the
                                            // dictionary, so a later occurrence asks again, and
                                            // this occurrence prints as a filled square.
                                            if (string.IsNullOrEmpty(bitmapName))
                                            {
                                                text = "■";
                                            }
                                            else
                                            {
                                                _gaijiDic.Add(gaijiCode, bitmapName);
                                            }
                                        }

                                    }
                                    catch
                                    {
                                        // Any exception from the font code or bitmap calls also
                                        // falls back to the filled square.
                                        text = "■";
                                    }
                                    //====================================================
                                }

                                // Text that appears before any positioning operator is placed at
                                // 0,0.
                                if (startPos == null)
                                {
                                    startPos2 = new PDFCoordinate();
                                    startPos = new PDFCoordinate();
                                }
                                // A character is underlined when a segment starts at exactly its X
                                // and at most 2 units below its Y; see IsLinePosision.
                                if (lines.IsLinePosision(startPos))
                                {
                                    // Each character is wrapped on its own, so an underlined word
                                    // gets one tag pair per character.
                                    resultString = resultString + @"&lt;U&gt;" + text + @"&lt;/U&gt;";
                                }
                                else
                                {
                                    resultString += (text);
                                }
                                // Glyphs are treated as one font size wide; this advance is what
                                // lets later characters line up with segment start points.
                                startPos.X += fontsize;
                                secondByteCounter = 0;
                            }
                            // Cleared only after a byte is stored, so an escape always covers
                            // exactly the next byte.
                            isBackslash = false;
                        }
                    }
                }
                else if (CheckOneToken(new string[] { "m" },bookmarks))
                {
                    // Outside text objects an m starts a segment. A repeated m before any l reuses
                    // the last segment and only moves its start.
                    PDFLine ln;
                    if (isLine)
                    {
                        ln = lines[lines.Count - 1];
                    }
                    else
                    {
                        ln = new PDFLine();
                        lines.Add(ln);
                    }
                    try
                    {
                        // Index 296 is the last operand character before the whitespace, m,
                        // whitespace at 297 to 299, so "100 200 m " gives Start 100,200.
                        ln.Start = PDFCoordinate.CreateStringDataRev(bookmarks, _numberOfCharsToKeep-4);
                        isLine = true;
                    }
                    catch
                    {
                        // A start that fails to parse drops the segment, and the scanner waits for
                        // the next m.
                        lines.Remove(ln);
                        isLine = false;
                    }
                }
                else if (isLine)
                {
                    // Only the first l after a successful m is read, so one segment is kept per m;
                    // further l operators in the same path are passed over.
                    if (CheckOneToken(new string[] { "l" }, bookmarks))
                    {
                        PDFLine ln = lines[lines.Count - 1];
                        try
                        {
                            ln.End = PDFCoordinate.CreateStringDataRev(bookmarks, _numberOfCharsToKeep - 4);
                        }
                        catch
                        {
                            // End is stored on the segment, but IsLinePosision compares only
                            // Start.
                            lines.Remove(ln);
                        }

                        isLine = false;
                    }
                }

                // ================================================
                // Token抽出
                // ================================================

                // TOKEN文字配列を左に１文字ずらす
                for (int nn = 0; nn < _numberOfCharsToKeep-1; nn++)
                {
                    // Shifting 299 entries per byte keeps the window's end at fixed indexes, which
                    // every token check depends on.
                    bookmarks[nn] = bookmarks[nn + 1];
                }
                bookmarks[_numberOfCharsToKeep - 1] = next;
                if (!inTextObject)
                {
                    // BT is tested after next enters the window, unlike the checks above, so text
                    // mode applies from the next byte on.
                    if (CheckToken(new string[] { "BT" },bookmarks))
                    {
                        inTextObject = true;
                        // Each text object starts with no pen position, so its first Td sets a
                        // fresh line origin.
                        startPos = null;
                        startPos2 = null;
                    }
                }
            }
            return resultString;
        }

        /// <summary>
        /// Decimal X/Y pair used for the pen position and for segment ends; its static helpers read
        /// operand text backwards out of the window.
        /// </summary>
        private class PDFCoordinate
        {
            public PDFCoordinate()
            {
            }

            /// <summary>
            /// Expects "x y" separated by spaces. Empty parts from extra spaces are ignored.
            /// </summary>
            public PDFCoordinate(string data)
            {
                // Only the first two numbers are used. Fewer than two parts, or a part that is not
                // a number, throws, and the callers' catch blocks absorb it; decimal.Parse follows
                // the current culture.
                string[] nums = data.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                X = decimal.Parse(nums[0]);
                Y = decimal.Parse(nums[1]);
            }
            public decimal X
            {
                get;
                set;
            }
            public decimal Y
            {
                get;
                set;
            }
            public static PDFCoordinate CreateStringDataRev(char[] buffer, int start)
            {
                string coordinateString = string.Empty;
                // Walks backwards from start while characters are digits, '.', '-' or spaces,
                // prepending each; a newline or any other character ends the operand text. From
                // the last digit of "BT 72 700 Td" it collects " 72 700".
                for (int nn = start; nn >= 0; nn--)
                {
                    char cc = buffer[nn];
                    if ((cc < '0' || '9' < cc)
                        && (cc != '.' && cc != '-' && cc != ' '))
                    {
                        break;
                    }
                    coordinateString = cc.ToString() + coordinateString;
                }
                return new PDFCoordinate(coordinateString);
            }
            public static decimal CreateNumberData(char[] buffer, int start)
            {
                string coordinateString = string.Empty;
                // The same backward scan without spaces, so only the single number right before
                // the operator is read: "/F1 12 Tf " gives 12. An empty scan makes decimal.Parse
                // throw.
                for (int nn = start; nn >= 0; nn--)
                {
                    char cc = buffer[nn];
                    if ((cc < '0' || '9' < cc)
                        && (cc != '.' && cc != '-' ))
                    {
                        break;
                    }
                    coordinateString = cc.ToString() + coordinateString;
                }
                return decimal.Parse(coordinateString);
            }
        }

        /// <summary>
        /// One segment from an m/l pair: Start is set at m and End at l.
        /// </summary>
        private class PDFLine
        {
            public PDFCoordinate Start
            {
                get;
                set;
            }

            public PDFCoordinate End
            {
                get;
                set;
            }
        }
        private class PDFLines : List<PDFLine>
        {
            public bool IsLinePosision(PDFCoordinate pos)
            {
                // Segments are checked in stream order. One counts when its start Y is at or below
                // pos.Y by less than 2 and its start X equals pos.X exactly: a pen at 100,500
                // matches a segment starting at 100,498.5. The loop stops at the first segment
                // lying 2 or more below the pen, so segments after it are not checked.
                foreach (PDFLine ln in this)
                {
                    decimal dis = pos.Y - ln.Start.Y;
                    if (0 <= dis && dis < 2.0m)
                    {
                        if (ln.Start.X == pos.X)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (pos.Y > ln.Start.Y)
                        {
                            break;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 1固有名称
        /// 2JISコードから機種依存文字と判断
        /// 3固有名+JIS
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static int IsGaijiCode(char c)
        {
            // 固有名称
            if (0xE000 <= c && c <= 0xF8ff)
            {
                // U+E000 to U+F8FF is the Unicode Private Use Area; every character there returns
                // 1 without a Shift_JIS lookup.
                return 1;
            }
            int shiftJisCode = ToShiftJisCode(c);
            if (shiftJisCode == -1)
            {
                // Result 2 means the character converted to a single Shift_JIS byte although its
                // UTF-16 high byte was neither 0x00 nor 0xFF.
                return 2;
            }
            // The listed two-byte codes return 3; every other code, including single-byte results,
            // returns 0.
            switch(shiftJisCode)
            {
                case 0x88A7:
                case 0x88B0:
                case 0x88B9:
                case 0x88EC:
                case 0x88EF:
                case 0x88F1:
                case 0x88FA:
                case 0x8949:
                case 0x8958:
                case 0x895C:
                case 0x8961:
                case 0x89A6:
                case 0x89DE:
                case 0x89E5:
                case 0x89F4:
                case 0x89F8:
                case 0x8A41:
                case 0x8A49:
                case 0x8A8B:
                case 0x8A93:
                case 0x8A98:
                case 0x8ACB:
                case 0x8AE3:
                case 0x8B4A:
                case 0x8B5F:
                case 0x8B82:
                case 0x8B84:
                case 0x8B88:
                case 0x8BA8:
                case 0x8BC0:
                case 0x8BCD:
                case 0x8BF2:
                case 0x8BF9:
                case 0x8BFB:
                case 0x8C48:
                case 0x8C56:
                case 0x8C84:
                case 0x8C91:
                case 0x8C9E:
                case 0x8CA1:
                case 0x8CAE:
                case 0x8CBF:
                case 0x8D4A:
                case 0x8D5B:
                case 0x8D70:
                case 0x8D94:
                case 0x8D99:
                case 0x8DB3:
                case 0x8DE5:
                case 0x8E46:
                case 0x8E49:
                case 0x8E4B:
                case 0x8E4C:
                case 0x8E60:
                case 0x8EDB:
                case 0x8EDC:
                case 0x8F55:
                case 0x8F7C:
                case 0x8F92:
                case 0x8F93:
                case 0x8FA3:
                case 0x8FE2:
                case 0x8FF1:
                case 0x9049:
                case 0x9075:
                case 0x9080:
                case 0x90A0:
                case 0x90EF:
                case 0x90F7:
                case 0x90F8:
                case 0x90FA:
                case 0x90FB:
                case 0x9146:
                case 0x9158:
                case 0x916B:
                case 0x91B5:
                case 0x91BB:
                case 0x91DA:
                case 0x91FB:
                case 0x9248:
                case 0x924D:
                case 0x9256:
                case 0x9290:
                case 0x9295:
                case 0x92BB:
                case 0x92C6:
                case 0x92C8:
                case 0x92D2:
                case 0x92F0:
                case 0x9341:
                case 0x9346:
                case 0x934D:
                case 0x9365:
                case 0x9367:
                case 0x936A:
                case 0x9371:
                case 0x93D2:
                case 0x93D9:
                case 0x93E4:
                case 0x93E5:
                case 0x93E8:
                case 0x9448:
                case 0x9476:
                case 0x9487:
                case 0x9489:
                case 0x949D:
                case 0x94A2:
                case 0x94BE:
                case 0x94D2:
                case 0x94EE:
                case 0x94F3:
                case 0x9542:
                case 0x954E:
                case 0x9554:
                case 0x955E:
                case 0x955F:
                case 0x956D:
                case 0x9580:
                case 0x95C1:
                case 0x95CB:
                case 0x95CC:
                case 0x95D1:
                case 0x95D8:
                case 0x95DA:
                case 0x95F7:
                case 0x9648:
                case 0x9690:
                case 0x9698:
                case 0x96D7:
                case 0x96DD:
                case 0x96E0:
                case 0x96EA:
                case 0x96F8:
                case 0x96FA:
                case 0x9751:
                case 0x97F8:
                case 0x97F9:
                case 0x97FA:
                case 0x9850:
                case 0x996C:
                case 0x99D5:
                case 0x99F9:
                case 0x9A7D:
                case 0x9A93:
                case 0x9C70:
                case 0x9D47:
                case 0x9E99:
                case 0x9EF2:
                case 0xE0C2:
                case 0xE150:
                case 0xE153:
                case 0xE175:
                case 0xE24D:
                case 0xE27D:
                case 0xE2A5:
                case 0xE2BE:
                case 0xE446:
                case 0xE47A:
                case 0xE48A:
                case 0xE569:
                case 0xE587:
                case 0xE5A2:
                case 0xE662:
                case 0xE8C9:
                case 0xE8D5:
                case 0xE978:
                case 0xE9EB:
                    return 3;
                default:
                    return 0;
            }
        }

        private static int ToShiftJisCode(char unicodeChar)
        {
            // Encoding.Unicode is UTF-16 little-endian, so srcData[1] holds the high byte of the
            // char.
            Encoding uni = Encoding.Unicode;
            byte[] srcData = uni.GetBytes(Convert.ToString(unicodeChar));
            // 以下 Sjis に変換
            Encoding sjis = Encoding.GetEncoding("shift_jis");
            byte[] dstData = Encoding.Convert(uni, sjis, srcData);

            // A one-byte result keeps its byte when the char's high byte is 0x00 or 0xFF, for
            // example 'A' gives 0x41; any other one-byte result returns -1.
            if (1 == dstData.Length && srcData[1] == 0x00)
            {
                return (int)dstData[0];
            }
            else if (1 == dstData.Length && srcData[1] == 0xff)
            {
                return (int)dstData[0];
            }
            else if (1 == dstData.Length && srcData[1] != 0x00)
            {
                return -1;
            }

            // Reversing lets BitConverter, on a little-endian machine, read the lead byte as the
            // high byte: bytes 0x88 0x9F give 0x889F.
            Array.Reverse(dstData);
            return BitConverter.ToUInt16(dstData, 0);
        }

        /// <summary>
        /// Matches a two-letter operator ending just before the newest window character: indexes
        /// 297 and 298 hold the operator, and 296 and 299 must each be a space, CR or LF, so " Td "
        /// matches "Td". Entries shorter than two characters are skipped.
        /// </summary>
        private bool CheckToken(string[] tokens, char[] recent)
        {
            //TD/Td/'/T*/"/TJ/Tj/TL/Tf/BT/ET
            foreach (string token in tokens)
            {
                if (token.Length >= 2
                    && recent[_numberOfCharsToKeep - 3] == token[0] && recent[_numberOfCharsToKeep - 2] == token[1])
                {
                    // token = "TJ"/"TL"
                    if (recent[_numberOfCharsToKeep - 1] == ' ' || recent[_numberOfCharsToKeep - 1] == '\r' || recent[_numberOfCharsToKeep - 1] == '\n')
                    {
                        if (recent[_numberOfCharsToKeep - 4] == ' ' || recent[_numberOfCharsToKeep - 4] == '\r' || recent[_numberOfCharsToKeep - 4] == '\n')
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// ' / m / l
        /// </summary>
        /// <param name="tokens"></param>
        /// <param name="recent"></param>
        /// <returns></returns>
        private bool CheckOneToken(string[] tokens, char[] recent)
        {
            // A one-letter operator sits at index 298 with a space, CR or LF at 297 and 299, so a
            // window ending in " m " matches "m". Only the first character of each entry is
            // compared.
            foreach (string token in tokens)
            {
                if (recent[_numberOfCharsToKeep - 2] == token[0])
                {
                    // token = "m"/"l"
                    if (recent[_numberOfCharsToKeep - 1] == ' ' || recent[_numberOfCharsToKeep - 1] == '\r' || recent[_numberOfCharsToKeep - 1] == '\n')
                    {
                        if (recent[_numberOfCharsToKeep - 3] == ' ' || recent[_numberOfCharsToKeep - 3] == '\r' || recent[_numberOfCharsToKeep - 3] == '\n')
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tf
        /// </summary>
        /// <param name="tokens"></param>
        /// <param name="recent"></param>
        /// <returns></returns>
        private string CheckFontToken(string[] tokens, char[] recent)
        {
            // For a name of length n, the characters at indexes 299-n to 298 must equal the name,
            // with whitespace at 298-n and 299; a three-character name is read from 296 to 298.
            // The first listed name that matches is returned, otherwise an empty string.
            foreach (string token in tokens)
            {
                if (recent[_numberOfCharsToKeep - 1] == ' ' || recent[_numberOfCharsToKeep - 1] == '\r' || recent[_numberOfCharsToKeep - 1] == '\n')
                {
                    if (recent[_numberOfCharsToKeep - (token.Length + 2)] == ' ' || recent[_numberOfCharsToKeep - (token.Length + 2)] == '\r' || recent[_numberOfCharsToKeep - (token.Length + 2)] == '\n')
                    {
                        string fontname = new string(recent, _numberOfCharsToKeep - (token.Length + 1), token.Length);
                        if (fontname == token)
                        {
                            // token = リストの文字列
                            return token;
                        }
                    }
                }
            }
            return string.Empty;
        }

    }
}
