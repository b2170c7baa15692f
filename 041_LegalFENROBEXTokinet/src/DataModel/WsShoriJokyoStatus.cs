/*
 * Lists the processing states an application case can report, from awaiting arrival (20) through
 * acceptance, examination, correction and withdrawal to the terminal states 49 to 54. Each state
 * has a public int constant, usable in switch cases and comparisons on raw codes, and a single
 * instance carrying a Japanese label. The static constructor registers the instances for Find and
 * GetJpString. Codes 22 and 23 share the same label, so the display text alone cannot tell them
 * apart, and IsTotatsu groups exactly those two.
 */
using System.Collections.Generic;

namespace Legal.FENROBEX.Tokinet.DataModel {
    /// <summary>
    /// 申請案件状況情報
    /// </summary>
    public class WsShoriJokyoStatus : System.IEquatable<WsShoriJokyoStatus> {
        /// <summary>
        /// The constants feed the instances below, so each code is defined once; being const, they
        /// can also serve as case labels where the instances cannot.
        /// </summary>
        public const int I20TotatsuMachi = 20;
        /// <summary>
        /// 20	到達待ち	未到達		申請データが未到達
        /// </summary>
        public static readonly WsShoriJokyoStatus S20TotatsuMachi = new WsShoriJokyoStatus(I20TotatsuMachi, "到達待ち");
        public const int I21ishiKakunin = 21;
        /// <summary>
        /// 21	意思確認中	納付済	納付情報到達済	申請内容を , 登記官が意思確認中
        /// </summary>
        public static readonly WsShoriJokyoStatus S21ishiKakunin = new WsShoriJokyoStatus(I21ishiKakunin, "意思確認中");
        public const int I22Totatsu = 22;
        /// <summary>
        /// 22	到達・受付待ち	未納付		申請データが到達済み		受付系の補正データの場合 当該フェーズは存在しない
        /// </summary>
        public static readonly WsShoriJokyoStatus S22Totatsu = new WsShoriJokyoStatus(I22Totatsu, "到達・受付待ち");
        public const int I23Totatsu = 23;
        /// <summary>
        /// 23	到達・受付待ち	納付済	電子納付情報, データが未連携	申請データが到達済み		電子納付情報で到達したのに, 一定期間連携されないと
        /// </summary>
        public static readonly WsShoriJokyoStatus S23Totatsu = new WsShoriJokyoStatus(I23Totatsu, "到達・受付待ち");
        public const int I30UketsukeKanryo = 30;
        /// <summary>
        /// 30	受付完了			申請データを受け付けた	登記所内部処理中
        /// </summary>
        public static readonly WsShoriJokyoStatus S30UketsukeKanryo = new WsShoriJokyoStatus(I30UketsukeKanryo, "受付完了");
        public const int I31Shinsachu = 31;
        /// <summary>
        /// 31	審査中			申請データを受け付けた	審査・調査・監査等中
        /// </summary>
        public static readonly WsShoriJokyoStatus S31Shinsachu = new WsShoriJokyoStatus(I31Shinsachu, "審査中");
        public const int I32Shorichu = 32;
        /// <summary>
        /// 32	処理中			申請データを受け付けた	抵当権抹消等一部申請種別のみ
        /// </summary>
        public static readonly WsShoriJokyoStatus S32Shorichu = new WsShoriJokyoStatus(I32Shorichu, "処理中");
        public const int I33Torisagechu = 33;
        /// <summary>
        /// 33	取下中			申請を受け付けた後に, 取下処理が行われた場合に, 取下処理が完了するまでの状態
        /// </summary>
        public static readonly WsShoriJokyoStatus S33Torisagechu = new WsShoriJokyoStatus(I33Torisagechu, "取下中");
        public const int I40Hoseimachi = 40;
        /// <summary>
        /// 40	補正待ち	  	審査中	受付系の補正データ	登記官が補正指示をした後で, 申請人が補正データを到達させる前の状態
        /// </summary>
        public static readonly WsShoriJokyoStatus S40Hoseimachi = new WsShoriJokyoStatus(I40Hoseimachi, "審査中 (補正待ち)");
        public const int I41Hoseichu = 41;
        /// <summary>
        /// 41	補正中		受付系の補正データが未連携	審査中	受付系の補正データ	補正データが納付・送付されたが, 電子納付連携が発生していない状態
        /// </summary>
        public static readonly WsShoriJokyoStatus S41Hoseichu = new WsShoriJokyoStatus(I41Hoseichu, "審査中 (補正中)");
        public const int I42Hoseizumi = 42;
        /// <summary>
        /// 42	補正済			審査中	受付系の補正データ	補正データが到達している状態
        /// </summary>
        public static readonly WsShoriJokyoStatus S42Hoseizumi = new WsShoriJokyoStatus(I42Hoseizumi, "審査中 (補正済み)");
        public const int I49KanryoKyakka = 49;
        /// <summary>
        /// 49	審査完了			申請内容の審査等中, 却下の処理を行った
        /// </summary>
        public static readonly WsShoriJokyoStatus S49KanryoKyakka = new WsShoriJokyoStatus(I49KanryoKyakka, "審査完了 (却下)");
        public const int I50ShinsaFinished = 50;
        /// <summary>
        /// 50	審査終了			申請内容の審査等中, 申請内容に係る登記等を完了した	取下処理を行った
        /// </summary>
        public static readonly WsShoriJokyoStatus S50ShinsaFinished = new WsShoriJokyoStatus(I50ShinsaFinished, "審査終了");
        public const int I51TetsuzukiSyuryo = 51;
        /// <summary>
        /// 51	手続終了			受付後, 完了した状態にある
        /// </summary>
        public static readonly WsShoriJokyoStatus S51TetsuzukiSyuryo = new WsShoriJokyoStatus(I51TetsuzukiSyuryo, "手続終了");
        public const int I52TorisageKanryo = 52;
        /// <summary>
        /// 52	取下完了			受付後, 取下等完了した状態にある
        /// </summary>
        public static readonly WsShoriJokyoStatus S52TorisageKanryo = new WsShoriJokyoStatus(I52TorisageKanryo, "取下完了");
        public const int I53ChushiKyakka = 53;
        /// <summary>
        /// 53	中止/却下			受付後,手続等完了するまでに中止等された状態にある
        /// </summary>
        public static readonly WsShoriJokyoStatus S53ChushiKyakka = new WsShoriJokyoStatus(I53ChushiKyakka, "中止/却下");
        public const int I54Shikkou = 54;
        /// <summary>
        /// 54	失効			納付情報から更正が必要な納付情報に変わった状態にある
        /// </summary>
        public static readonly WsShoriJokyoStatus S54Shikkou = new WsShoriJokyoStatus(I54Shikkou, "失効");
        #region メタデータ
        /// <summary>
        /// Registry of all 17 states in ascending code order; codes outside it, such as 24 or 43,
        /// are not states here and Find returns null for them.
        /// </summary>
        static List<WsShoriJokyoStatus> _items = null;

        /// <summary>
        /// Static initializers have built every instance before this body runs; a new state must be
        /// added here as well as declared.
        /// </summary>
        static WsShoriJokyoStatus() {
            _items = new List<WsShoriJokyoStatus>();
            _items.Add(S20TotatsuMachi);
            _items.Add(S21ishiKakunin);
            _items.Add(S22Totatsu);
            _items.Add(S23Totatsu);
            _items.Add(S30UketsukeKanryo);
            _items.Add(S31Shinsachu);
            _items.Add(S32Shorichu);
            _items.Add(S33Torisagechu);
            _items.Add(S40Hoseimachi);
            _items.Add(S41Hoseichu);
            _items.Add(S42Hoseizumi);
            _items.Add(S49KanryoKyakka);
            _items.Add(S50ShinsaFinished);
            _items.Add(S51TetsuzukiSyuryo);
            _items.Add(S52TorisageKanryo);
            _items.Add(S53ChushiKyakka);
            _items.Add(S54Shikkou);
        }

        /// <summary>
        /// Linear scan returning the first instance whose code matches, or null.
        /// </summary>
        public static WsShoriJokyoStatus Find(int code) {
            foreach (WsShoriJokyoStatus item in _items) {
                if (item.Code == code) {
                    return item;
                }
            }

            // Callers such as GetJpString must handle this null.
            return null;
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// Tests the raw code directly, without Find: true for 22 and 23, the two
        /// arrival-and-awaiting-acceptance states, and false for everything else, including 20
        /// where data has not arrived and 21 under intention check.
        /// </summary>
        public static bool IsTotatsu(int code) {
            if (code == I22Totatsu
                || code == I23Totatsu
                ) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// For 40 this returns the awaiting-correction label; for 99 it returns the code with the
        /// unknown-status suffix, so callers always get text.
        /// </summary>
        public static string GetJpString(int code) {
            WsShoriJokyoStatus item = Find(code);
            if (item != null) {
                return item.JpString;
            } else {
                return string.Format("{0}:不明なステータスです", code);
            }
        }
        #endregion

        #region コンストラクタ
        // 外部から権限を付加できないように、コンストラクタを制御
        WsShoriJokyoStatus(int code, string jpStr) {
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
        public bool Equals(WsShoriJokyoStatus other) {
            // Reference null check through object.
            if ((object)other == null) {
                return false;
            }
            // Equal when codes match; labels are ignored, which matters for 22 and 23 whose labels
            // match but codes differ.
            return _code.Equals(other._code);
        }
        public override bool Equals(object obj) {
            // Any non-status argument becomes null here and compares unequal.
            WsShoriJokyoStatus ct = (obj as WsShoriJokyoStatus);
            if (((object)ct) != null) {
                return this.Equals(ct);
            } else {
                return false;
            }
        }
        public override int GetHashCode() {
            // Combines code and label; since each code maps to one instance with one label,
            // instances equal by code give the same hash.
            return _code.GetHashCode() ^ _jpStr.GetHashCode();
        }
        #endregion
    }
}
