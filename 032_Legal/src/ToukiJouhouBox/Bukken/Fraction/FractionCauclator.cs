/*
 * Parses, formats and computes land-share fractions held as numerator and denominator strings.
 * FC_FAnalysis normalizes the text (kanji numerals, full-width characters, separators, the word
 * 持分) and splits it into the two parts. FC_OperationFCalc parses them as Decimal and combines two
 * fractions, reducing them through yakubun, getGCM and getLCM. FC_getCurValueStr turns a result
 * back into 分の or slash text. Failures come back as a false return instead of an exception, and
 * FracStringUtil supplies the width conversion and Shift_JIS checks that the parsing relies on.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Legal.ToukiJouhouBox.Bukken.Fraction
{

    public class LegalFractionCalculator
    {
        /// <summary>
        /// Callers receive only the ILegalFractionCalculator interface; the concrete FracImpl is
        /// chosen here.
        /// </summary>
        public static ILegalFractionCalculator CreateInstance()
        {
            return new FracImpl();
        }
    }

    static class FracSupport
    {
        /// <summary>持分情報文字列の生成</summary>
        public static String FC_getCurValueStr(String strBunSi, String strBunBo, Boolean isLglFRACTION_FMT_Normal)
        {
            // Example: numerator 1 and denominator 3 give full-width 3分の1 in the normal format and
            // 1/3 otherwise. A denominator of exactly "1" prints the numerator alone in both
            // formats.
            if (isLglFRACTION_FMT_Normal)
            {
                if (strBunBo == "1")
                {
                    return strBunSi.StrConv(StringConvertType.Wide);
                }
                else
                {
                    return (strBunBo + "分の" + strBunSi).StrConv(StringConvertType.Wide);
                }
            }
            else
            {
                if (strBunBo == "1")
                {
                    return strBunSi;
                }
                else
                {
                    return strBunSi + "/" + strBunBo;
                }
            }
        }

        /// <summary>持分情報文字列の解析</summary>
        public static Boolean FC_FAnalysis(String strValue, out String strBunSi, out String strBunBo)
        {
            strBunSi = String.Empty;
            strBunBo = String.Empty;
            // Kanji and special numerals become ASCII first. Narrowing then makes full-width
            // digits and slashes half-width so the searches below find them. Spaces, tabs, commas
            // and 持分 are stripped.
            strValue = StrUtil_ConvGNEx(strValue).StrConv(StringConvertType.Nallow);
            strValue = strValue.Replace(" ", String.Empty);
            strValue = strValue.Replace("　", String.Empty);
            strValue = strValue.Replace("\t", String.Empty);
            strValue = strValue.Replace(",", String.Empty);
            strValue = strValue.Replace("、", String.Empty);
            strValue = strValue.Replace("，", String.Empty);
            strValue = strValue.Replace("持分", String.Empty);

            try
            {
                Int32 idx = strValue.IndexOf("/");
                // idx > 0 means a slash with something before it, so 1/2 gives numerator 1 and
                // denominator 2. A leading slash falls through to the other forms.
                if (idx > 0)
                {
                    strBunSi = strValue.Substring(0, idx);
                    strBunBo = strValue.Substring(idx + 1);
                }
                else
                {
                    idx = strValue.IndexOf("分の");
                    if (idx > 0)
                    {
                        // The 分の form is written denominator first: 2分の1 gives numerator 1 and
                        // denominator 2.
                        strBunSi = strValue.Substring(idx + 2); //「分の」部分の読み飛ばし
                        strBunBo = strValue.Substring(0, idx);
                    }
                    else
                    {
                        // With no separator the text is a whole number, stored as n over 1.
                        strBunSi = strValue;
                        strBunBo = "1";
                    }
                }

                Decimal dc;

                // Text that is not a plain decimal, such as 2千3百, goes through StrUtil_StrToNum
                // (2300 here). Any character it does not know throws, and the catch turns that
                // into false. The out values may already be partly set when false is returned.
                if (!Decimal.TryParse(strBunSi, out dc))
                {
                    dc = StrUtil_StrToNum(strBunSi);
                    strBunSi = dc.ToString();
                }
                if (!Decimal.TryParse(strBunBo, out dc))
                {
                    dc = StrUtil_StrToNum(strBunBo);
                    strBunBo = dc.ToString();
                }

                // An empty input also ends here, as 0 over 1, because StrUtil_StrToNum returns 0
                // for an empty string.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>持分情報の算出</summary>
        public static Boolean FC_OperationFCalc(
            ref String strBunSi1, ref String strBunBo1,
            String strBunSi2, String strBunBo2,
            String strOpe)
        {
            Boolean func = false;
            try
            {
                // Decimal.Parse uses the current culture and throws on bad text; the catch turns
                // that into false.
                Decimal decSi1 = Decimal.Parse(strBunSi1);
                Decimal decBo1 = Decimal.Parse(strBunBo1);
                Decimal decSi2 = Decimal.Parse(strBunSi2);
                Decimal decBo2 = Decimal.Parse(strBunBo2);

                switch (strOpe)
                {
                    // GCM, LCM and TB return before the zero-denominator checks and the reduction.
                    // GCM and LCM combine the two numerators only and keep the first denominator
                    // unchanged.
                    case "GCM":
                        decSi1 = getGCM(decSi1, decSi2);
                        strBunBo1 = decBo1.ToString();
                        strBunSi1 = decSi1.ToString();
                        return true;
                    case "LCM":
                        decSi1 = getLCM(decSi1, decSi2);
                        strBunBo1 = decBo1.ToString();
                        strBunSi1 = decSi1.ToString();
                        return true;
                    // TB rewrites the first fraction over the common denominator: 1/2 with 1/3
                    // gives 3/6.
                    case "TB":
                        Decimal decTemp;
                        decTemp = getLCM(decBo1, decBo2);
                        strBunBo1 = decTemp.ToString();
                        strBunSi1 = ((decTemp/decBo1) * decSi1).ToString();
                        return true;

                }

                //分数の逆数の場合、交換して通常の加減算、掛算に置き換える
                switch (strOpe)
                {
                    // Subtraction becomes addition of the negated second numerator, and division
                    // becomes multiplication by the swapped second fraction. Only + - * / reach
                    // the arithmetic below; any other operator string skips it and returns the
                    // first fraction reduced.
                    case "-":
                        decSi2 = -decSi2;
                        break;
                    case "+":
                        break;

                    case "/":
                        Decimal decTemp;
                        decTemp = decSi2;
                        decSi2 = decBo2;
                        decBo2 = decTemp;
                        break;

                    default:
                        break;
                }


                //分数の規約化（0チェック）
                if ((decBo1 == 0) || (decBo2 == 0))
                {
                    return false;
                }

                //分数の規約化　1番目
                if (yakubun(ref decSi1, ref decBo1) == false)
                {
                    return false;
                }

                //分数の規約化　2番目
                if (yakubun(ref decSi2, ref decBo2) == false)
                {
                    return false;
                }

                //実際の計算
                if ((strOpe == "+") || (strOpe == "-"))		// + -
                {
                    Decimal decMCM;
                    //分母について通分し、１番目の分子を計算
                    decMCM = getLCM(decBo1, decBo2);

                    if (decMCM == 0)
                    {
                        return false;
                    }

                    // Example: 1/2 + 1/3 uses LCM 6, giving (3×1 + 2×1)/6 = 5/6.
                    decSi1 = (decMCM / decBo1) * decSi1 + (decMCM / decBo2) * decSi2;
                    decBo1 = decMCM;

                }
                else if ((strOpe == "*") || (strOpe == "/"))	// * / ( 1/a × 1/b = 1/(ab) )
                {

                    //分子を約分する 
                    if (yakubun(ref decSi1, ref decBo2) == false)
                    {
                        return false;
                    }

                    if (yakubun(ref decSi2, ref decBo1) == false)
                    {
                        return false;
                    }

                    //掛け算
                    decSi1 = (decSi1 * decSi2);
                    decBo1 = (decBo1 * decBo2);

                }


                //分数の規約化
                if (yakubun(ref decSi1, ref decBo1) == false)
                {
                    return false;
                }

                strBunBo1 = decBo1.ToString();
                strBunSi1 = decSi1.ToString();

                func = true;
            }
            catch
            {
                func = false;
            }
            return func;
        }
        /// <summary>約分</summary>
        private static Boolean yakubun(ref Decimal varBunSi, ref Decimal varBunBo)
        {
            //分母が０はおかしい
            if (varBunBo == 0)
            {
                return false;
            }

            //分子が０の場合は分母を１にして処理する
            if (varBunSi == 0)
            {
                // A zero numerator normalizes to 0/1, so every zero result has the same form.
                varBunBo = 1;
                return true;
            }

            //最大公約数により約分
            Decimal ydecGCM = getGCM(varBunBo, varBunSi);

            // Example: 6/-4 has GCM 2, giving 3/-2, and the sign then moves up to give -3/2. If
            // getGCM returns 0, this division throws, and the callers' catch blocks turn that into
            // false.
            varBunSi = varBunSi / ydecGCM;
            varBunBo = varBunBo / ydecGCM;

            //分母のマイナスは削除する
            if (varBunBo < 0)
            {
                varBunBo = -varBunBo;
                varBunSi = -varBunSi;
            }

            return true;
        }
        /// <summary>最小公倍数の取得</summary>
        private static Decimal getLCM(Decimal varNum1, Decimal varNum2)
        {
            // LCM is computed as |a / gcd × b|, so 4 and 6 give 4/2×6 = 12. A zero GCM (one input
            // is zero or below 1) yields 0, which the addition path treats as failure.
            Decimal decResult = getGCM(varNum1, varNum2);
            if (decResult != 0)
            {
                return Math.Abs((varNum1 / decResult) * varNum2);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>最大公約数の取得</summary>
        private static Decimal getGCM(Decimal varNum1, Decimal varNum2)
        {
            try
            {
                // Inputs are made non-negative and truncated to integers, so fractional parts are
                // ignored, and Euclid's remainder loop runs with the larger value first. Example:
                // 12 and 8 leave remainder 4, then 8 and 4 leave 0, so the result is 4. A zero
                // input makes the division throw, and the catch returns 0.
                varNum1 = Math.Floor(Math.Abs(varNum1));
                varNum2 = Math.Floor(Math.Abs(varNum2));
                Decimal decRetu;

                if (varNum1 < varNum2)
                {
                    decRetu = varNum1;
                    varNum1 = varNum2;
                    varNum2 = decRetu;
                }

                while (true)
                {
                    decRetu = varNum1 - Math.Floor(varNum1 / varNum2) * varNum2;

                    if (decRetu == 0)
                    {
                        return varNum2;
                    }

                    varNum1 = varNum2;
                    varNum2 = decRetu;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>漢数字を算用数字に変更する</summary>
        private static String StrUtil_ConvGNEx(String strSrc)
        {
            // Each source character is paired by position with the target at the same index in the
            // combined arrays built below. The four source arrays and the four target arrays must
            // therefore stay equal in length and order. Only single-character digits, points and
            // dash-like marks are mapped here; unit characters such as 十, 百 and 万 are left for
            // StrUtil_StrToNum.
            Char[] cbefor = { '〇', '壱', '弐', '参', '四', '五', '六', '七', '八', '九', '一', '二', '三' };
            Char[] cafter = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '1', '2', '3' };
            Char[] cbkNum = { '\ue524', '\ue525', '\ue526', '\ue527', '\ue528', '\ue529', '\ue52a', '\ue52b', '\ue52c', '\ue52d', '\ue52e', '\ue52f', '\ue530', '\ue531' };
            Char[] caftNum = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.', '1', '2', '3' };
            Char[] ckakNum = { '\ue534', '\ue535', '\ue536', '\ue537', '\ue538', '\ue539', '\ue53a', '\ue53b', '\ue53c', '\ue53d', '\ue53e', '\ue53f', '\ue540', '\ue541' };
            Char[] caftKaknum = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.', '1', '2', '3' };
            Char[] ckans = { '．', '・', '‐', '－', '―', 'ー' };
            Char[] caftKanNum = { '.', '.', '-', '-', '-', '-' };

            Char[] cbofor = new Char[cbefor.Length + cbkNum.Length + ckakNum.Length + ckans.Length];
            Char[] cafter2 = new Char[cafter.Length + caftNum.Length + caftKaknum.Length + caftKanNum.Length];
            cbefor.CopyTo(cbofor, 0);
            cbkNum.CopyTo(cbofor, cbefor.Length);
            ckakNum.CopyTo(cbofor, cbefor.Length + cbkNum.Length);
            ckans.CopyTo(cbofor, cbefor.Length + cbkNum.Length + ckakNum.Length);

            cafter.CopyTo(cafter2, 0);
            caftNum.CopyTo(cafter2, cafter.Length);
            caftKaknum.CopyTo(cafter2, cafter.Length + caftNum.Length);
            caftKanNum.CopyTo(cafter2, cafter.Length + caftNum.Length + caftKaknum.Length);

            Int32 i1 = cbofor.Length;
            for (int j1 = 0; j1 < i1; j1++)
            {
                // Every target is ASCII and no source is, so a later replacement never changes the
                // result of an earlier one.
                strSrc = strSrc.Replace(cbofor[j1], cafter2[j1]);
            }

            return strSrc;
        }
        /// <summary>漢数字・算用数字の変換</summary>
        private static Decimal StrUtil_StrToNum(String strSrc)
        {
            // Reads a Japanese numeral left to right. Digit runs collect in strStock; 十/拾, 百 and 千
            // turn the pending run into decTemp1..3; and 万, 億, 兆 and 京 close a group into
            // decR2..decR5. A bare unit counts once, so 十 alone is 10. Example: 1万2千3百4 sets decR2
            // = 1, decTemp3 = 2000 and decTemp2 = 300, and the trailing 4 gives 10000 + 2000 + 300
            // + 4 = 12304.
            Char[] cSrc = strSrc.ToCharArray();
            Decimal decR2 = 0;
            Decimal decR3 = 0;
            Decimal decR4 = 0;
            Decimal decR5 = 0;
            Decimal decTemp1 = 0;
            Decimal decTemp2 = 0;
            Decimal decTemp3 = 0;
            Decimal decTemp8 = 0;

            String strStock = String.Empty;

            for (Int32 i = 0; i < cSrc.Length; i++)
            {
                if ("0123456789".IndexOf(cSrc[i]) >= 0)
                {
                    strStock += cSrc[i];
                }
                else
                {
                    switch (cSrc[i])
                    {
                        case '万':
                            decR2 = decTemp3 + decTemp2 + decTemp1 + (Decimal.TryParse(strStock, out decTemp8) ? decTemp8 : 0);
                            decTemp1 = decTemp2 = decTemp3 = 0;
                            strStock = String.Empty;
                            break;
                        case '億':
                            decR3 = decTemp3 + decTemp2 + decTemp1 + (Decimal.TryParse(strStock, out decTemp8) ? decTemp8 : 0);
                            decTemp1 = decTemp2 = decTemp3 = 0;
                            strStock = String.Empty;
                            break;
                        case '兆':
                            decR4 = decTemp3 + decTemp2 + decTemp1 + (Decimal.TryParse(strStock, out decTemp8) ? decTemp8 : 0);
                            decTemp1 = decTemp2 = decTemp3 = 0;
                            strStock = String.Empty;
                            break;
                        case '京':
                            decR5 = decTemp3 + decTemp2 + decTemp1 + (Decimal.TryParse(strStock, out decTemp8) ? decTemp8 : 0);
                            decTemp1 = decTemp2 = decTemp3 = 0;
                            strStock = String.Empty;
                            break;

                        case '拾':
                        case '十':
                            if (String.IsNullOrEmpty(strStock))
                            {
                                decTemp1 = 10;
                            }
                            else if (Decimal.TryParse(strStock, out decTemp8))
                            {
                                decTemp1 = decTemp8 * 10;
                            }
                            strStock = String.Empty;
                            break;

                        case '百':
                            if (String.IsNullOrEmpty(strStock))
                            {
                                decTemp2 = 100;
                            }
                            else if (Decimal.TryParse(strStock, out decTemp8))
                            {
                                decTemp2 = decTemp8 * 100;
                            }
                            strStock = String.Empty;
                            break;

                        case '千':
                            if (String.IsNullOrEmpty(strStock))
                            {
                                decTemp3 = 1000;
                            }
                            else if (Decimal.TryParse(strStock, out decTemp8))
                            {
                                decTemp3 = decTemp8 * 1000;
                            }
                            strStock = String.Empty;
                            break;
                        // Any other character, including a decimal point or a minus sign, throws;
                        // FC_FAnalysis catches it and returns false.
                        default:
                            throw new Exception();
                    }
                }
            }
            //ここで　算用数字　
            return decR5 * 10000000000000000 + decR4 * 1000000000000 + decR3 * 100000000 + decR2 * 10000 + decTemp3 + decTemp2 + decTemp1 + (Decimal.TryParse(strStock, out decTemp8) ? decTemp8 : 0);
        }
    }


    static class FracStringUtil
    {
        /// <summary>文字列の変換を行う</summary>
        public static String StrConv(this String data, StringConvertType type)
        {
            // The cast requires StringConvertType's values to match VbStrConv's numeric values.
            return Microsoft.VisualBasic.Strings.StrConv(data, (Microsoft.VisualBasic.VbStrConv)type);
        }

        public static String GetInnerString(this String source, Char startChar, Char endCahr)
        {
            // Returns the text between the first startChar and the next endCahr after it, so
            // a(bc)d with ( and ) gives bc. If either character is missing, the result is empty.
            Int32 index = source.IndexOf(startChar);
            if (index >= 0)
            {
                Int32 endIndex = source.IndexOf(endCahr, index + 1);
                if (endIndex >= 0)
                {
                    return source.Substring(index + 1, endIndex - index - 1);
                }
            }
            return "";
        }

        public static Int32 ToInteger(this String source, Int32 defaultvlue)
        {
            Int32 val = defaultvlue;
            // Full-width digits are narrowed before parsing, so a full-width 12 reads as 12;
            // anything that does not parse returns defaultvlue.
            if (Int32.TryParse(source.StrConv(StringConvertType.Nallow), out val))
            {
                return val;
            }
            return defaultvlue;
        }

        /// <summary>文字列が全角のみで構成されているかの判定</summary>
        public static Boolean IsZenkaku(this String str)
        {
            // In Shift_JIS a full-width character takes two bytes and a half-width one takes one,
            // so the byte count decides. An empty string satisfies both checks.
            Int32 bc = ShiftJisEnc.GetByteCount(str);
            return (bc == str.Length * 2);
        }

        /// <summary>文字列が半角のみで構成されているかの判定</summary>
        public static Boolean IsHankaku(this String str)
        {
            Int32 bc = ShiftJisEnc.GetByteCount(str);
            return (bc == str.Length);
        }

        private static System.Text.Encoding ShiftJisEnc = System.Text.Encoding.GetEncoding("Shift_JIS");
    }
}
