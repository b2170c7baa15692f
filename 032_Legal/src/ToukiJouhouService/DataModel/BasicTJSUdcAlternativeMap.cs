/*
 * Translates a character code string into readable text, either a single char or a short string,
 * using two lookup tables that are filled once in the constructor. Codes match regardless of
 * letter case, so "000076c0" and "000076C0" find the same entry. The string lookup falls back to
 * the char lookup, and the char lookup falls back to '■', so GetAlternativeString returns some
 * text for any non-null code. Callers that need to tell a real mapping from the fallback ask
 * HasAlternativeChar or HasAlternativeString first. Several different codes map to the same
 * result; for example, three keys all give '㎡'.
 */
using System;
using System.Collections.Generic;

namespace Legal.ToukiJouhouService.DataModel
{
    #region BasicTjsUdcAlternativeMap - 内部使用
    /// <summary> ITJSUdcAlternativeMap の基本実装 </summary>
    class BasicTJSUdcAlternativeMap : ITJSUdcAlternativeMap
    {
        //---------------------------------------------------------------------------------
        // フィールド
        //---------------------------------------------------------------------------------
        private Dictionary<string, char> _mapChar;
        /// <summary>
        /// _mapString holds results longer than one char, such as "（１０）", which cannot fit in the
        /// char table; _mapChar holds single-char results. Both are created only in the
        /// constructor.
        /// </summary>
        private Dictionary<string, string> _mapString;

        /// <summary> 個別コード→文字のマッピングを追加する。 </summary>
        protected void AddChar(string udcCode, char ch)
        {
            // An existing mapping is never replaced here: adding the same pair again changes
            // nothing, and adding a different char for a code already present leaves the first
            // char in place, with no error reaching the caller.
            try
            {
                char dic;
                // The lookup uses the table's case-insensitive comparer, so "000077ca" counts as
                // already present when "000077CA" was added.
                if (_mapChar.TryGetValue(udcCode, out dic))
                {
                    // A repeat with the same char passes quietly; only a differing char raises the
                    // exception, and the catch below absorbs it.
                    if (dic != ch)
                    {
                        throw new Exception("重複しているものが違う");
                    }
                }
                else
                {
                    // This line runs only for a code not yet present, so this path adds an entry
                    // and never overwrites one.
                    _mapChar[udcCode] = ch;
                }
            }
            catch
            {
            }
            
            
        }

        /// <summary>
        /// Builds both tables in full. The indexer assignments here, unlike AddChar, would
        /// overwrite an earlier entry with the same key, so a later line would win if a key were
        /// ever repeated.
        /// </summary>
        internal BasicTJSUdcAlternativeMap()
        {
            // OrdinalIgnoreCase makes the hex-style keys match regardless of letter case; for
            // example "000077cd" returns '⑤' just as "000077CD" does.
            _mapChar = new Dictionary<string, char>(StringComparer.OrdinalIgnoreCase);
            // '㎡' is the first of three codes that give this char; the other two are added after
            // the circled numbers.
            _mapChar["000076C0"] = '㎡';
            // Twenty consecutive keys, "000077C9" through "000077DC", give ① to ⑳ in order. For
            // example, "000077D2" is 0xD2 - 0xC9 = 9 steps after ①, so it gives ⑩.
            _mapChar["000077C9"] = '①';
            _mapChar["000077CA"] = '②';
            _mapChar["000077CB"] = '③';
            _mapChar["000077CC"] = '④';
            _mapChar["000077CD"] = '⑤';
            _mapChar["000077CE"] = '⑥';
            _mapChar["000077CF"] = '⑦';
            _mapChar["000077D0"] = '⑧';
            _mapChar["000077D1"] = '⑨';
            _mapChar["000077D2"] = '⑩';
            _mapChar["000077D3"] = '⑪';
            _mapChar["000077D4"] = '⑫';
            _mapChar["000077D5"] = '⑬';
            _mapChar["000077D6"] = '⑭';
            _mapChar["000077D7"] = '⑮';
            _mapChar["000077D8"] = '⑯';
            _mapChar["000077D9"] = '⑰';
            _mapChar["000077DA"] = '⑱';
            _mapChar["000077DB"] = '⑲';
            _mapChar["000077DC"] = '⑳';

            // UDCでない個別コードでも入っている場合があるので、マッピング定義を追加しておく
            _mapChar["1000D81D"] = '㎡';
            // This third key for '㎡' makes HasAlternativeChar and GetAlternativeChar treat all
            // three codes alike.
            _mapChar["1100E05C"] = '㎡';

            // It uses the same comparer as the char table, so both lookups in GetAlternativeString
            // agree on which codes match.
            _mapString = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Forty-six keys, "00009CA1" to "00009CCE" (0xCE - 0xA1 + 1 = 46), map in order to the
            // hiragana あ to ん, each wrapped in full-width parentheses.
            _mapString["00009CA1"] = "（あ）";
            _mapString["00009CA2"] = "（い）";
            _mapString["00009CA3"] = "（う）";
            _mapString["00009CA4"] = "（え）";
            _mapString["00009CA5"] = "（お）";
            _mapString["00009CA6"] = "（か）";
            _mapString["00009CA7"] = "（き）";
            _mapString["00009CA8"] = "（く）";
            _mapString["00009CA9"] = "（け）";
            _mapString["00009CAA"] = "（こ）";
            _mapString["00009CAB"] = "（さ）";
            _mapString["00009CAC"] = "（し）";
            _mapString["00009CAD"] = "（す）";
            _mapString["00009CAE"] = "（せ）";
            _mapString["00009CAF"] = "（そ）";
            _mapString["00009CB0"] = "（た）";
            _mapString["00009CB1"] = "（ち）";
            _mapString["00009CB2"] = "（つ）";
            _mapString["00009CB3"] = "（て）";
            _mapString["00009CB4"] = "（と）";
            _mapString["00009CB5"] = "（な）";
            _mapString["00009CB6"] = "（に）";
            _mapString["00009CB7"] = "（ぬ）";
            _mapString["00009CB8"] = "（ね）";
            _mapString["00009CB9"] = "（の）";
            _mapString["00009CBA"] = "（は）";
            _mapString["00009CBB"] = "（ひ）";
            _mapString["00009CBC"] = "（ふ）";
            _mapString["00009CBD"] = "（へ）";
            _mapString["00009CBE"] = "（ほ）";
            _mapString["00009CBF"] = "（ま）";
            _mapString["00009CC0"] = "（み）";
            _mapString["00009CC1"] = "（む）";
            _mapString["00009CC2"] = "（め）";
            _mapString["00009CC3"] = "（も）";
            _mapString["00009CC4"] = "（や）";
            _mapString["00009CC5"] = "（ゆ）";
            _mapString["00009CC6"] = "（よ）";
            _mapString["00009CC7"] = "（ら）";
            _mapString["00009CC8"] = "（り）";
            _mapString["00009CC9"] = "（る）";
            _mapString["00009CCA"] = "（れ）";
            _mapString["00009CCB"] = "（ろ）";
            _mapString["00009CCC"] = "（わ）";
            _mapString["00009CCD"] = "（を）";
            _mapString["00009CCE"] = "（ん）";
            // Keys "000077B4" to "000077C7" give （１） to （２０） with full-width digits. This range
            // ends just before the circled-number keys of the char table, and the two tables share
            // no key.
            _mapString["000077B4"] = "（１）";
            _mapString["000077B5"] = "（２）";
            _mapString["000077B6"] = "（３）";
            _mapString["000077B7"] = "（４）";
            _mapString["000077B8"] = "（５）";
            _mapString["000077B9"] = "（６）";
            _mapString["000077BA"] = "（７）";
            _mapString["000077BB"] = "（８）";
            _mapString["000077BC"] = "（９）";
            _mapString["000077BD"] = "（１０）";
            _mapString["000077BE"] = "（１１）";
            _mapString["000077BF"] = "（１２）";
            _mapString["000077C0"] = "（１３）";
            _mapString["000077C1"] = "（１４）";
            _mapString["000077C2"] = "（１５）";
            _mapString["000077C3"] = "（１６）";
            _mapString["000077C4"] = "（１７）";
            _mapString["000077C5"] = "（１８）";
            _mapString["000077C6"] = "（１９）";
            _mapString["000077C7"] = "（２０）";
            // （旧） is three chars long, so it can only live in this table.
            _mapString["00009EA6"] = "（旧）";
            // The same forty-six hiragana results repeat under a second key range, "1000D939" to
            // "1000D966". A code from either range yields identical text.
            _mapString["1000D939"] = "（あ）";
            _mapString["1000D93A"] = "（い）";
            _mapString["1000D93B"] = "（う）";
            _mapString["1000D93C"] = "（え）";
            _mapString["1000D93D"] = "（お）";
            _mapString["1000D93E"] = "（か）";
            _mapString["1000D93F"] = "（き）";
            _mapString["1000D940"] = "（く）";
            _mapString["1000D941"] = "（け）";
            _mapString["1000D942"] = "（こ）";
            _mapString["1000D943"] = "（さ）";
            _mapString["1000D944"] = "（し）";
            _mapString["1000D945"] = "（す）";
            _mapString["1000D946"] = "（せ）";
            _mapString["1000D947"] = "（そ）";
            _mapString["1000D948"] = "（た）";
            _mapString["1000D949"] = "（ち）";
            _mapString["1000D94A"] = "（つ）";
            _mapString["1000D94B"] = "（て）";
            _mapString["1000D94C"] = "（と）";
            _mapString["1000D94D"] = "（な）";
            _mapString["1000D94E"] = "（に）";
            _mapString["1000D94F"] = "（ぬ）";
            _mapString["1000D950"] = "（ね）";
            _mapString["1000D951"] = "（の）";
            _mapString["1000D952"] = "（は）";
            _mapString["1000D953"] = "（ひ）";
            _mapString["1000D954"] = "（ふ）";
            _mapString["1000D955"] = "（へ）";
            _mapString["1000D956"] = "（ほ）";
            _mapString["1000D957"] = "（ま）";
            _mapString["1000D958"] = "（み）";
            _mapString["1000D959"] = "（む）";
            _mapString["1000D95A"] = "（め）";
            _mapString["1000D95B"] = "（も）";
            _mapString["1000D95C"] = "（や）";
            _mapString["1000D95D"] = "（ゆ）";
            _mapString["1000D95E"] = "（よ）";
            _mapString["1000D95F"] = "（ら）";
            _mapString["1000D960"] = "（り）";
            _mapString["1000D961"] = "（る）";
            _mapString["1000D962"] = "（れ）";
            _mapString["1000D963"] = "（ろ）";
            _mapString["1000D964"] = "（わ）";
            _mapString["1000D965"] = "（を）";
            _mapString["1000D966"] = "（ん）";
            // Twenty more keys, "10002435" to "10002448" (0x48 - 0x35 + 1 = 20), give （１） to （２０）
            // again.
            _mapString["10002435"] = "（１）";
            _mapString["10002436"] = "（２）";
            _mapString["10002437"] = "（３）";
            _mapString["10002438"] = "（４）";
            _mapString["10002439"] = "（５）";
            _mapString["1000243A"] = "（６）";
            _mapString["1000243B"] = "（７）";
            _mapString["1000243C"] = "（８）";
            _mapString["1000243D"] = "（９）";
            _mapString["1000243E"] = "（１０）";
            _mapString["1000243F"] = "（１１）";
            _mapString["10002440"] = "（１２）";
            _mapString["10002441"] = "（１３）";
            _mapString["10002442"] = "（１４）";
            _mapString["10002443"] = "（１５）";
            _mapString["10002444"] = "（１６）";
            _mapString["10002445"] = "（１７）";
            _mapString["10002446"] = "（１８）";
            _mapString["10002447"] = "（１９）";
            _mapString["10002448"] = "（２０）";
            // This is a second key for （旧）; it returns the same string as "00009EA6".
            _mapString["1000D9FA"] = "（旧）";
            // Katakana ア to ン in parentheses use keys "1000D967" to "1000D994". The range starts
            // right after the hiragana range above ends at "1000D966".
            _mapString["1000D967"] = "（ア）";
            _mapString["1000D968"] = "（イ）";
            _mapString["1000D969"] = "（ウ）";
            _mapString["1000D96A"] = "（エ）";
            _mapString["1000D96B"] = "（オ）";
            _mapString["1000D96C"] = "（カ）";
            _mapString["1000D96D"] = "（キ）";
            _mapString["1000D96E"] = "（ク）";
            _mapString["1000D96F"] = "（ケ）";
            _mapString["1000D970"] = "（コ）";
            _mapString["1000D971"] = "（サ）";
            _mapString["1000D972"] = "（シ）";
            _mapString["1000D973"] = "（ス）";
            _mapString["1000D974"] = "（セ）";
            _mapString["1000D975"] = "（ソ）";
            _mapString["1000D976"] = "（タ）";
            _mapString["1000D977"] = "（チ）";
            _mapString["1000D978"] = "（ツ）";
            _mapString["1000D979"] = "（テ）";
            _mapString["1000D97A"] = "（ト）";
            _mapString["1000D97B"] = "（ナ）";
            _mapString["1000D97C"] = "（ニ）";
            _mapString["1000D97D"] = "（ヌ）";
            _mapString["1000D97E"] = "（ネ）";
            _mapString["1000D97F"] = "（ノ）";
            _mapString["1000D980"] = "（ハ）";
            _mapString["1000D981"] = "（ヒ）";
            _mapString["1000D982"] = "（フ）";
            _mapString["1000D983"] = "（ヘ）";
            _mapString["1000D984"] = "（ホ）";
            _mapString["1000D985"] = "（マ）";
            _mapString["1000D986"] = "（ミ）";
            _mapString["1000D987"] = "（ム）";
            _mapString["1000D988"] = "（メ）";
            _mapString["1000D989"] = "（モ）";
            _mapString["1000D98A"] = "（ヤ）";
            _mapString["1000D98B"] = "（ユ）";
            _mapString["1000D98C"] = "（ヨ）";
            _mapString["1000D98D"] = "（ラ）";
            _mapString["1000D98E"] = "（リ）";
            _mapString["1000D98F"] = "（ル）";
            _mapString["1000D990"] = "（レ）";
            _mapString["1000D991"] = "（ロ）";
            _mapString["1000D992"] = "（ワ）";
            _mapString["1000D993"] = "（ヲ）";
            _mapString["1000D994"] = "（ン）";
            // A third key range, "1100E178" to "1100E1A5", repeats the forty-six hiragana results.
            _mapString["1100E178"] = "（あ）";
            _mapString["1100E179"] = "（い）";
            _mapString["1100E17A"] = "（う）";
            _mapString["1100E17B"] = "（え）";
            _mapString["1100E17C"] = "（お）";
            _mapString["1100E17D"] = "（か）";
            _mapString["1100E17E"] = "（き）";
            _mapString["1100E17F"] = "（く）";
            _mapString["1100E180"] = "（け）";
            _mapString["1100E181"] = "（こ）";
            _mapString["1100E182"] = "（さ）";
            _mapString["1100E183"] = "（し）";
            _mapString["1100E184"] = "（す）";
            _mapString["1100E185"] = "（せ）";
            _mapString["1100E186"] = "（そ）";
            _mapString["1100E187"] = "（た）";
            _mapString["1100E188"] = "（ち）";
            _mapString["1100E189"] = "（つ）";
            _mapString["1100E18A"] = "（て）";
            _mapString["1100E18B"] = "（と）";
            _mapString["1100E18C"] = "（な）";
            _mapString["1100E18D"] = "（に）";
            _mapString["1100E18E"] = "（ぬ）";
            _mapString["1100E18F"] = "（ね）";
            _mapString["1100E190"] = "（の）";
            _mapString["1100E191"] = "（は）";
            _mapString["1100E192"] = "（ひ）";
            _mapString["1100E193"] = "（ふ）";
            _mapString["1100E194"] = "（へ）";
            _mapString["1100E195"] = "（ほ）";
            _mapString["1100E196"] = "（ま）";
            _mapString["1100E197"] = "（み）";
            _mapString["1100E198"] = "（む）";
            _mapString["1100E199"] = "（め）";
            _mapString["1100E19A"] = "（も）";
            _mapString["1100E19B"] = "（や）";
            _mapString["1100E19C"] = "（ゆ）";
            _mapString["1100E19D"] = "（よ）";
            _mapString["1100E19E"] = "（ら）";
            _mapString["1100E19F"] = "（り）";
            _mapString["1100E1A0"] = "（る）";
            _mapString["1100E1A1"] = "（れ）";
            _mapString["1100E1A2"] = "（ろ）";
            _mapString["1100E1A3"] = "（わ）";
            _mapString["1100E1A4"] = "（を）";
            _mapString["1100E1A5"] = "（ん）";
            // Keys "12002474" to "12002487" give the numbered forms （１） to （２０） a third time.
            _mapString["12002474"] = "（１）";
            _mapString["12002475"] = "（２）";
            _mapString["12002476"] = "（３）";
            _mapString["12002477"] = "（４）";
            _mapString["12002478"] = "（５）";
            _mapString["12002479"] = "（６）";
            _mapString["1200247A"] = "（７）";
            _mapString["1200247B"] = "（８）";
            _mapString["1200247C"] = "（９）";
            _mapString["1200247D"] = "（１０）";
            _mapString["1200247E"] = "（１１）";
            _mapString["1200247F"] = "（１２）";
            _mapString["12002480"] = "（１３）";
            _mapString["12002481"] = "（１４）";
            _mapString["12002482"] = "（１５）";
            _mapString["12002483"] = "（１６）";
            _mapString["12002484"] = "（１７）";
            _mapString["12002485"] = "（１８）";
            _mapString["12002486"] = "（１９）";
            _mapString["12002487"] = "（２０）";
            // This is a third key for （旧）.
            _mapString["1100E239"] = "（旧）";
            // Katakana again use keys "1100E1A6" to "1100E1D3". The range starts right after the
            // matching hiragana range ends at "1100E1A5".
            _mapString["1100E1A6"] = "（ア）";
            _mapString["1100E1A7"] = "（イ）";
            _mapString["1100E1A8"] = "（ウ）";
            _mapString["1100E1A9"] = "（エ）";
            _mapString["1100E1AA"] = "（オ）";
            _mapString["1100E1AB"] = "（カ）";
            _mapString["1100E1AC"] = "（キ）";
            _mapString["1100E1AD"] = "（ク）";
            _mapString["1100E1AE"] = "（ケ）";
            _mapString["1100E1AF"] = "（コ）";
            _mapString["1100E1B0"] = "（サ）";
            _mapString["1100E1B1"] = "（シ）";
            _mapString["1100E1B2"] = "（ス）";
            _mapString["1100E1B3"] = "（セ）";
            _mapString["1100E1B4"] = "（ソ）";
            _mapString["1100E1B5"] = "（タ）";
            _mapString["1100E1B6"] = "（チ）";
            _mapString["1100E1B7"] = "（ツ）";
            _mapString["1100E1B8"] = "（テ）";
            _mapString["1100E1B9"] = "（ト）";
            _mapString["1100E1BA"] = "（ナ）";
            _mapString["1100E1BB"] = "（ニ）";
            _mapString["1100E1BC"] = "（ヌ）";
            _mapString["1100E1BD"] = "（ネ）";
            _mapString["1100E1BE"] = "（ノ）";
            _mapString["1100E1BF"] = "（ハ）";
            _mapString["1100E1C0"] = "（ヒ）";
            _mapString["1100E1C1"] = "（フ）";
            _mapString["1100E1C2"] = "（ヘ）";
            _mapString["1100E1C3"] = "（ホ）";
            _mapString["1100E1C4"] = "（マ）";
            _mapString["1100E1C5"] = "（ミ）";
            _mapString["1100E1C6"] = "（ム）";
            _mapString["1100E1C7"] = "（メ）";
            _mapString["1100E1C8"] = "（モ）";
            _mapString["1100E1C9"] = "（ヤ）";
            _mapString["1100E1CA"] = "（ユ）";
            _mapString["1100E1CB"] = "（ヨ）";
            _mapString["1100E1CC"] = "（ラ）";
            _mapString["1100E1CD"] = "（リ）";
            _mapString["1100E1CE"] = "（ル）";
            _mapString["1100E1CF"] = "（レ）";
            _mapString["1100E1D0"] = "（ロ）";
            _mapString["1100E1D1"] = "（ワ）";
            _mapString["1100E1D2"] = "（ヲ）";
            _mapString["1100E1D3"] = "（ン）";
        }

        /// <summary>
        /// Returns true only for codes in the char table. A code that exists only in the string
        /// table, such as "00009EA6", returns false here. A null code makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public bool HasAlternativeChar(string udccode)
        {
            return _mapChar.ContainsKey(udccode);
        }

        public char GetAlternativeChar(string udccode)
        {
            char ch;
            // An unknown code gets '■' rather than an error, so the return value alone cannot show
            // whether a mapping existed; HasAlternativeChar answers that.
            if (_mapChar.TryGetValue(udccode, out ch))
                return ch;
            return '■';
        }

        public bool HasAlternativeString(string udccode)
        {
            // Also returns true for char-only codes, because GetAlternativeString can render those
            // through its fallback. For example, "000076C0" is absent from the string table, yet
            // this returns true.
            return _mapString.ContainsKey(udccode) || HasAlternativeChar(udccode);
        }

        /// <summary>
        /// The string table is checked first, which matters only for a key that is in both tables;
        /// the tables built here share no key. Trace: "000077B4" finds （１） in the string table,
        /// "000077C9" misses it and returns "①" from the char table, and an unknown code returns
        /// "■".
        /// </summary>
        public string GetAlternativeString(string udccode)
        {
            string str;
            if (_mapString.TryGetValue(udccode, out str))
                return str;
            return GetAlternativeChar(udccode).ToString();
        }
    }
    #endregion

}
