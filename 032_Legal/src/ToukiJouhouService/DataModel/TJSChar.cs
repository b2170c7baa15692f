/*
 * Models text as a sequence of character objects, each either an ordinary char or a code string
 * whose plain form is looked up through an ITJSUdcAlternativeMap. TJSChar sets the contract: plain
 * text comes from a map, or from the default map when none is given, every character carries an
 * underline flag, and equality can include or ignore that flag. TJSCharString keeps TJSChar
 * references in order and offers string-like operations. Text search and regex run on the
 * fixed-length plain string, whose indices match the element list one to one, while the Has...Mark
 * checks compare whole code sequences built in its static constructor. Output is plain text,
 * TJData with <U> tags around underlined runs, or a diff form.
 */
namespace Legal.ToukiJouhouService.DataModel {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    // Nested Types
    public abstract class TJSChar
    {
        // Fields
        private const string keisenChars = "┏─━－│┃┐┓└┗┘┛┠┣├┤┥┨┫┰┳┯┴┷┸┻╂╋┼┿";
        private const string keisenRegionEndChars = "┗━┷┛";
        private const string keisenRegionStartChars = "┏━┯┓";
        private bool _uline;
        /// <summary>
        /// These are shared code-character instances that TJSCharString's static constructor groups
        /// into sequences of three, four and five for the Has...Mark searches. Because they are
        /// shared, setting Underline on one of them changes it everywhere it is referenced.
        /// </summary>
        public static readonly TJSChar Yohaku3_1 = new TJSBmpChar("000080E3");
        public static readonly TJSChar Yohaku3_2 = new TJSBmpChar("000080E4");
        public static readonly TJSChar Yohaku3_3 = new TJSBmpChar("000080E5");
        public static readonly TJSChar YohakuMassyou4_1 = new TJSBmpChar("000080E6");
        public static readonly TJSChar YohakuMassyou4_2 = new TJSBmpChar("000080E7");
        public static readonly TJSChar YohakuMassyou4_3 = new TJSBmpChar("000080E8");
        public static readonly TJSChar YohakuMassyou4_4 = new TJSBmpChar("000080E9");
        public static readonly TJSChar JunniHenkouStart_1 = new TJSBmpChar("000080EF");
        public static readonly TJSChar JunniHenkouStart_2 = new TJSBmpChar("000080F0");
        public static readonly TJSChar JunniHenkouStart_3 = new TJSBmpChar("000080F1");
        public static readonly TJSChar JunniHenkouStart_4 = new TJSBmpChar("000080F2");
        public static readonly TJSChar JunniHenkouStart_5 = new TJSBmpChar("000080F3");
        public static readonly TJSChar JunniHenkouEnd_1 = new TJSBmpChar("000080F4");
        public static readonly TJSChar JunniHenkouEnd_2 = new TJSBmpChar("000080F5");
        public static readonly TJSChar JunniHenkouEnd_3 = new TJSBmpChar("000080F6");
        public static readonly TJSChar JunniHenkouEnd_4 = new TJSBmpChar("000080F7");
        public static readonly TJSChar JunniHenkouEnd_5 = new TJSBmpChar("000080F8");
        public static readonly TJSChar Yohaku3P_1 = new TJSBmpChar("1000D803");
        public static readonly TJSChar Yohaku3P_2 = new TJSBmpChar("1000D804");
        public static readonly TJSChar Yohaku3P_3 = new TJSBmpChar("1000D805");
        public static readonly TJSChar YohakuMassyou4P_1 = new TJSBmpChar("1000D806");
        public static readonly TJSChar YohakuMassyou4P_2 = new TJSBmpChar("1000D807");
        public static readonly TJSChar YohakuMassyou4P_3 = new TJSBmpChar("1000D808");
        public static readonly TJSChar YohakuMassyou4P_4 = new TJSBmpChar("1000D809");
        public static readonly TJSChar JunniHenkouStartP_1 = new TJSBmpChar("1000D80F");
        public static readonly TJSChar JunniHenkouStartP_2 = new TJSBmpChar("1000D810");
        public static readonly TJSChar JunniHenkouStartP_3 = new TJSBmpChar("1000D811");
        public static readonly TJSChar JunniHenkouStartP_4 = new TJSBmpChar("1000D812");
        public static readonly TJSChar JunniHenkouStartP_5 = new TJSBmpChar("1000D813");
        public static readonly TJSChar JunniHenkouEndP_1 = new TJSBmpChar("1000D814");
        public static readonly TJSChar JunniHenkouEndP_2 = new TJSBmpChar("1000D815");
        public static readonly TJSChar JunniHenkouEndP_3 = new TJSBmpChar("1000D816");
        public static readonly TJSChar JunniHenkouEndP_4 = new TJSBmpChar("1000D817");
        public static readonly TJSChar JunniHenkouEndP_5 = new TJSBmpChar("1000D818");
        public static readonly TJSChar Yohaku3C_1 = new TJSBmpChar("1100E042");
        public static readonly TJSChar Yohaku3C_2 = new TJSBmpChar("1100E043");
        public static readonly TJSChar Yohaku3C_3 = new TJSBmpChar("1100E044");
        public static readonly TJSChar YohakuMassyou4C_1 = new TJSBmpChar("1100E045");
        public static readonly TJSChar YohakuMassyou4C_2 = new TJSBmpChar("1100E046");
        public static readonly TJSChar YohakuMassyou4C_3 = new TJSBmpChar("1100E047");
        public static readonly TJSChar YohakuMassyou4C_4 = new TJSBmpChar("1100E048");
        public static readonly TJSChar JunniHenkouStartC_1 = new TJSBmpChar("1100E04E");
        public static readonly TJSChar JunniHenkouStartC_2 = new TJSBmpChar("1100E04F");
        public static readonly TJSChar JunniHenkouStartC_3 = new TJSBmpChar("1100E050");
        public static readonly TJSChar JunniHenkouStartC_4 = new TJSBmpChar("1100E051");
        public static readonly TJSChar JunniHenkouStartC_5 = new TJSBmpChar("1100E052");
        public static readonly TJSChar JunniHenkouEndC_1 = new TJSBmpChar("1100E053");
        public static readonly TJSChar JunniHenkouEndC_2 = new TJSBmpChar("1100E054");
        public static readonly TJSChar JunniHenkouEndC_3 = new TJSBmpChar("1100E055");
        public static readonly TJSChar JunniHenkouEndC_4 = new TJSBmpChar("1100E056");
        public static readonly TJSChar JunniHenkouEndC_5 = new TJSBmpChar("1100E057");

        // Methods
        protected TJSChar()
        {
        }
        /// <summary>
        /// Every parameterless plain-text accessor here, and TJSCharString.ToPlainFixLenString(),
        /// goes through this map.
        /// </summary>
        public static ITJSUdcAlternativeMap GetDefaultUdcAlternativeMap()
        {
            return UdcAlternativeMapFactory.GetDefault();
        }

        /// <summary>
        /// When evalAttr is true, Underline is compared as well; when false, only the char or code
        /// is compared. Both implementations return false for an argument of the other subclass.
        /// </summary>
        public abstract bool EqualsEx(TJSChar tch, bool evalAttr);
        public abstract bool HasPlainCharEx(ITJSUdcAlternativeMap map);
        public abstract char GetPlainChar(ITJSUdcAlternativeMap map);
        public abstract string GetPlainString(ITJSUdcAlternativeMap map);
        /// <summary>
        /// Returns the TJData form, so code characters print as &lt;code&gt; and ordinary ones as
        /// the char itself.
        /// </summary>
        public override string ToString()
        {
            return this.TJData;
        }

        // Properties
        public bool HasPlainChar
        {
            get
            {
                return this.HasPlainCharEx(GetDefaultUdcAlternativeMap());
            }
        }

        /// <summary>
        /// Looks the plain char up among the box-drawing characters. TJSBmpChar overrides this to
        /// false, so only ordinary characters can count.
        /// </summary>
        public virtual bool IsKeisen
        {
            get
            {
                char plainChar = this.PlainChar;
                return "┏─━－│┃┐┓└┗┘┛┠┣├┤┥┨┫┰┳┯┴┷┸┻╂╋┼┿".Contains<char>(plainChar);
            }
        }

        /// <summary>
        /// '━' belongs to both this set and the start set, so a line made only of '━' counts as
        /// both a region start and a region end.
        /// </summary>
        public virtual bool IsRegionEndKeisen
        {
            get
            {
                char plainChar = this.PlainChar;
                return "┗━┷┛".Contains<char>(plainChar);
            }
        }

        public virtual bool IsRegionStartKeisen
        {
            get
            {
                char plainChar = this.PlainChar;
                return "┏━┯┓".Contains<char>(plainChar);
            }
        }

        public abstract bool IsUdcBmpChar { get; }

        /// <summary>
        /// Based on char.IsWhiteSpace, so full-width spaces count as well. Code characters override
        /// this to false.
        /// </summary>
        public virtual bool IsWhiteSpace
        {
            get
            {
                return char.IsWhiteSpace(this.PlainChar);
            }
        }

        public char PlainChar
        {
            get
            {
                return this.GetPlainChar(GetDefaultUdcAlternativeMap());
            }
        }

        public string PlainString
        {
            get
            {
                return this.GetPlainString(GetDefaultUdcAlternativeMap());
            }
        }

        /// <summary>
        /// This is the serialised form that TJSCharString.ToTJDataString joins together.
        /// </summary>
        public abstract string TJData { get; }
        /// <summary>
        /// The flag is ignored by EqualsEx(..., false) but included in Equals and GetHashCode of
        /// both subclasses.
        /// </summary>
        public bool Underline
        {
            get
            {
                return this._uline;
            }
            set
            {
                this._uline = value;
            }
        }

        /// <summary>
        /// Empty for ordinary characters; TJSBmpChar returns its code here.
        /// </summary>
        public virtual string UdcCode
        {
            get
            {
                return string.Empty;
            }
        }
    }
    /// <summary>
    /// Wraps one char. Every map argument is ignored because the char is already plain.
    /// </summary>
    internal class TJSNormalChar : TJSChar, IEquatable<TJSNormalChar>
    {
        private char _ch;
        public TJSNormalChar(char ch) {
            _ch = ch;
        }

        public override string TJData {
            get {
                return _ch.ToString();
            }
        }
        public override bool IsUdcBmpChar {
            get {
                return false;
            }
        }

        public override bool HasPlainCharEx(ITJSUdcAlternativeMap map) {
            return true;
        }
        public override char GetPlainChar(ITJSUdcAlternativeMap map) {
            return _ch;
        }
        public override string GetPlainString(ITJSUdcAlternativeMap map) {
            return _ch.ToString();
        }

        /// <summary>
        /// Only another TJSNormalChar can match, so a code character whose map gives the same plain
        /// char still compares unequal.
        /// </summary>
        public override bool EqualsEx(TJSChar tch,bool evalAttr) {
            TJSNormalChar otherChar = tch as TJSNormalChar;
            if (otherChar != null) {
                if (evalAttr) {
                    return Equals(otherChar);
                }
                return _ch.Equals(otherChar._ch);
            }
            return false;
        }
        public bool Equals(TJSNormalChar other) {
            if (other == null) {
                return false;
            }

            return _ch.Equals(other._ch) && this.Underline == other.Underline;
        }
        public override bool Equals(object obj) {
            TJSNormalChar other = obj as TJSNormalChar;
            return other != null && Equals(other);
        }
        /// <summary>
        /// Mixing in the underline hash keeps the hash consistent with Equals, which also compares
        /// Underline.
        /// </summary>
        public override int GetHashCode() {
            return _ch.GetHashCode() ^ this.Underline.GetHashCode();
        }
    }
    /// <summary>
    /// Holds a character as a code string that becomes plain text only through the given map, or
    /// the default map.
    /// </summary>
    internal class TJSBmpChar : TJSChar, IEquatable<TJSBmpChar>
    {
        private string _code;
        public TJSBmpChar(string code) {
            // An empty code is rejected as well, and it is also reported as ArgumentNullException.
            if (string.IsNullOrEmpty(code)) {
                throw new ArgumentNullException("code");
            }
            _code = code;
        }

        public override string UdcCode {
            get {
                return _code;
            }
        }

        public override string TJData {
            get {
                return "<" + _code + ">";
            }
        }

        /// <summary>
        /// A null map falls back to the default, so every map-taking method here accepts null to
        /// mean the default.
        /// </summary>
        private ITJSUdcAlternativeMap GetValidateUdcAltMap(ITJSUdcAlternativeMap map) {
            if (map != null) {
                return map;
            }
            return GetDefaultUdcAlternativeMap();
        }

        public override bool HasPlainCharEx(ITJSUdcAlternativeMap map) {
            return GetValidateUdcAltMap(map).HasAlternativeChar(_code);
        }

        public override char GetPlainChar(ITJSUdcAlternativeMap map) {
            return GetValidateUdcAltMap(map).GetAlternativeChar(_code);
        }

        public override string GetPlainString(ITJSUdcAlternativeMap map) {
            return GetValidateUdcAltMap(map).GetAlternativeString(_code);
        }

        /// <summary>
        /// Code characters report false for whitespace and every box-drawing test, whatever the map
        /// returns for them, so trimming and line checks treat them as content.
        /// </summary>
        public override bool IsWhiteSpace {
            get {
                return false;
            }
        }
        public override bool IsKeisen {
            get {
                return false;
            }
        }
        public override bool IsRegionEndKeisen {
            get {
                return false;
            }
        }
        public override bool IsRegionStartKeisen {
            get {
                return false;
            }
        }
        public override bool IsUdcBmpChar {
            get {
                return true;
            }
        }

        /// <summary>
        /// Codes are compared with string.Equals, which is ordinal and case-sensitive, so a
        /// lower-case spelling of a code does not match.
        /// </summary>
        public override bool EqualsEx(TJSChar tch,bool evalAttr) {
            TJSBmpChar otherChar = tch as TJSBmpChar;
            if (otherChar != null) {
                if (evalAttr) {
                    return this.Equals(otherChar);
                }
                return _code.Equals(otherChar._code);
            }
            return false;
        }
        public bool Equals(TJSBmpChar other) {
            if (other == null) {
                return false;
            }

            return _code.Equals(other._code) && this.Underline == other.Underline;
        }
        public override bool Equals(object obj) {
            TJSBmpChar other = obj as TJSBmpChar;
            return other != null && Equals(other);
        }
        public override int GetHashCode() {
            return _code.GetHashCode() ^ this.Underline.GetHashCode();
        }
    }

    /// <summary>
    /// Ordered list of TJSChar references. Append, Substring, the copy constructor and
    /// ToNoWhitespaceText pass references along rather than copying characters, so changing
    /// Underline on an element shows in every string that holds it.
    /// </summary>
    public class TJSCharString : IEnumerable<TJSChar>
    {
        // Fields
        private static readonly TJSCharString YohakuUdc3;
        private static readonly TJSCharString YoyakuMasyouUdc4;
        private static readonly TJSCharString YohakuUdc3P;
        private static readonly TJSCharString YoyakuMasyouUdc4P;
        private static readonly TJSCharString YohakuUdc3C;
        private static readonly TJSCharString YoyakuMasyouUdc4C;
        private static readonly TJSCharString JunniHenkouStartUdc;
        private static readonly TJSCharString JunniHenkouStartUdcP;
        private static readonly TJSCharString JunniHenkouStartUdcC;
        private static readonly TJSCharString JunniHenkouEndUdc;
        private static readonly TJSCharString JunniHenkouEndUdcP;
        private static readonly TJSCharString JunniHenkouEndUdcC;
        private List<TJSChar> _col = new List<TJSChar>();

        /// <summary>
        /// Runs once for the type. The sequences are searched with evalAttr false, so underlining
        /// in the searched text does not hide a mark.
        /// </summary>
        static TJSCharString() {
            YohakuUdc3 = new TJSCharString(new TJSChar[] {
                TJSChar.Yohaku3_1, TJSChar.Yohaku3_2, TJSChar.Yohaku3_3 });
            YoyakuMasyouUdc4 = new TJSCharString(new TJSChar[] {
                TJSChar.YohakuMassyou4_1, TJSChar.YohakuMassyou4_2, TJSChar.YohakuMassyou4_3, TJSChar.YohakuMassyou4_4 });
            YohakuUdc3P = new TJSCharString(new TJSChar[] {
                TJSChar.Yohaku3P_1, TJSChar.Yohaku3P_2, TJSChar.Yohaku3P_3 });
            YoyakuMasyouUdc4P = new TJSCharString(new TJSChar[] {
                TJSChar.YohakuMassyou4P_1, TJSChar.YohakuMassyou4P_2, TJSChar.YohakuMassyou4P_3, TJSChar.YohakuMassyou4P_4 });
            YohakuUdc3C = new TJSCharString(new TJSChar[] {
                TJSChar.Yohaku3C_1, TJSChar.Yohaku3C_2, TJSChar.Yohaku3C_3 });
            YoyakuMasyouUdc4C = new TJSCharString(new TJSChar[] {
                TJSChar.YohakuMassyou4C_1, TJSChar.YohakuMassyou4C_2, TJSChar.YohakuMassyou4C_3, TJSChar.YohakuMassyou4C_4 });
            JunniHenkouStartUdc = new TJSCharString(new TJSChar[] {
                TJSChar.JunniHenkouStart_1, TJSChar.JunniHenkouStart_2, TJSChar.JunniHenkouStart_3, TJSChar.JunniHenkouStart_4, TJSChar.JunniHenkouStart_5 });
            JunniHenkouStartUdcP = new TJSCharString(new TJSChar[] {
                TJSChar.JunniHenkouStartP_1, TJSChar.JunniHenkouStartP_2, TJSChar.JunniHenkouStartP_3, TJSChar.JunniHenkouStartP_4, TJSChar.JunniHenkouStartP_5 });
            JunniHenkouStartUdcC = new TJSCharString(new TJSChar[] {
                TJSChar.JunniHenkouStartC_1, TJSChar.JunniHenkouStartC_2, TJSChar.JunniHenkouStartC_3, TJSChar.JunniHenkouStartC_4, TJSChar.JunniHenkouStartC_5 });
            JunniHenkouEndUdc = new TJSCharString(new TJSChar[] {
                TJSChar.JunniHenkouEnd_1, TJSChar.JunniHenkouEnd_2, TJSChar.JunniHenkouEnd_3, TJSChar.JunniHenkouEnd_4, TJSChar.JunniHenkouEnd_5 });
            JunniHenkouEndUdcP = new TJSCharString(new TJSChar[] {
                TJSChar.JunniHenkouEndP_1, TJSChar.JunniHenkouEndP_2, TJSChar.JunniHenkouEndP_3, TJSChar.JunniHenkouEndP_4, TJSChar.JunniHenkouEndP_5 });
            JunniHenkouEndUdcC = new TJSCharString(new TJSChar[] {
                TJSChar.JunniHenkouEndC_1, TJSChar.JunniHenkouEndC_2, TJSChar.JunniHenkouEndC_3, TJSChar.JunniHenkouEndC_4, TJSChar.JunniHenkouEndC_5 });
        }

        // Methods
        public TJSCharString() {
        }
        /// <summary>
        /// Each char becomes a TJSNormalChar without underline.
        /// </summary>
        public TJSCharString(string value)
        {
            this.Append(value, false);
        }

        public TJSCharString(TJSChar[] chs) {
            if (chs != null) {
                foreach (TJSChar item in chs) {
                    Append(item);
                }
            }
        }

        public TJSCharString(TJSCharString value) {
            if (value != null) {
                foreach (TJSChar item in value) {
                    Append(item);
                }
            }
        }

        /// <summary>
        /// A null element is dropped, so passing null leaves the string unchanged.
        /// </summary>
        public void Append(TJSChar value) {
            if (value != null) {
                _col.Add(value);
            }
        }

        public void Append(TJSCharString value) {
            if (value != null) {
                foreach (TJSChar item in value) {
                    Append(item);
                }
            }
        }

        public void Append(string value)
        {
            this.Append(value, false);
        }
        /// <summary>
        /// Every char gets the same underline value.
        /// </summary>
        public void Append(string value, bool underline) {
            foreach (char item in value) {
                this.Append(item, underline);
            }
        }
        public void Append(char ch)
        {
            this.Append(ch, false);
        }
        public void Append(char ch, bool underline) {
            TJSNormalChar newChar = new TJSNormalChar(ch);
            newChar.Underline = underline;
            this.Append(newChar);
        }

        public void AppendBmpChar(string code)
        {
            this.AppendBmpChar(code, false);
        }
        /// <summary>
        /// The code must be non-empty, or the TJSBmpChar constructor throws before anything is
        /// added.
        /// </summary>
        public void AppendBmpChar(string code, bool underline) {
            TJSBmpChar newChar = new TJSBmpChar(code);
            newChar.Underline = underline;
            this.Append(newChar);
        }

        // Properties
        public int Length {
            get {
                return _col.Count;
            }
        }

        public TJSChar this[int index] {
            get {
                return _col[index];
            }
            set {
                // Replaces the element in place, so Length does not change.
                _col[index] = value;
            }
        }

        // Methods
        public bool StartsWith(string value)
        {
            // The string overloads compare against the fixed-length plain text from the default
            // map. string.StartsWith(string) and EndsWith(string) are culture-sensitive, while
            // Contains is ordinal.
            return this.ToPlainFixLenString().StartsWith(value);
        }
        public bool StartsWith(TJSCharString value,bool evalAttr) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            // The same instance always starts with itself.
            if (this == value) {
                return true;
            }
            if (value.Length == 0) {
                return true;
            }
            if (this.Length < value.Length) {
                return false;
            }

            for (int i = 0; i < value.Length; i++) {
                // Only the first value.Length positions are compared. "abc" starts with "ab",
                // while "abcd" was already rejected by the length check.
                if (value[i].EqualsEx(this[i],evalAttr) == false) {
                    return false;
                }
            }

            return true;
        }

        public bool EndsWith(string value)
        {
            return this.ToPlainFixLenString().EndsWith(value);
        }

        public bool Contains(string value)
        {
            return this.ToPlainFixLenString().Contains(value);
        }

        public TJSCharString Substring(int startIndex)
        {
            return this.Substring(startIndex, this.Length - startIndex);
        }
        public TJSCharString Substring(int startIndex, int length) {
            int len = this.Length;

            if (startIndex < 0) { throw new ArgumentOutOfRangeException("startIndex"); }
            if (startIndex > len) { throw new ArgumentOutOfRangeException("startIndex"); }
            if (length < 0) { throw new ArgumentOutOfRangeException("length"); }
            // Checks that the range fits inside the string. With Length 5, start 3 and length 3, 3
            // > 2 throws; start 5 with length 0 passes and returns an empty string.
            if (startIndex > (len - length)) { throw new ArgumentOutOfRangeException("length"); }

            if (length == 0) {
                return new TJSCharString();
            }

            TJSCharString ret = new TJSCharString();
            // Copies element references, so the result shares characters with this string.
            for (int i = startIndex, c = 0; c < length; c++, i++) {
                ret.Append(this[i]);
            }

            return ret;
        }
        public int IndexOf(TJSCharString value, bool evalAttr) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }

            // An empty pattern is found at index 0.
            if (value.Length < 1) {
                return 0;
            }

            if (value.Length > this.Length) {
                return -1;
            }

            // Brute-force scan: each start whose first element matches has the rest of the pattern
            // compared in turn.
            for (int index = 0; index < this.Length; index++) {
                TJSChar thisCh0 = this[index];
                if (value[0].EqualsEx(thisCh0,evalAttr)) {
                    bool finds = true;

                    for (int j = 1; j < value.Length; j++) {
                        int nextIndex = index + j;
                        if (nextIndex >= this.Length) {
                            // Once a candidate runs past the end, no later start can fit either,
                            // so the search ends with -1.
                            return -1;
                        }

                        TJSChar thisCh = this[nextIndex];
                        TJSChar vch = value[j];

                        if (thisCh.EqualsEx(vch,evalAttr) == false) {
                            finds = false;
                            break;
                        }
                    }

                    if (finds) {
                        return index;
                    }
                }
            }

            return -1;
        }

        public TJSCharString Trim() {
            if (this.Length < 1) {
                return new TJSCharString();
            }

            // Finds the first non-whitespace element; if there is none, the result is empty.
            int s = 0;
            for (; s < this.Length; s++) {
                if (this[s].IsWhiteSpace == false) {
                    break;
                }
            }
            if (s >= this.Length) {
                return new TJSCharString();
            }

            int e = this.Length - 1;
            // The loop stops at s, which is known to be non-whitespace, so e never goes below s. "
            // ab " gives s 2, e 3 and length 2.
            for (; e > s; e--) {
                if (this[e].IsWhiteSpace == false) {
                    break;
                }
            }

            int len = e - s + 1;

            return this.Substring(s, len);
        }

        public TJSCharString TrimEnd() {
            // e counts the elements to keep. Empty or all-whitespace input leaves it at 0, which
            // gives an empty result.
            int e = this.Length;
            for (; e > 0; e--) {
                if (this[e - 1].IsWhiteSpace == false) {
                    break;
                }
            }
            if (e < 1) {
                return new TJSCharString();
            }

            return this.Substring(0, e);
        }

        public TJSCharString TrimStart() {
            if (this.Length < 1) {
                return new TJSCharString();
            }

            int s = 0;
            for (; s < this.Length; s++) {
                if (this[s].IsWhiteSpace == false) {
                    break;
                }
            }
            if (s >= this.Length) {
                return new TJSCharString();
            }

            return this.Substring(s);
        }

        public override string ToString()
        {
            return this.ToPlainFixLenString();
        }
        /// <summary>
        /// Produces exactly one char per element, so indices in the result equal element indices.
        /// RegexMatch and GetMatchGroupValue depend on this.
        /// </summary>
        public string ToPlainFixLenString() {
            return ToPlainFixLenString(TJSChar.GetDefaultUdcAlternativeMap());
        }
        public string ToPlainFixLenString(ITJSUdcAlternativeMap map) {
            StringBuilder sb = new StringBuilder();

            foreach (TJSChar ch in _col) {
                sb.Append(ch.GetPlainChar(map));
            }

            return sb.ToString();
        }

        public string ToPlainVarLenString()
        {
            return ToPlainVarLenString(TJSChar.GetDefaultUdcAlternativeMap());
        }
        /// <summary>
        /// GetPlainString can give several chars or none for one element, so indices in this result
        /// do not line up with elements.
        /// </summary>
        public string ToPlainVarLenString(ITJSUdcAlternativeMap map) {
            StringBuilder sb = new StringBuilder();

            foreach (TJSChar ch in _col) {
                sb.Append(ch.GetPlainString(map));
            }

            return sb.ToString();
        }

        public System.Text.RegularExpressions.Match RegexMatch(string pattern)
        {
            // The pattern runs on the fixed-length plain text from the default map, so match and
            // group indices are element indices.
            return System.Text.RegularExpressions.Regex.Match(ToPlainFixLenString(), pattern);
        }
        public bool IsRegexMatch(string pattern)
        {
            return this.RegexMatch(pattern).Success;
        }
        public TJSCharString GetMatchGroupValue(System.Text.RegularExpressions.Group grp)
        {
            // Maps the group back onto the elements, keeping underline and code characters. A null
            // or failed group gives null rather than an empty string.
            if ((grp != null) && grp.Success) {
                return this.Substring(grp.Index, grp.Length);
            }
            return null;
        }

        /// <summary>
        /// Returns true if any of the six code sequences occurs anywhere in the string, with
        /// underline ignored. The nesting only stops the search at the first sequence found.
        /// </summary>
        public bool HasYohakuMark() {
            int index = IndexOf(YohakuUdc3, false);
            if (index < 0) {
                index = IndexOf(YoyakuMasyouUdc4, false);
                if (index < 0) {
                    index = IndexOf(YohakuUdc3C, false);
                    if (index < 0) {
                        index = IndexOf(YoyakuMasyouUdc4C, false);
                        if (index < 0) {
                            index = IndexOf(YohakuUdc3P, false);
                            if (index < 0) {
                                index = IndexOf(YoyakuMasyouUdc4P, false);
                            }
                        }
                    }
                }
            }
            if (index < 0) {
                return false;
            }
            return true;
        }
        public bool HasJunniHenkouStartMark() {
            // Returns true if any of the three start sequences occurs, with underline ignored.
            int index = IndexOf(JunniHenkouStartUdc, false);
            if (index < 0) {
                index = IndexOf(JunniHenkouStartUdcC, false);
                if (index < 0) {
                    index = IndexOf(JunniHenkouStartUdcP, false);
                }
            }
            if (index < 0) {
                return false;
            }
            return true;
        }
        public bool HasJunniHenkouEndMark() {
            // Returns true if any of the three end sequences occurs, with underline ignored.
            int index = IndexOf(JunniHenkouEndUdc, false);
            if (index < 0) {
                index = IndexOf(JunniHenkouEndUdcC, false);
                if (index < 0) {
                    index = IndexOf(JunniHenkouEndUdcP, false);
                }
            }
            if (index < 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as any element is underlined.
        /// </summary>
        public bool HasUnderlinChar() {
            foreach (TJSChar ch in this) {
                if (ch.Underline) {
                    return true;
                }
            }
            return false;
        }
        public bool IsEmptyContent() {
            // True when the string has no elements or only whitespace elements. Code characters
            // always count as content.
            if (_col.Count < 1) {
                return true;
            }

            foreach (TJSChar ch in this) {
                if (!ch.IsWhiteSpace) {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Whitespace is skipped, and at least one box-drawing element is required. Any other
        /// element, including a code character, makes the line fail.
        /// </summary>
        public bool IsKeisenLine() {
            int c = 0;
            foreach (TJSChar ch in _col) {
                if (!ch.IsWhiteSpace) {//空白は無視してしまう
                    if (!ch.IsKeisen) {
                        return false;
                    }
                    c++;
                }
            }
            if (c <= 0) {
                //すべて空白の時はfalse
                return false;
            }
            return true;
        }
        /// <summary>
        /// Uses the same rule with the region start set. A line of only '━' passes here and in
        /// IsRegionEndKeisenLine.
        /// </summary>
        public bool IsRegionStartKeisenLine() {
            int c = 0;
            foreach (TJSChar ch in _col) {
                if (!ch.IsWhiteSpace) {//空白は無視してしまう
                    if (!ch.IsRegionStartKeisen) {
                        return false;
                    }
                    c++;
                }
            }
            if (c <= 0) {
                //すべて空白の時はfalse
                return false;
            }
            return true;
        }
        public bool IsRegionEndKeisenLine() {
            int c = 0;
            foreach (TJSChar ch in _col) {
                if (!ch.IsWhiteSpace) {//空白は無視してしまう
                    if (!ch.IsRegionEndKeisen) {
                        return false;
                    }
                    c++;
                }
            }
            if (c <= 0) {
                //すべて空白の時はfalse
                return false;
            }
            return true;
        }

        public bool IsCandidateOfPartyName() {
            // Uses the trimmed plain text from the default map. It qualifies if it is spaced out
            // one character at a time or contains one of the fixed substrings below.
            string plainText = this.ToPlainFixLenString().Trim();
            if (string.IsNullOrEmpty(plainText)) {
                return false;
            }
            if (IsNameLineStringFormat(plainText)) {
                return true;
            }
            if ((plainText.Contains("株式会社"))
                || (plainText.Contains("有限会社"))
                || (plainText.Contains("合資会社"))
                || (plainText.Contains("合名会社"))) {
                return true;
            }
            if ((plainText.Contains("法人"))
                || (plainText.Contains("組合"))
                || (plainText.Contains("信用金庫"))) {
                return true;
            }
            return false;
        }
        private bool IsNameLineStringFormat() {
            return IsNameLineStringFormat(ToPlainFixLenString().Trim());
        }
        /// <summary>
        /// Requires non-whitespace at even positions and whitespace at odd positions, over at least
        /// three chars. "A B C" passes, "AB" is too short, and "A  B" fails at index 2. After the
        /// trim the text ends in non-whitespace, so only odd lengths can pass.
        /// </summary>
        private static bool IsNameLineStringFormat(string fixLenValue) {
            string plainText = fixLenValue.Trim();
            if (string.IsNullOrEmpty(plainText)) {
                return false;
            }
            if (plainText.Length < 3) {
                return false;
            }
            for (int i = 0; i < plainText.Length; i++) {
                if ((i % 2) == 0) {
                    //偶数はスペースじゃない
                    if (char.IsWhiteSpace(plainText[i])) {
                        return false;
                    }
                }
                else {
                    if (!char.IsWhiteSpace(plainText[i])) {
                        return false;
                    }
                }
            }
            return true;
        }

        public UdcCharSet GetUdc()
        {
            // Returns a new set filled by SetUdc from this string alone.
            UdcCharSet set = new UdcCharSet();
            SetUdc(set);
            return set;
        }
        public void SetUdc(UdcCharSet ucs)
        {
            // Passes every code character to the set in order; ordinary characters are skipped,
            // and a null set does nothing.
            if (ucs != null) {
                foreach (TJSChar ch in this._col) {
                    if (ch.IsUdcBmpChar) {
                        ucs.SetUdcChar(ch);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the same element instances, so their underline flags and codes stay as they are.
        /// </summary>
        public TJSCharString ToNoWhitespaceText() {
            TJSCharString sb = new TJSCharString();
            foreach (TJSChar ch in _col) {
                if (!ch.IsWhiteSpace) {
                    sb.Append(ch);
                }
            }
            return sb;
        }

        /// <summary>
        /// TJDataを取得します。
        /// </summary>
        public string ToTJDataString() {
            // Opens <U> before the first underlined element of a run and closes it before the next
            // plain one. For a, underlined b, c the result is a<U>b</U>c, and code characters
            // appear as <code>.
            bool ulineStart = false;
            StringBuilder sb = new StringBuilder();
            foreach (TJSChar ch in _col) {
                if (ulineStart) {
                    if (!ch.Underline) {
                        sb.Append("</U>");
                        ulineStart = false;
                    }
                }
                else {
                    if (ch.Underline) {
                        sb.Append("<U>");
                        ulineStart = true;
                    }
                }
                // A run still underlined at the end is closed after the loop, as in ToDiffString.
                sb.Append(ch.TJData);
            }
            if (ulineStart) {
                sb.Append("</U>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Applies the same tagging only when underline is true. Characters come from
        /// BuiltinTJSUdcAlternativeMap.Instance instead of the default map, and the result is
        /// trimmed after the tags are added.
        /// </summary>
        public string ToDiffString(bool fudousan, bool underline) {
            bool ulineStart = false;
            StringBuilder sb = new StringBuilder();
            foreach (TJSChar ch in _col) {
                if (underline) {
                    if (ulineStart) {
                        if (!ch.Underline) {
                            sb.Append("</U>");
                            ulineStart = false;
                        }
                    }
                    else {
                        if (ch.Underline) {
                            sb.Append("<U>");
                            ulineStart = true;
                        }
                    }
                }
                sb.Append(ch.GetPlainChar(BuiltinTJSUdcAlternativeMap.Instance));
            }
            if (ulineStart) {
                sb.Append("</U>");
            }
            string text = sb.ToString().Trim();
            // When fudousan is false, everything before the first '│' is dropped and the '│'
            // itself is kept. Text without '│' stays whole.
            if ((!fudousan) && (text.IndexOf('│') >= 0)) {
                text = text.Substring(text.IndexOf('│')); // 土地Ｆだった場合は不要なスペースまで"│"をカット
            }
            return text;
        }

        public IEnumerator<TJSChar> GetEnumerator()
        {
            // Enumerates the underlying list, so changing the string during the loop makes the
            // enumerator throw InvalidOperationException.
            return this._col.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TJSCharStringList : List<TJSCharString> {
        public TJSCharStringList() {
        }
    }
}
