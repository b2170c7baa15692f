/*
 * Defines the fixed set of certificate verification result codes, each a single instance pairing a
 * numeric code with a Japanese message. The constructor is private, so only the static fields
 * exist; the static constructor puts them into a list that Find scans by code. GetJpString turns a
 * raw code from a response into display text, with a fallback for codes not in the set. Equality
 * compares codes only.
 */
using System.Collections.Generic;

namespace Legal.FENROBEX.Tokinet.DataModel {
    /// <summary>
    /// 証明書検索結果情報coreErrCode
    /// </summary>
    public class WsCertVerifyResultCode : System.IEquatable<WsCertVerifyResultCode> {
        /// <summary>
        /// 正常
        /// </summary>
        public static readonly WsCertVerifyResultCode Success = new WsCertVerifyResultCode(0, "認証パスの構築が成功し検証結果が正しい");
        /// <summary>
        /// 101	認証パス構築不可	認証パスを構築できない
        /// </summary>
        public static readonly WsCertVerifyResultCode E101 = new WsCertVerifyResultCode(101, "認証パス構築不可");

        /// <summary>
        /// 202	署名誤り証明書	認証パス中に署名の誤った証明書がある
        /// </summary>
        public static readonly WsCertVerifyResultCode E202 = new WsCertVerifyResultCode(202, "認証パス中に署名の誤った証明書が含まれる");
        /// <summary>
        /// 203	失効証明書	認証パス中に失効した証明書がある
        /// </summary>
        public static readonly WsCertVerifyResultCode E203 = new WsCertVerifyResultCode(203, "認証パス中に失効した証明書が含まれる");
        /// <summary>
        /// 204	POLICY MAPPINGS	認証パス中に Policy Mappings が Any-Policy に設定された証明書がある
        /// </summary>
        public static readonly WsCertVerifyResultCode E204 = new WsCertVerifyResultCode(204, "認証パス中にPolicy Mappings がAny-Policy に設定された証明書が含まれる");
        /// <summary>
        /// 205	GPKI 規格違反	認証パス中に GPKI の各種制約に違反した証明書がある
        /// </summary>
        public static readonly WsCertVerifyResultCode E205 = new WsCertVerifyResultCode(205, "認証パス中にGPKI の各種制約に違反した証明書が含まれる");
        /// <summary>
        /// 206	FAILURE_CERTSTATUS_UNKNOWN	認証パスにOCSP のCertStatus が unknown と応答される証明書がある
        /// </summary>
        public static readonly WsCertVerifyResultCode E206 = new WsCertVerifyResultCode(206, "認証パスにOCSP でのCertStatus がunknown と応答される証明書が含まれる");

        /// <summary>
        /// 301 ALGOE	証明書検証要求に推奨していない暗号アルゴリズムの検証対象証明書がある
        /// </summary>
        public static readonly WsCertVerifyResultCode E301 = new WsCertVerifyResultCode(301, "証明書検証要求に推奨していない暗号アルゴリズムの検証対象証明書が含まれる");
        /// <summary>
        /// 302	ALGOCA	
        /// 証明書検証要求に推奨していない暗号アルゴリズムの中間証明書もしくは
        /// トラストアンカー証明書、または、その両方がある
        /// </summary>
        public static readonly WsCertVerifyResultCode E302 = new WsCertVerifyResultCode(302, "証明書検証要求に推奨していない暗号アルゴリズムの中間証明書もしくはトラストアンカー証明書、または、その両方が含まれる");


        /// <summary>
        /// 商業登記の変更登記受付による保留中
        /// </summary>
        public static readonly WsCertVerifyResultCode E801 = new WsCertVerifyResultCode(801, "商業登記の変更登記受付による保留中");
        /// <summary>
        /// 商業登記の休止申請受付による保留中
        /// </summary>
        public static readonly WsCertVerifyResultCode E802 = new WsCertVerifyResultCode(802, "商業登記の休止申請受付による保留中");
        /// <summary>
        /// 商業登記の変更登記受付・休止申請受付による保留中
        /// </summary>
        public static readonly WsCertVerifyResultCode E803 = new WsCertVerifyResultCode(803, "商業登記の変更登記受付・休止申請受付による保留中");
        /// <summary>
        /// GPKI の証明書検証サーバ側で要求の受付けを拒否した
        /// </summary>
        public static readonly WsCertVerifyResultCode E901 = new WsCertVerifyResultCode(901, "GPKI の証明書検証サーバ側で要求の受付けを拒否した");
        /// <summary>
        /// GPKI の証明書検証サーバにて要求がタイムアウトとなった
        /// </summary>
        public static readonly WsCertVerifyResultCode E902 = new WsCertVerifyResultCode(902, "GPKI の証明書検証サーバにて要求がタイムアウトとなった");
        /// <summary>
        /// 証明書検証サーバにてタイムアウトが発生した
        /// </summary>
        public static readonly WsCertVerifyResultCode E903 = new WsCertVerifyResultCode(903, "証明書検証サーバにてタイムアウトが発生した");
        /// <summary>
        /// 証明書に問題がある
        /// </summary>
        public static readonly WsCertVerifyResultCode E999 = new WsCertVerifyResultCode(999, "証明書に問題がある");



        #region メタデータ
        /// <summary>
        /// Lookup registry in declaration order; a new code field must also be added in the static
        /// constructor, or Find and GetJpString will not see it.
        /// </summary>
        static List<WsCertVerifyResultCode> _items = null;

        /// <summary>
        /// Static field initializers run before this body, so every field added here is already
        /// constructed.
        /// </summary>
        static WsCertVerifyResultCode() {
            _items = new List<WsCertVerifyResultCode>();
            _items.Add(Success);
            _items.Add(E101);
            _items.Add(E202);
            _items.Add(E203);
            _items.Add(E204);
            _items.Add(E205);
            _items.Add(E206);
            _items.Add(E301);
            _items.Add(E302);
            _items.Add(E801);
            _items.Add(E802);
            _items.Add(E803);
            _items.Add(E901);
            _items.Add(E902);
            _items.Add(E903);
            _items.Add(E999);
        }

        /// <summary>
        /// Linear scan of the 16 entries returning the first match; an unlisted code such as 201
        /// returns null rather than throwing.
        /// </summary>
        public static WsCertVerifyResultCode Find(int code) {
            foreach (WsCertVerifyResultCode item in _items) {
                if (item.Code == code) {
                    return item;
                }
            }

            // Callers must handle this null; GetJpString does.
            return null;
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// For 203 this returns the revoked-certificate message; for 7, which is not in the set, it
        /// returns the code followed by the unknown-status text, so the result is never null.
        /// </summary>
        public static string GetJpString(int code) {
            WsCertVerifyResultCode item = Find(code);
            if (item != null) {
                return item.JpString;
            } else {
                return string.Format("{0}:不明なステータスです", code);
            }
        }
        #endregion

        #region コンストラクタ
        // 外部から権限を付加できないように、コンストラクタを制御
        WsCertVerifyResultCode(int code, string jpStr) {
            // The fields are set only here and never written again, so each instance is immutable
            // once its static initializer has run.
            _code = code;
            _jpStr = jpStr;
        }
        #endregion

        #region アクセサ
        // アクセサ
        public int Code {
            get { return _code; }
        }
        public string JpString {
            get { return _jpStr; }
        }
        #endregion

        #region フィールド
        private int _code;
        private string _jpStr;
        #endregion

        //================== provide live binding operator method
        #region 等価・比較メソッド
        public bool Equals(WsCertVerifyResultCode other) {
            // Casting to object makes this a reference null check.
            if ((object)other == null) {
                return false;
            }
            // Messages are not compared; two instances are equal when their codes are.
            return _code.Equals(other._code);
        }
        public override bool Equals(object obj) {
            // The as-cast yields null for any other type, so comparing with a non-code object
            // returns false.
            WsCertVerifyResultCode ct = (obj as WsCertVerifyResultCode);
            if (((object)ct) != null) {
                return this.Equals(ct);
            } else {
                return false;
            }
        }
        public override int GetHashCode() {
            // Mixes code and message; because each code has exactly one instance with one message,
            // instances that are equal by code hash alike.
            return _code.GetHashCode() ^ _jpStr.GetHashCode();
        }
        #endregion
    }
}
