/*
 * Scans a string one UTF-16 char at a time under four rule sets, adds each rejected char to a list
 * the caller supplies, and returns true if any char was rejected. The first step of every check
 * rejects surrogate halves. The XML and attachment-name checks then look the char up in their deny
 * table. After that, the char must convert to JIS X 0208 through ConvertToJIS, with exceptions for
 * circled ①–④ when isFudosan is true and per-check exemptions for basic Latin, halfwidth katakana
 * or the fullwidth minus. Because a deny-table test comes before conversion, a listed char is
 * rejected even if it could be converted. The list is only ever appended to, so the result is
 * accurate only when the caller passes an empty list.
 */
using System;
using System.Collections.Generic;

namespace Legal.FENROBEX.Tokinet.DataModel.CharCheck
{
    class FenrobexCharChecker
    {
        public static Boolean CheckShinseishaJusho(String value, bool isFudosan, List<Char> typeECSList)
        {
            Boolean isNg = false;
            // Each half of a surrogate pair is tested separately, so one supplementary character
            // such as an emoji adds two entries to the list.
            foreach (char ch in value.ToCharArray())
            {
                if (Char.IsSurrogate(ch))
                {//サロゲートペアは使用不可
                    typeECSList.Add(ch);
                    isNg = true;
                }
                else if (!FenrobexCharChecker.ConvertToJIS(ch).HasValue)
                {//UnicodeをJISX0208に変換できるか判定する。
                    // This inner test is reached only when conversion failed; with isFudosan true,
                    // U+2460–U+2463 are let through here.
                    if (!isFudosan || !IsMaruSuji(ch))
                    { // 不動産登記の場合、丸数字の時はJISX0208に変換できなくてもOK
                        // Only the fullwidth minus is exempted for applicant and billing
                        // addresses. There is no basic Latin exemption, so an ASCII char that
                        // fails conversion is rejected.
                        if (!IsMainasu(ch))
                        { //申請人・請求先場合はマイナス場合はチェックしない
                            typeECSList.Add(ch);
                            isNg = true;
                        }
                    }

                }
            }
            return isNg;
        }

        public static Boolean CheckShinseisho(String value, bool isFudosan, List<Char> typeECSList)
        {
            Boolean isNg = false;
            foreach (Char ch in value.ToCharArray())
            {
                if (Char.IsSurrogate(ch))
                {//サロゲートペアは使用不可
                    typeECSList.Add(ch);
                    isNg = true;
                }
                else if (FenrobexCharChecker.IsDenyCharYoshiki(ch))
                {//様式では、使用不可Chart存在したら、NG
                    // The wave dash, double vertical line and minus sign are rejected here even if
                    // ConvertToJIS could map them.
                    typeECSList.Add(ch);
                    isNg = true;
                }
                else if (!FenrobexCharChecker.ConvertToJIS(ch).HasValue)
                {//UnicodeをJISX0208に変換できるか判定する。
                    if (!isFudosan || !IsMaruSuji(ch))
                    { // 不動産登記の場合、丸数字の時はJISX0208に変換できなくてもOK
                        // Example: 'A' (0x41), halfwidth 'ｱ' (U+FF71) and U+FF0D all pass even
                        // when conversion fails, while a tab (0x09) that fails conversion is
                        // rejected because it lies outside IsBasicLatin's range.
                        if (!FenrobexCharChecker.IsBasicLatin(ch) && !FenrobexCharChecker.IsHankakuKatakana(ch) && !FenrobexCharChecker.IsMainasu(ch))
                        { //30017はワイド文字非対応情報追加.Basic Latin範囲、半角カタカナ範囲とマイナス場合、チェックしない
                            typeECSList.Add(ch);
                            isNg = true;
                        }
                    }

                }
            }
            return isNg;
        }

        /// <summary>
        /// Example: for "a b-1.pdf" only the space is rejected by the deny table; '-' (0x2D) and
        /// '.' (0x2E) are not listed and are not rejected.
        /// </summary>
        public static Boolean CheckTempuFileName(String value, bool isFudosan, List<Char> typeECSList)
        {
            Boolean isNg = false;
            foreach (Char ch in value.ToCharArray())
            {
                if (Char.IsSurrogate(ch))
                {//サロゲートペアは使用不可
                    typeECSList.Add(ch);
                    isNg = true;
                }
                else if (FenrobexCharChecker.IsDenyCharTenpuFile(ch))
                {//添付ファイル名で、使用不可Chart存在したら、NG
                    typeECSList.Add(ch);
                    isNg = true;
                }
                else if (!FenrobexCharChecker.ConvertToJIS(ch).HasValue)
                {//UnicodeをJISX0208に変換できるか判定する。
                    if (!isFudosan || !IsMaruSuji(ch))
                    { // 不動産登記の場合、丸数字の時はJISX0208に変換できなくてもOK
                        // Unlike CheckShinseisho, halfwidth katakana and the fullwidth minus get
                        // no exemption in file names.
                        if (!FenrobexCharChecker.IsBasicLatin(ch))
                        { //30017はワイド文字非対応情報追加.Basic Latin範囲は、チェックしない
                            typeECSList.Add(ch);
                            isNg = true;
                        }
                    }
                }
            }
            return isNg;
        }

        /// <summary>
        /// This is the narrowest exemption set: apart from circled ①–④ under isFudosan, any char
        /// that ConvertToJIS cannot map is rejected, including plain ASCII.
        /// </summary>
        public static Boolean CheckWide(String value, bool isFudosan, List<Char> typeECSList)
        {
            Boolean isNg = false;
            foreach (char ch in value.ToCharArray())
            {
                if (Char.IsSurrogate(ch))
                {//サロゲートペアは使用不可
                    typeECSList.Add(ch);
                    isNg = true;
                }
                else if (!FenrobexCharChecker.ConvertToJIS(ch).HasValue)
                {//UnicodeをJISX0208に変換できるか判定する。
                    if (!isFudosan || !IsMaruSuji(ch))
                    { // 不動産登記の場合、丸数字の時はJISX0208に変換できなくてもOK
                        typeECSList.Add(ch);
                        isNg = true;
                    }

                }
            }
            return isNg;
        }

        //***************************************************************************
        // Unicodeをシフト JIS X 0208 (JIS1990) の 2 バイト表現に変換する
        //***************************************************************************
        public static int? ConvertToJIS(int unicode)
        {
            // A null result is treated by every check as meaning the char cannot be converted.
            return FenrobexJIS0208.ConvertToJIS(unicode);
        }

        //***************************************************************************
        // Unicode の Basic Latin範囲（  0000 - 007F ）判定
        //***************************************************************************
        public static bool IsBasicLatin(char c)
        {
            // Accepts printable ASCII from space to tilde, plus CR and LF; tab, other control
            // codes and DEL (0x7F) fall outside.
            if (c >= 0x20 && c <= 0x7E) return true;
            //復帰・改行許可
            if (c == 0xd || c == 0xa) return true;
            return false;
        }


        /// <summary>
        /// Only the keys, which are the Unicode code points, are consulted through ContainsKey.
        /// </summary>
        private static readonly Dictionary<int, int> denyCharsTenpuFile = new Dictionary<int, int>()
        {
            // 全角スペース , 全角ハイフン ,  波ダッシュ  ,  二重縦線  ,  マイナス記号  ,  セント ,ポンド,否定記号
            {0x3000,    0x2121},{0x2014,    0x213D},{0x2015,    0x213D},{0x301C,   0x2141}, {0x2016,    0x2142}, {0x2212,    0x215D}, { 0xA2, 0x2171 },{ 0xA3,0x2172 },{ 0xAC,0x224C },
            //半角スペース,半角ダブルクオート,半角#,半角%,半角&,半角',半角(,半角),半角*,半角+,半角,,半角/,半角:,半角;,半角<,半角=,半角>,半角?,半角¥,半角^,半角`,半角|,半角～
            {0x20,    0x20},{0x22,    0x22},{0x23,    0x23},{0x25,    0x25},{0x26,    0x26},{0x27,    0x27},{0x28,    0x28},{0x29,   0x29}, {0x2A,    0x2A}, { 0x2B,    0x2B }, { 0x2C,   0x2C}, { 0x2F,   0x2F}, { 0x3A,   0x3A }, { 0x3B,   0x3B }, { 0x3C,    0x3C }, { 0x3D,    0x3D }, { 0x3E,    0x3E },{ 0x3F,   0x3F },{ 0x5C,   0x5C },{ 0x5E,   0x5E},{ 0x60,    0x60},{ 0x7C,    0x7C },{ 0x7E,    0x7E} 
        };

        /// <summary>
        /// The keys here are also present in denyCharsTenpuFile, so these three chars are rejected
        /// by both the XML check and the file-name check.
        /// </summary>
        private static readonly Dictionary<int, int> denyCharsYoshiki = new Dictionary<int, int>()
        {
        //波ダッシュ  ,  二重縦線  ,  マイナス記号
            {0x301C,    0x2141}, {0x2016,    0x2142}, {0x2212,    0x215D},
        };

        private static Boolean IsDenyCharTenpuFile(Char c)
        {
            return denyCharsTenpuFile.ContainsKey((int)c);
        }

        public static Boolean IsDenyCharYoshiki(Char c)
        {
            return denyCharsYoshiki.ContainsKey((int)c);
        }

        //****************************************************************************
        // Unicode の半角カタカナ範囲（  FF61 - FF9F ）判定
        //****************************************************************************
        private static bool IsHankakuKatakana(char c)
        {
            // Covers U+FF61 to U+FF9F inclusive, the halfwidth katakana and punctuation block.
            if (c >= 0xFF61 && c <= 0xFF9F) return true;
            return false;
        }

        //***************************************************************************
        // マイナス判定
        //***************************************************************************
        public static bool IsMainasu(char c)
        {
            if (c == 0xFF0D) return true;
            return false;
        }

        //***************************************************************************
        // Unicode の丸数字範囲判定//（丸数字①、②、③、④の場合）
        //***************************************************************************
        private static bool IsMaruSuji(char c)
        {
            // Only ① through ④ (U+2460–U+2463) qualify, so ⑤ (U+2464) is still rejected when it
            // fails conversion.
            if (c >= 0x2460 && c <= 0x2463) return true;
            return false;
        }
    }
}
