/*
 * Fills the shared _charMap from code page 932. Each candidate byte pair is decoded and re-encoded
 * with exception fallbacks, so unmapped or lossy cells are skipped rather than substituted. The
 * final Replace calls then override what 932 produced.
 */
using System.Collections.Generic;
using System.Text;

namespace Legal.FENROBEX.Tokinet.DataModel.CharCheck
{
    internal partial class FenrobexJIS0208
    {
        /// <summary>
        /// JIS X 0208 の符号化文字(1-8区, 16-84区)を Unicode から JIS コード(区+0x20 を上位, 点+0x20 を下位バイト)に引く表を作る。
        /// Shift_JIS(932) で各区点を復号し往復変換できる文字だけを入れ、932 が独自に割り当てている 6 文字は
        /// JIS X 0208 の対応(〜 ‖ − ¢ £ ¬)に置き換える。
        /// </summary>
        static void InitMap()
        {
            Encoding sjis = Encoding.GetEncoding(932, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            for (int ku = 1; ku <= 84; ku++)
            {
                if (ku >= 9 && ku <= 15) continue;
                for (int ten = 1; ten <= 94; ten++)
                {
                    int j1 = ku + 0x20, j2 = ten + 0x20;
                    // Standard JIS to Shift_JIS arithmetic; for row 16, cell 1, j1 is 0x30 and j2
                    // is 0x21, so s1 = (0x31>>1)+0x70 = 0x88, and because j1 is even, s2 =
                    // 0x21+0x7E = 0x9F.
                    byte s1 = (byte)(((j1 + 1) >> 1) + (j1 <= 0x5E ? 0x70 : 0xB0));
                    byte s2 = (byte)(j2 + ((j1 & 1) == 1 ? (j2 >= 0x60 ? 0x20 : 0x1F) : 0x7E));
                    byte[] bytes = new byte[] { s1, s2 };
                    string s;
                    try
                    {
                        s = sjis.GetString(bytes);
                        if (s.Length != 1) continue;
                        byte[] back = sjis.GetBytes(s);
                        if (back.Length != 2 || back[0] != s1 || back[1] != s2) continue;
                    }
                    catch (DecoderFallbackException) { continue; }
                    catch (EncoderFallbackException) { continue; }
                    // The value packs j1 into the high byte and j2 into the low byte, so row 16,
                    // cell 1 is stored as 0x3021.
                    _charMap[s[0]] = (j1 << 8) | j2;
                }
            }
            Replace(0x2141, 0x301C);
            Replace(0x2142, 0x2016);
            Replace(0x215D, 0x2212);
            Replace(0x2171, 0x00A2);
            Replace(0x2172, 0x00A3);
            Replace(0x224C, 0x00AC);
        }

        static void Replace(int jis, int unicode)
        {
            // Matching keys are collected first and removed afterwards so the map is not changed
            // while it is being enumerated; every char mapped to this JIS code is dropped before
            // the new one is added.
            List<int> olds = new List<int>();
            foreach (var kv in _charMap)
            {
                if (kv.Value == jis) olds.Add(kv.Key);
            }
            foreach (int k in olds) _charMap.Remove(k);
            _charMap[unicode] = jis;
        }
    }
}
