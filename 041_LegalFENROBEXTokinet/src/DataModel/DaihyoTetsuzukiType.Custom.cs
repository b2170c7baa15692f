/*
 * Maps procedure IDs onto a fixed table of representative procedures and answers questions about
 * them. Get compares the leading characters of a caller's ID against a chain of known prefixes,
 * ignoring case. It returns the one shared static instance whose prefix matches, and throws when
 * the input is null, empty or matches none. Each instance holds a full representative ID and a
 * ShinseiTetsuzukiSyurui kind, both fixed at construction. GyomuKubun works out the business
 * category from the first four characters of that ID, while IsOtsugo and HasKobunsho test the kind
 * against fixed lists.
 */
using System;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// Immutable pairing of a representative ID and a kind. The constructor is private, so the only
    /// instances are the static readonly fields at the bottom of this class. Each call to Get for
    /// the same family therefore returns the same object, and reference comparison of results is
    /// enough to tell procedures apart.
    /// </summary>
    public class DaihyoTetsuzukiInfo
    {

        /// <summary>
        /// The full representative ID, set once in the constructor and never changed. GyomuKubun
        /// reads its first four characters on every call, so the category depends on this string
        /// and not on what the caller passed to Get.
        /// </summary>
        string _tetsuzukiId;
        /// <summary>
        /// The kind passed in alongside the ID; it is not computed from the ID. IsOtsugo and
        /// HasKobunsho switch on it, so editing an ID string in the table below leaves those
        /// answers unchanged.
        /// </summary>
        ShinseiTetsuzukiSyurui _tetsuzukiSyurui;

        /// <summary>
        /// Resolves any ID to its representative instance by testing prefixes from top to bottom
        /// and returning on the first hit. For example, "hm0601000240001" fails the earlier checks
        /// and matches "HM060100024", returning ShogyoShinseishoTokiJikoShitenDoji. No listed
        /// prefix begins with another listed prefix, so the order of the checks does not change
        /// which instance comes back.
        /// </summary>
        public static DaihyoTetsuzukiInfo Get(string tetsuzukiId)
        {
            // Null and empty input both stop here with ArgumentNullException. A whitespace-only
            // string passes this guard, matches no prefix and ends at the plain Exception at the
            // bottom.
            if (string.IsNullOrEmpty(tetsuzukiId))
            {
                throw new ArgumentNullException("tetsuzukiIdが指定されていない");
            }

            // Ordinal comparison ignoring case, with no culture rules, so "HM050110" and
            // "hm050110" behave alike. This real-estate group uses 8-character prefixes. Any ID
            // continuing those 8 characters lands here, so "HM0501100110001" and "HM050110999"
            // both return FudosanHyojiShinseisho.
            if (tetsuzukiId.StartsWith("HM050110", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanHyojiShinseisho;
            }
            if (tetsuzukiId.StartsWith("HM050120", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanKenriShinseisho;
            }
            if (tetsuzukiId.StartsWith("HM050210", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanHyojiShokutakusho;
            }
            if (tetsuzukiId.StartsWith("HM050220", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanKenriShokutakusho;
            }
            // Matches FudosanShomeiSeikyu's ID "HM0500000100001". No other representative ID
            // starts with "HM050000", so placing this check after the four above loses nothing.
            if (tetsuzukiId.StartsWith("HM050000", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanShomeiSeikyu;
            }
            // From here the real-estate checks use 10-character prefixes. For example,
            // "HM0504000300001" fails "HM05040001" and "HM05040002" at the tenth character, then
            // matches below as FudosanTosikiMisikkouShoukai.
            if (tetsuzukiId.StartsWith("HM05040001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanTosikiYukoShomei;
            }
            if (tetsuzukiId.StartsWith("HM05040002", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanTosikiFutuchiShikkoShomei;
            }
            if (tetsuzukiId.StartsWith("HM05040003", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanTosikiMisikkouShoukai;
            }
            if (tetsuzukiId.StartsWith("HM05030001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanTosikiShikkoMoshidesho;
            }
            if (tetsuzukiId.StartsWith("HM05070001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanTosikiDownload;
            }
            if (tetsuzukiId.StartsWith("HM05050001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanTorisageShinsei;
            }
            if (tetsuzukiId.StartsWith("HM05050002", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanTorisageShokutaku;
            }
            if (tetsuzukiId.StartsWith("HM05060001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanJizentuchiMoshidesho;
            }
            // Does not collide with the "HM050110" check above: "HM05011999" has '9' where that
            // prefix has '0' at the eighth character. FudosanOnlineShoriMoshide's own ID
            // "HM0501199910001" therefore falls through to this branch.
            if (tetsuzukiId.StartsWith("HM05011999", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanOnlineShoriMoshide;
            }
            if (tetsuzukiId.StartsWith("HM05050999", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanOnlineShoriTorisage;
            }
            // The same reasoning applies here: "HM050125…" differs from "HM050120" and "HM050110"
            // at the eighth character, so trust-record IDs are not caught by the earlier
            // 8-character checks.
            if (tetsuzukiId.StartsWith("HM05012501", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanShintakuKirokuShinseisho;
            }
            if (tetsuzukiId.StartsWith("HM05022501", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.FudosanShintakuKirokuShokutakusho;
            }

            // Commercial application and commission IDs use 11-character prefixes, and the
            // eleventh character separates the plain kinds ('0') from the TokiJiko kinds ('4').
            // "HM0601000140001" fails this check at that character and is matched further down as
            // ShogyoShinseishoTokiJikoKaisha.
            if (tetsuzukiId.StartsWith("HM060100010", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShinseishoKaisha;
            }
            if (tetsuzukiId.StartsWith("HM060100020", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShinseishoShitenDoji;
            }
            if (tetsuzukiId.StartsWith("HM060100030", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShinseishoHojin;
            }
            if (tetsuzukiId.StartsWith("HM060100040", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShinseishoJutaruJimushoDoji;
            }
            if (tetsuzukiId.StartsWith("HM060100050", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShinseishoKojin;
            }
            if (tetsuzukiId.StartsWith("HM060200010", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShokutakuKaisha;
            }
            if (tetsuzukiId.StartsWith("HM060200020", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShokutakuShitenDoji;
            }
            if (tetsuzukiId.StartsWith("HM060200030", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShokutakuHojin;
            }
            if (tetsuzukiId.StartsWith("HM060200040", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShokutakuJutaruJimushoDoji;
            }
            if (tetsuzukiId.StartsWith("HM060200050", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShokutakuKojin;
            }
            // Withdrawal prefixes under "HM0605"; the tenth character picks application ('1') or
            // commission ('2').
            if (tetsuzukiId.StartsWith("HM06050001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoTorisageShinsei;
            }
            if (tetsuzukiId.StartsWith("HM06050002", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoTorisageShokutaku;
            }
            // These four "HM060000…" prefixes lead to the only commercial kinds that IsOtsugo
            // reports as true.
            if (tetsuzukiId.StartsWith("HM06000001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoSeikyuTokijiko;
            }
            if (tetsuzukiId.StartsWith("HM06000002", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoSeikyuInkan;
            }
            if (tetsuzukiId.StartsWith("HM06000003", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoSeikyuSiken;
            }
            if (tetsuzukiId.StartsWith("HM06000004", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoSeikyuDosan;
            }
            // Cannot be confused with the "HM06010001…" prefixes: "HM06010999" has '9' at the
            // eighth character where they have '0'.
            if (tetsuzukiId.StartsWith("HM06010999", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoOnlineShoriMoshide;
            }
            if (tetsuzukiId.StartsWith("HM06050999", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoOnlineShoriTorisage;
            }
            // Reached only when the eleventh character is '4', so none of the plain commercial
            // checks above can have matched first.
            if (tetsuzukiId.StartsWith("HM060100014", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShinseishoTokiJikoKaisha;
            }
            if (tetsuzukiId.StartsWith("HM060100024", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShinseishoTokiJikoShitenDoji;
            }
            if (tetsuzukiId.StartsWith("HM060100034", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShinseishoTokiJikoHojin;
            }
            if (tetsuzukiId.StartsWith("HM060100044", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShinseishoTokiJikoJutaruJimushoDoji;
            }
            if (tetsuzukiId.StartsWith("HM060100054", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShinseishoTokiJikoKojin;
            }
            if (tetsuzukiId.StartsWith("HM060200014", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShokutakuTokiJikoKaisha;
            }
            if (tetsuzukiId.StartsWith("HM060200024", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShokutakuTokiJikoShitenDoji;
            }
            if (tetsuzukiId.StartsWith("HM060200034", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShokutakuTokiJikoHojin;
            }
            if (tetsuzukiId.StartsWith("HM060200044", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShokutakuTokiJikoJutaruJimushoDoji;
            }
            if (tetsuzukiId.StartsWith("HM060200054", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.ShogyoShokutakuTokiJikoKojin;
            }
            // Saiken IDs use 12-character prefixes, and the last character of the prefix separates
            // the four kinds, for example "HM0800102005" for the application and "HM0800102006"
            // for the data kind.
            if (tetsuzukiId.StartsWith("HM0800102005", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SaikenShinseisho;
            }
            if (tetsuzukiId.StartsWith("HM0800103008", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SaikenGaiyoShomeisho;
            }
            if (tetsuzukiId.StartsWith("HM0800103009", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SaikenTokijikoShomeisho;
            }
            if (tetsuzukiId.StartsWith("HM0800102006", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SaikenJizenTeikyoData;
            }
            // Same 12-character layout as the Saiken group, but under "HM12", which GyomuKubun
            // maps to Dosan.
            if (tetsuzukiId.StartsWith("HM1200102005", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.DosanShinseisho;
            }
            if (tetsuzukiId.StartsWith("HM1200103006", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.DosanGaiyoShomeisho;
            }
            if (tetsuzukiId.StartsWith("HM1200103007", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.DosanTokijikoShomeisho;
            }
            if (tetsuzukiId.StartsWith("HM1200102006", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.DosanJizenTeikyoData;
            }
            // Deposit, guardianship and notarial checks use prefixes as long as the full
            // 15-character representative IDs. Only input that begins with a complete
            // representative ID matches. For example, "HM0900000010002" matches none of these and
            // ends at the final throw.
            if (tetsuzukiId.StartsWith("HM0900000010001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuChidaiBensaiSign;
            }
            if (tetsuzukiId.StartsWith("HM0900000020001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuSaibanHoshouSign;
            }
            if (tetsuzukiId.StartsWith("HM0900000030001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuEigyouHoshouSign;
            }
            if (tetsuzukiId.StartsWith("HM0900000080001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuKyuuyoSaikenSign;
            }
            if (tetsuzukiId.StartsWith("HM0900000040001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuSonotaSign;
            }
            if (tetsuzukiId.StartsWith("HM0900100010001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuChidaiBensaiNoSign;
            }
            if (tetsuzukiId.StartsWith("HM0900100020001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuSaibanHoshouNoSign;
            }
            if (tetsuzukiId.StartsWith("HM0900100030001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuEigyouHoshouNoSign;
            }
            if (tetsuzukiId.StartsWith("HM0900100080001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuKyuuyoSaikenNoSign;
            }
            if (tetsuzukiId.StartsWith("HM0900100040001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuSonotaNoSign;
            }
            // The transfer variants are numbered 5 to 7 in the eleventh character, between the
            // plain kinds' 1 to 4 and 8. Each is a separate exact prefix, so their position in the
            // chain does not matter.
            if (tetsuzukiId.StartsWith("HM0900000050001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuFurikaeSaibanHoshouSign;
            }
            if (tetsuzukiId.StartsWith("HM0900000060001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuFurikaeEigyouHoshouSign;
            }
            if (tetsuzukiId.StartsWith("HM0900000070001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuFurikaeSonotaSign;
            }
            if (tetsuzukiId.StartsWith("HM0900100050001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuFurikaeSaibanHoshouNoSign;
            }
            if (tetsuzukiId.StartsWith("HM0900100060001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuFurikaeEigyouHoshouNoSign;
            }
            if (tetsuzukiId.StartsWith("HM0900100070001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuFurikaeSonotaNoSign;
            }
            // The "HM0910" IDs are still in the Kyoutaku category, because GyomuKubun only looks
            // at the first four characters, "HM09".
            if (tetsuzukiId.StartsWith("HM0910000010001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuSeikyuuKyoutakukinSign;
            }
            if (tetsuzukiId.StartsWith("HM0910000020001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuSeikyuuFurikaeKokusaiSign;
            }
            if (tetsuzukiId.StartsWith("HM0910000030001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuSeikyuuRisokuSign;
            }
            // Withdrawal IDs under "HM0905", signed ('0') or unsigned ('1') at the seventh
            // character. HasKobunsho returns false for both.
            if (tetsuzukiId.StartsWith("HM0905000010001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuTorisageshoSign;
            }
            if (tetsuzukiId.StartsWith("HM0905100010001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KyoutakuTorisageshoNoSign;
            }
            // Guardianship IDs all start with "HM07" and are matched in full, so GyomuKubun
            // reports SKouken for every one of them.
            if (tetsuzukiId.StartsWith("HM0700003200001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SkoukenHenkouToukiShinsei;
            }
            if (tetsuzukiId.StartsWith("HM0700004200001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SkoukenShuuryouToukiShinsei;
            }
            if (tetsuzukiId.StartsWith("HM0700012000001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SkoukenToukiJikouShoumeiKouken;
            }
            if (tetsuzukiId.StartsWith("HM0700012100001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SkoukenToukiJikouShoumeiHeisa;
            }
            if (tetsuzukiId.StartsWith("HM0700011000001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SkoukenToukiJikouSareteinaiKouken;
            }
            if (tetsuzukiId.StartsWith("HM0700011100001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SkoukenToukiJikouSareteinaiHeisa;
            }
            if (tetsuzukiId.StartsWith("HM0700008200001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.SkoukenTorisage;
            }
            // The Ninsho check ("…002") comes before Hiduke ("…001"). The fifteenth character
            // differs, so either order returns the same result.
            if (tetsuzukiId.StartsWith("HM1000000001002", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KoshoNinshoShokutaku;
            }
            if (tetsuzukiId.StartsWith("HM1000000001001", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KoshoHidukeSeikyu;
            }
            if (tetsuzukiId.StartsWith("HM1000000001003", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KoshoDoitsuShomeiSeikyu;
            }
            if (tetsuzukiId.StartsWith("HM1000000001004", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KoshoDoitsuTeikyoSeikyu;
            }
            if (tetsuzukiId.StartsWith("HM1000000001005", StringComparison.OrdinalIgnoreCase))
            {
                return DaihyoTetsuzukiInfo.KoshoTyuushiSeikyu;
            }

            // Reached by any non-empty ID that no prefix covers, including IDs inside a known
            // family, such as "HM0504000400001". It throws the base Exception type, so a caller
            // can only tell it apart from other failures by its message.
            throw new Exception("代表手続きを特定できませんでした");
        }


        /// <summary>
        /// Stores both values as given, with no check. It is only called by the static field
        /// initializers below, so every instance's ID and kind come from that table.
        /// </summary>
        private DaihyoTetsuzukiInfo(string tetsuzukiId, ShinseiTetsuzukiSyurui tetsuzukiSyurui)
        {
            this._tetsuzukiId = tetsuzukiId;
            this._tetsuzukiSyurui = tetsuzukiSyurui;
        }

        /// <summary>
        /// Returns the representative ID held by the instance, not the caller's input.
        /// Get("HM0501100110099").TetsuzukiID yields "HM0501100110001".
        /// </summary>
        public String TetsuzukiID { get { return _tetsuzukiId; } }

        /// <summary>
        /// Recomputed on every read from the first four characters of the ID. Every ID in the
        /// static table starts with one of the seven codes tested here, so instances of this class
        /// always get a category.
        /// </summary>
        public ShinseiGyomuKubun GyomuKubun {
            get
            {
                if (TetsuzukiID.StartsWith("HM05", StringComparison.OrdinalIgnoreCase))
                {
                    return ShinseiGyomuKubun.Fudosan;
                }
                if (TetsuzukiID.StartsWith("HM06", StringComparison.OrdinalIgnoreCase))
                {
                    return ShinseiGyomuKubun.Shogyo;
                }
                if (TetsuzukiID.StartsWith("HM08", StringComparison.OrdinalIgnoreCase))
                {
                    return ShinseiGyomuKubun.Saiken;
                }
                if (TetsuzukiID.StartsWith("HM12", StringComparison.OrdinalIgnoreCase))
                {
                    return ShinseiGyomuKubun.Dosan;
                }
                if (TetsuzukiID.StartsWith("HM10", StringComparison.OrdinalIgnoreCase))
                {
                    return ShinseiGyomuKubun.Kosho;
                }
                if (TetsuzukiID.StartsWith("HM09", StringComparison.OrdinalIgnoreCase))
                {
                    return ShinseiGyomuKubun.Kyoutaku;
                }
                if (TetsuzukiID.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
                {
                    return ShinseiGyomuKubun.SKouken;
                }

                // Only reachable if an instance's ID starts with a code not listed above.
                throw new Exception("業務区分が特定できません");

            }
        }

        /// <summary>
        /// Exposes the kind that was passed to the constructor. Both switch properties below read
        /// it through this getter.
        /// </summary>
        public ShinseiTetsuzukiSyurui TetsuzukiSyurui { get { return _tetsuzukiSyurui; } }

        /// <summary>
        /// True only for FudosanShomeiSeikyu and the four ShogyoSeikyu kinds; any other value falls
        /// to default and gives false. Traced through Get, "HM0600000200001" yields
        /// ShogyoSeikyuInkan, so IsOtsugo is true, while "HM0601000100001" yields
        /// ShogyoShinseishoKaisha, so it is false.
        /// </summary>
        public bool IsOtsugo
        {
            get
            {
                switch (this.TetsuzukiSyurui)
                {
                    case ShinseiTetsuzukiSyurui.FudosanShomeiSeikyu:
                    case ShinseiTetsuzukiSyurui.ShogyoSeikyuTokijiko:
                    case ShinseiTetsuzukiSyurui.ShogyoSeikyuInkan:
                    case ShinseiTetsuzukiSyurui.ShogyoSeikyuSiken:
                    case ShinseiTetsuzukiSyurui.ShogyoSeikyuDosan:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// True for the six real-estate application and commission kinds, including the
        /// trust-record ones. It is also true for 19 of the 21 Kyoutaku kinds (all but the two
        /// withdrawal kinds), the four SkoukenToukiJikou kinds, KoshoHidukeSeikyu and
        /// KoshoDoitsuShomeiSeikyu. Every commercial, Saiken and Dosan kind, and any kind not
        /// listed, returns false.
        /// </summary>
        public bool HasKobunsho
        {
            get
            {
                switch (this.TetsuzukiSyurui)
                {
                    case ShinseiTetsuzukiSyurui.FudosanHyojiShinseisho:
                    case ShinseiTetsuzukiSyurui.FudosanKenriShinseisho:
                    case ShinseiTetsuzukiSyurui.FudosanHyojiShokutakusho:
                    case ShinseiTetsuzukiSyurui.FudosanKenriShokutakusho:
                    case ShinseiTetsuzukiSyurui.FudosanShintakuKirokuShinseisho:
                    case ShinseiTetsuzukiSyurui.FudosanShintakuKirokuShokutakusho:

                    case ShinseiTetsuzukiSyurui.KyoutakuChidaiBensaiSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuSaibanHoshouSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuEigyouHoshouSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuKyuuyoSaikenSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuSonotaSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuChidaiBensaiNoSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuSaibanHoshouNoSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuEigyouHoshouNoSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuKyuuyoSaikenNoSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuSonotaNoSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuFurikaeSaibanHoshouSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuFurikaeEigyouHoshouSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuFurikaeSonotaSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuFurikaeSaibanHoshouNoSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuFurikaeEigyouHoshouNoSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuFurikaeSonotaNoSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuSeikyuuKyoutakukinSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuSeikyuuFurikaeKokusaiSign:
                    case ShinseiTetsuzukiSyurui.KyoutakuSeikyuuRisokuSign:

                    case ShinseiTetsuzukiSyurui.SkoukenToukiJikouShoumeiKouken:
                    case ShinseiTetsuzukiSyurui.SkoukenToukiJikouShoumeiHeisa:
                    case ShinseiTetsuzukiSyurui.SkoukenToukiJikouSareteinaiKouken:
                    case ShinseiTetsuzukiSyurui.SkoukenToukiJikouSareteinaiHeisa:

                    case ShinseiTetsuzukiSyurui.KoshoHidukeSeikyu:
                    case ShinseiTetsuzukiSyurui.KoshoDoitsuShomeiSeikyu:
                        return true;
                    default:
                        return false;
                }
            }
        }


        #region 代表手続種類

        //代表手続一覧
        public static readonly DaihyoTetsuzukiInfo FudosanHyojiShinseisho = new DaihyoTetsuzukiInfo("HM0501100110001", ShinseiTetsuzukiSyurui.FudosanHyojiShinseisho);
        /// <summary>
        /// Each field is created once when the class's static fields are initialized, and Get
        /// returns these same objects. A new entry needs a field here and a Get branch whose prefix
        /// neither begins another prefix nor is begun by one. It also needs a GyomuKubun branch if
        /// its first four characters are new, and switch cases in IsOtsugo or HasKobunsho where
        /// they apply.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo FudosanKenriShinseisho = new DaihyoTetsuzukiInfo("HM0501200110001", ShinseiTetsuzukiSyurui.FudosanKenriShinseisho);
        public static readonly DaihyoTetsuzukiInfo FudosanHyojiShokutakusho = new DaihyoTetsuzukiInfo("HM0502100110001", ShinseiTetsuzukiSyurui.FudosanHyojiShokutakusho);
        public static readonly DaihyoTetsuzukiInfo FudosanKenriShokutakusho = new DaihyoTetsuzukiInfo("HM0502200100001", ShinseiTetsuzukiSyurui.FudosanKenriShokutakusho);
        /// <summary>
        /// Get reaches this entry with the 8-character prefix "HM050000". IsOtsugo is true for its
        /// kind.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo FudosanShomeiSeikyu = new DaihyoTetsuzukiInfo("HM0500000100001", ShinseiTetsuzukiSyurui.FudosanShomeiSeikyu);
        public static readonly DaihyoTetsuzukiInfo FudosanTosikiYukoShomei = new DaihyoTetsuzukiInfo("HM0504000100001", ShinseiTetsuzukiSyurui.FudosanTosikiYukoShomei);
        public static readonly DaihyoTetsuzukiInfo FudosanTosikiFutuchiShikkoShomei = new DaihyoTetsuzukiInfo("HM0504000200001", ShinseiTetsuzukiSyurui.FudosanTosikiFutuchiShikkoShomei);
        public static readonly DaihyoTetsuzukiInfo FudosanTosikiShikkoMoshidesho = new DaihyoTetsuzukiInfo("HM0503000100001", ShinseiTetsuzukiSyurui.FudosanTosikiShikkoMoshidesho);
        public static readonly DaihyoTetsuzukiInfo FudosanTosikiDownload = new DaihyoTetsuzukiInfo("HM0507000100001", ShinseiTetsuzukiSyurui.FudosanTosikiDownload);
        public static readonly DaihyoTetsuzukiInfo FudosanTorisageShinsei = new DaihyoTetsuzukiInfo("HM0505000100001", ShinseiTetsuzukiSyurui.FudosanTorisageShinsei);
        public static readonly DaihyoTetsuzukiInfo FudosanTorisageShokutaku = new DaihyoTetsuzukiInfo("HM0505000200001", ShinseiTetsuzukiSyurui.FudosanTorisageShokutaku);
        public static readonly DaihyoTetsuzukiInfo FudosanJizentuchiMoshidesho = new DaihyoTetsuzukiInfo("HM0506000100001", ShinseiTetsuzukiSyurui.FudosanJizentuchiMoshidesho);
        /// <summary>
        /// Shares "HM0501" with FudosanHyojiShinseisho's ID but has '9' at the eighth character, so
        /// Get's "HM050110" check does not claim it.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo FudosanOnlineShoriMoshide = new DaihyoTetsuzukiInfo("HM0501199910001", ShinseiTetsuzukiSyurui.FudosanOnlineShoriMoshide);
        public static readonly DaihyoTetsuzukiInfo FudosanOnlineShoriTorisage = new DaihyoTetsuzukiInfo("HM0505099900001", ShinseiTetsuzukiSyurui.FudosanOnlineShoriTorisage);
        public static readonly DaihyoTetsuzukiInfo FudosanShintakuKirokuShinseisho = new DaihyoTetsuzukiInfo("HM0501250110001", ShinseiTetsuzukiSyurui.FudosanShintakuKirokuShinseisho);
        public static readonly DaihyoTetsuzukiInfo FudosanShintakuKirokuShokutakusho = new DaihyoTetsuzukiInfo("HM0502250100001", ShinseiTetsuzukiSyurui.FudosanShintakuKirokuShokutakusho);
        public static readonly DaihyoTetsuzukiInfo FudosanTosikiMisikkouShoukai = new DaihyoTetsuzukiInfo("HM0504000300001", ShinseiTetsuzukiSyurui.FudosanTosikiMisikkouShoukai);

        /// <summary>
        /// Get uses the first 11 characters of these IDs, whose eleventh character is '0'.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo ShogyoShinseishoKaisha = new DaihyoTetsuzukiInfo("HM0601000100001", ShinseiTetsuzukiSyurui.ShogyoShinseishoKaisha);
        public static readonly DaihyoTetsuzukiInfo ShogyoShinseishoShitenDoji = new DaihyoTetsuzukiInfo("HM0601000200001", ShinseiTetsuzukiSyurui.ShogyoShinseishoShitenDoji);
        public static readonly DaihyoTetsuzukiInfo ShogyoShinseishoHojin = new DaihyoTetsuzukiInfo("HM0601000300001", ShinseiTetsuzukiSyurui.ShogyoShinseishoHojin);
        public static readonly DaihyoTetsuzukiInfo ShogyoShinseishoJutaruJimushoDoji = new DaihyoTetsuzukiInfo("HM0601000400001", ShinseiTetsuzukiSyurui.ShogyoShinseishoJutaruJimushoDoji);
        public static readonly DaihyoTetsuzukiInfo ShogyoShinseishoKojin = new DaihyoTetsuzukiInfo("HM0601000500001", ShinseiTetsuzukiSyurui.ShogyoShinseishoKojin);

        public static readonly DaihyoTetsuzukiInfo ShogyoShokutakuKaisha = new DaihyoTetsuzukiInfo("HM0602000100001", ShinseiTetsuzukiSyurui.ShogyoShokutakuKaisha);
        public static readonly DaihyoTetsuzukiInfo ShogyoShokutakuShitenDoji = new DaihyoTetsuzukiInfo("HM0602000200001", ShinseiTetsuzukiSyurui.ShogyoShokutakuShitenDoji);
        public static readonly DaihyoTetsuzukiInfo ShogyoShokutakuHojin = new DaihyoTetsuzukiInfo("HM0602000300001", ShinseiTetsuzukiSyurui.ShogyoShokutakuHojin);
        public static readonly DaihyoTetsuzukiInfo ShogyoShokutakuJutaruJimushoDoji = new DaihyoTetsuzukiInfo("HM0602000400001", ShinseiTetsuzukiSyurui.ShogyoShokutakuJutaruJimushoDoji);
        public static readonly DaihyoTetsuzukiInfo ShogyoShokutakuKojin = new DaihyoTetsuzukiInfo("HM0602000500001", ShinseiTetsuzukiSyurui.ShogyoShokutakuKojin);

        public static readonly DaihyoTetsuzukiInfo ShogyoTorisageShinsei = new DaihyoTetsuzukiInfo("HM0605000100001", ShinseiTetsuzukiSyurui.ShogyoTorisageShinsei);
        public static readonly DaihyoTetsuzukiInfo ShogyoTorisageShokutaku = new DaihyoTetsuzukiInfo("HM0605000200001", ShinseiTetsuzukiSyurui.ShogyoTorisageShokutaku);

        /// <summary>
        /// Get matches these on 10-character prefixes "HM06000001" to "HM06000004"; they are the
        /// four commercial kinds IsOtsugo marks true.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo ShogyoSeikyuTokijiko = new DaihyoTetsuzukiInfo("HM0600000100001", ShinseiTetsuzukiSyurui.ShogyoSeikyuTokijiko);
        public static readonly DaihyoTetsuzukiInfo ShogyoSeikyuInkan = new DaihyoTetsuzukiInfo("HM0600000200001", ShinseiTetsuzukiSyurui.ShogyoSeikyuInkan);
        public static readonly DaihyoTetsuzukiInfo ShogyoSeikyuSiken = new DaihyoTetsuzukiInfo("HM0600000300001", ShinseiTetsuzukiSyurui.ShogyoSeikyuSiken);
        public static readonly DaihyoTetsuzukiInfo ShogyoSeikyuDosan = new DaihyoTetsuzukiInfo("HM0600000400001", ShinseiTetsuzukiSyurui.ShogyoSeikyuDosan);

        //赤黒判定時商業登記申請書
        public static readonly DaihyoTetsuzukiInfo ShogyoShinseishoTokiJikoKaisha = new DaihyoTetsuzukiInfo("HM0601000140001", ShinseiTetsuzukiSyurui.ShogyoShinseishoTokiJikoKaisha);
        /// <summary>
        /// Differs from the plain commercial entries only by '4' in the eleventh character, which
        /// is what Get's "HM0601000x4" prefixes test.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo ShogyoShinseishoTokiJikoShitenDoji = new DaihyoTetsuzukiInfo("HM0601000240001", ShinseiTetsuzukiSyurui.ShogyoShinseishoTokiJikoShitenDoji);
        public static readonly DaihyoTetsuzukiInfo ShogyoShinseishoTokiJikoHojin = new DaihyoTetsuzukiInfo("HM0601000340001", ShinseiTetsuzukiSyurui.ShogyoShinseishoTokiJikoHojin);
        public static readonly DaihyoTetsuzukiInfo ShogyoShinseishoTokiJikoJutaruJimushoDoji = new DaihyoTetsuzukiInfo("HM0601000440001", ShinseiTetsuzukiSyurui.ShogyoShinseishoTokiJikoJutaruJimushoDoji);
        public static readonly DaihyoTetsuzukiInfo ShogyoShinseishoTokiJikoKojin = new DaihyoTetsuzukiInfo("HM0601000540001", ShinseiTetsuzukiSyurui.ShogyoShinseishoTokiJikoKojin);

        public static readonly DaihyoTetsuzukiInfo ShogyoShokutakuTokiJikoKaisha = new DaihyoTetsuzukiInfo("HM0602000140001", ShinseiTetsuzukiSyurui.ShogyoShokutakuTokiJikoKaisha);
        public static readonly DaihyoTetsuzukiInfo ShogyoShokutakuTokiJikoShitenDoji = new DaihyoTetsuzukiInfo("HM0602000240001", ShinseiTetsuzukiSyurui.ShogyoShokutakuTokiJikoShitenDoji);
        public static readonly DaihyoTetsuzukiInfo ShogyoShokutakuTokiJikoHojin = new DaihyoTetsuzukiInfo("HM0602000340001", ShinseiTetsuzukiSyurui.ShogyoShokutakuTokiJikoHojin);
        public static readonly DaihyoTetsuzukiInfo ShogyoShokutakuTokiJikoJutaruJimushoDoji = new DaihyoTetsuzukiInfo("HM0602000440001", ShinseiTetsuzukiSyurui.ShogyoShokutakuTokiJikoJutaruJimushoDoji);
        public static readonly DaihyoTetsuzukiInfo ShogyoShokutakuTokiJikoKojin = new DaihyoTetsuzukiInfo("HM0602000540001", ShinseiTetsuzukiSyurui.ShogyoShokutakuTokiJikoKojin);

        /// <summary>
        /// The eighth character '9' keeps these IDs clear of the "HM06010001…" and "HM06050001…"
        /// prefixes used above.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo ShogyoOnlineShoriMoshide = new DaihyoTetsuzukiInfo("HM0601099900001", ShinseiTetsuzukiSyurui.ShogyoOnlineShoriMoshide);
        public static readonly DaihyoTetsuzukiInfo ShogyoOnlineShoriTorisage = new DaihyoTetsuzukiInfo("HM0605099900001", ShinseiTetsuzukiSyurui.ShogyoOnlineShoriTorisage);

        /// <summary>
        /// Get matches these on their first 12 characters, so the three trailing digits play no
        /// part in the lookup.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo SaikenShinseisho = new DaihyoTetsuzukiInfo("HM0800102005001", ShinseiTetsuzukiSyurui.SaikenShinseisho);
        public static readonly DaihyoTetsuzukiInfo SaikenGaiyoShomeisho = new DaihyoTetsuzukiInfo("HM0800103008001", ShinseiTetsuzukiSyurui.SaikenGaiyoShomeisho);
        public static readonly DaihyoTetsuzukiInfo SaikenTokijikoShomeisho = new DaihyoTetsuzukiInfo("HM0800103009001", ShinseiTetsuzukiSyurui.SaikenTokijikoShomeisho);
        public static readonly DaihyoTetsuzukiInfo SaikenJizenTeikyoData = new DaihyoTetsuzukiInfo("HM0800102006001", ShinseiTetsuzukiSyurui.SaikenJizenTeikyoData);

        public static readonly DaihyoTetsuzukiInfo DosanShinseisho = new DaihyoTetsuzukiInfo("HM1200102005001", ShinseiTetsuzukiSyurui.DosanShinseisho);
        public static readonly DaihyoTetsuzukiInfo DosanGaiyoShomeisho = new DaihyoTetsuzukiInfo("HM1200103006001", ShinseiTetsuzukiSyurui.DosanGaiyoShomeisho);
        public static readonly DaihyoTetsuzukiInfo DosanTokijikoShomeisho = new DaihyoTetsuzukiInfo("HM1200103007001", ShinseiTetsuzukiSyurui.DosanTokijikoShomeisho);
        public static readonly DaihyoTetsuzukiInfo DosanJizenTeikyoData = new DaihyoTetsuzukiInfo("HM1200102006001", ShinseiTetsuzukiSyurui.SaikenJizenTeikyoData);

        /// <summary>
        /// Get's prefixes for this group are these full 15-character IDs, so the lookup here is
        /// effectively an exact match on the start of the input.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo KyoutakuChidaiBensaiSign = new DaihyoTetsuzukiInfo("HM0900000010001", ShinseiTetsuzukiSyurui.KyoutakuChidaiBensaiSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuSaibanHoshouSign = new DaihyoTetsuzukiInfo("HM0900000020001", ShinseiTetsuzukiSyurui.KyoutakuSaibanHoshouSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuEigyouHoshouSign = new DaihyoTetsuzukiInfo("HM0900000030001", ShinseiTetsuzukiSyurui.KyoutakuEigyouHoshouSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuKyuuyoSaikenSign = new DaihyoTetsuzukiInfo("HM0900000080001", ShinseiTetsuzukiSyurui.KyoutakuKyuuyoSaikenSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuSonotaSign = new DaihyoTetsuzukiInfo("HM0900000040001", ShinseiTetsuzukiSyurui.KyoutakuSonotaSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuChidaiBensaiNoSign = new DaihyoTetsuzukiInfo("HM0900100010001", ShinseiTetsuzukiSyurui.KyoutakuChidaiBensaiNoSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuSaibanHoshouNoSign = new DaihyoTetsuzukiInfo("HM0900100020001", ShinseiTetsuzukiSyurui.KyoutakuSaibanHoshouNoSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuEigyouHoshouNoSign = new DaihyoTetsuzukiInfo("HM0900100030001", ShinseiTetsuzukiSyurui.KyoutakuEigyouHoshouNoSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuKyuuyoSaikenNoSign = new DaihyoTetsuzukiInfo("HM0900100080001", ShinseiTetsuzukiSyurui.KyoutakuKyuuyoSaikenNoSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuSonotaNoSign = new DaihyoTetsuzukiInfo("HM0900100040001", ShinseiTetsuzukiSyurui.KyoutakuSonotaNoSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuFurikaeSaibanHoshouSign = new DaihyoTetsuzukiInfo("HM0900000050001", ShinseiTetsuzukiSyurui.KyoutakuFurikaeSaibanHoshouSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuFurikaeEigyouHoshouSign = new DaihyoTetsuzukiInfo("HM0900000060001", ShinseiTetsuzukiSyurui.KyoutakuFurikaeEigyouHoshouSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuFurikaeSonotaSign = new DaihyoTetsuzukiInfo("HM0900000070001", ShinseiTetsuzukiSyurui.KyoutakuFurikaeSonotaSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuFurikaeSaibanHoshouNoSign = new DaihyoTetsuzukiInfo("HM0900100050001", ShinseiTetsuzukiSyurui.KyoutakuFurikaeSaibanHoshouNoSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuFurikaeEigyouHoshouNoSign = new DaihyoTetsuzukiInfo("HM0900100060001", ShinseiTetsuzukiSyurui.KyoutakuFurikaeEigyouHoshouNoSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuFurikaeSonotaNoSign = new DaihyoTetsuzukiInfo("HM0900100070001", ShinseiTetsuzukiSyurui.KyoutakuFurikaeSonotaNoSign);
        /// <summary>
        /// Starts with "HM0910" rather than "HM0900", yet GyomuKubun still reports Kyoutaku because
        /// it reads only "HM09".
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo KyoutakuSeikyuuKyoutakukinSign = new DaihyoTetsuzukiInfo("HM0910000010001", ShinseiTetsuzukiSyurui.KyoutakuSeikyuuKyoutakukinSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuSeikyuuFurikaeKokusaiSign = new DaihyoTetsuzukiInfo("HM0910000020001", ShinseiTetsuzukiSyurui.KyoutakuSeikyuuFurikaeKokusaiSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuSeikyuuRisokuSign = new DaihyoTetsuzukiInfo("HM0910000030001", ShinseiTetsuzukiSyurui.KyoutakuSeikyuuRisokuSign);
        /// <summary>
        /// These two withdrawal entries are the only Kyoutaku kinds left out of HasKobunsho.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo KyoutakuTorisageshoSign = new DaihyoTetsuzukiInfo("HM0905000010001", ShinseiTetsuzukiSyurui.KyoutakuTorisageshoSign);
        public static readonly DaihyoTetsuzukiInfo KyoutakuTorisageshoNoSign = new DaihyoTetsuzukiInfo("HM0905100010001", ShinseiTetsuzukiSyurui.KyoutakuTorisageshoNoSign);

        /// <summary>
        /// Henkou, Shuuryou and Torisage return false from HasKobunsho; the four ToukiJikou entries
        /// return true.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo SkoukenHenkouToukiShinsei = new DaihyoTetsuzukiInfo("HM0700003200001", ShinseiTetsuzukiSyurui.SkoukenHenkouToukiShinsei);
        public static readonly DaihyoTetsuzukiInfo SkoukenShuuryouToukiShinsei = new DaihyoTetsuzukiInfo("HM0700004200001", ShinseiTetsuzukiSyurui.SkoukenShuuryouToukiShinsei);
        public static readonly DaihyoTetsuzukiInfo SkoukenToukiJikouShoumeiKouken = new DaihyoTetsuzukiInfo("HM0700012000001", ShinseiTetsuzukiSyurui.SkoukenToukiJikouShoumeiKouken);
        public static readonly DaihyoTetsuzukiInfo SkoukenToukiJikouShoumeiHeisa = new DaihyoTetsuzukiInfo("HM0700012100001", ShinseiTetsuzukiSyurui.SkoukenToukiJikouShoumeiHeisa);
        public static readonly DaihyoTetsuzukiInfo SkoukenToukiJikouSareteinaiKouken = new DaihyoTetsuzukiInfo("HM0700011000001", ShinseiTetsuzukiSyurui.SkoukenToukiJikouSareteinaiKouken);
        public static readonly DaihyoTetsuzukiInfo SkoukenToukiJikouSareteinaiHeisa = new DaihyoTetsuzukiInfo("HM0700011100001", ShinseiTetsuzukiSyurui.SkoukenToukiJikouSareteinaiHeisa);
        public static readonly DaihyoTetsuzukiInfo SkoukenTorisage = new DaihyoTetsuzukiInfo("HM0700008200001", ShinseiTetsuzukiSyurui.SkoukenTorisage);

        /// <summary>
        /// The five notarial IDs differ only in the fifteenth character, and Get compares all
        /// fifteen.
        /// </summary>
        public static readonly DaihyoTetsuzukiInfo KoshoNinshoShokutaku = new DaihyoTetsuzukiInfo("HM1000000001002", ShinseiTetsuzukiSyurui.KoshoNinshoShokutaku);
        public static readonly DaihyoTetsuzukiInfo KoshoHidukeSeikyu = new DaihyoTetsuzukiInfo("HM1000000001001", ShinseiTetsuzukiSyurui.KoshoHidukeSeikyu);
        public static readonly DaihyoTetsuzukiInfo KoshoDoitsuShomeiSeikyu = new DaihyoTetsuzukiInfo("HM1000000001003", ShinseiTetsuzukiSyurui.KoshoDoitsuShomeiSeikyu);
        public static readonly DaihyoTetsuzukiInfo KoshoDoitsuTeikyoSeikyu = new DaihyoTetsuzukiInfo("HM1000000001004", ShinseiTetsuzukiSyurui.KoshoDoitsuTeikyoSeikyu);
        public static readonly DaihyoTetsuzukiInfo KoshoTyuushiSeikyu = new DaihyoTetsuzukiInfo("HM1000000001005", ShinseiTetsuzukiSyurui.KoshoTyuushiSeikyu);

        #endregion //代表手続種類

    }

}
