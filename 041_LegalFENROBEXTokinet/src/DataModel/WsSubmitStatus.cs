/*
 * Maps the numeric return codes of an application submission to single instances with Japanese
 * messages: 0 for normal end, and 1 to 10 for rejections such as size limits, virus detection,
 * malformed office codes or chain-parameter errors. The static constructor registers all eleven
 * for Find, which GetJpString uses to turn a raw response code into display text; equality is by
 * code.
 */
using System.Collections.Generic;

namespace Legal.FENROBEX.Tokinet.DataModel {
    /// <summary>
    /// 申請情報送信でのステータス
    /// 「２．３．３　リターンコード1 （メッセージ）の対応表」
    /// </summary>
    public class WsSubmitStatus : System.IEquatable<WsSubmitStatus> {
       /// <summary>
        /// 正常
        /// </summary>
        public static readonly WsSubmitStatus Success = new WsSubmitStatus(0, "正常終了");
        /// <summary>
        /// 申請書件数が上限値を超えている
        /// </summary>
        public static readonly WsSubmitStatus E1 = new WsSubmitStatus(1, "添付ファイルの数が制限を超えている");
        /// <summary>
        /// 申請書1件に含まれる申請書情報+添付情報を合わせたファイルの容量が上限値を超えている
        /// </summary>
        public static readonly WsSubmitStatus E2 = new WsSubmitStatus(2, "申請データに含まれるファイルのサイズが制限を超えている");
        /// <summary>
        /// 申請データの容量が上限値を超えている
        /// </summary>
        public static readonly WsSubmitStatus E3 = new WsSubmitStatus(3, "申請データのファイルサイズが制限を超えている");

        /// <summary>
        /// 申請情報内にウィルスが報告された
        /// </summary>
        public static readonly WsSubmitStatus E4 = new WsSubmitStatus(4, "申請データにコンピュータ・ウィルスが含まれていた");
        /// <summary>
        /// 連件申請データに 次申請あり項目=「次あり」 が存在するのに、次の申請の申請情報が存在しない か 逆に「次なし」なのに、既に存在する
        /// </summary>
        public static readonly WsSubmitStatus E5RenkenParam = new WsSubmitStatus(5, "連件申請のパラメータが不正");

        /// <summary>
        /// 申請送信の 登記所コード が以下の形式でない
        /// ・０～９の半角数字 5桁
        /// </summary>
        public static readonly WsSubmitStatus E6 = new WsSubmitStatus(6, "登記所コードの形式が不正");

        /// <summary>
        /// 受付登記所コードにより審査を実施するデータベースの存在しない情報を取得した
        /// 受付登記所コードに対応するfile_codeがテーブル中にない
        /// </summary>
        public static readonly WsSubmitStatus E7Tetsuzuki = new WsSubmitStatus(7, "手続が無効");
        /// <summary>
        /// 登記所障害時に、登記所障害情報テーブルを参照し、障害中なら E8 を返す
        /// </summary>
        public static readonly WsSubmitStatus E8 = new WsSubmitStatus(8, "非常時運用のため、送信された申請案件を受け付けられない無効");

        /// <summary>
        /// 申請データのファイル名の長さが制限を超えている
        /// </summary>
        public static readonly WsSubmitStatus E9 = new WsSubmitStatus(9, "申請データのファイル名の長さが制限を超えている");

        /// <summary>
        /// index.rdf 内の初回申請番号が不正
        /// 案件管理キーとの論理矛盾を確認した結果、及び「連携データの名称」と 「連携データを格納したフォルダの名称」との整合性未確認時の場合
        /// </summary>
        public static readonly WsSubmitStatus E10 = new WsSubmitStatus(10, "index.rdf 内の初回申請番号が不正");
        #region メタデータ
        /// <summary>
        /// Holds the eleven codes in ascending order; a code declared above but not added here is
        /// invisible to Find.
        /// </summary>
        static List<WsSubmitStatus> _items = null;

        /// <summary>
        /// Runs after the static field initializers, so no entry is null.
        /// </summary>
        static WsSubmitStatus() {
            _items = new List<WsSubmitStatus>();
            _items.Add(Success);
            _items.Add(E1);
            _items.Add(E2);
            _items.Add(E3);
            _items.Add(E4);
            _items.Add(E5RenkenParam);
            _items.Add(E6);
            _items.Add(E7Tetsuzuki);
            _items.Add(E8);
            _items.Add(E9);
            _items.Add(E10);
        }

        /// <summary>
        /// Linear search; null for any code outside 0 to 10, such as -1 or 11.
        /// </summary>
        public static WsSubmitStatus Find(int code) {
            foreach (WsSubmitStatus item in _items) {
                if (item.Code == code) {
                    return item;
                }
            }

            // GetJpString covers this null with its fallback text.
            return null;
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// For 6 this gives the office-code-format message; for 11 it gives the code followed by
        /// the unknown-status suffix.
        /// </summary>
        public static string GetJpString(int code) {
            WsSubmitStatus item = Find(code);
            if (item != null) {
                return item.JpString;
            } else {
                return string.Format("{0}:不明なステータスです", code);
            }
        }
        #endregion

        #region コンストラクタ
        // 外部から権限を付加できないように、コンストラクタを制御
        WsSubmitStatus(int code, string jpStr) {
            // Set once here and never reassigned.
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
        public bool Equals(WsSubmitStatus other) {
            // Cast to object so the null test is by reference.
            if ((object)other == null) {
                return false;
            }
            // Messages are ignored; only codes decide equality.
            return _code.Equals(other._code);
        }
        public override bool Equals(object obj) {
            // Non-status objects and null become null here and are unequal.
            WsSubmitStatus ct = (obj as WsSubmitStatus);
            if (((object)ct) != null) {
                return this.Equals(ct);
            } else {
                return false;
            }
        }
        /// <summary>
        /// Code and message together; each code has one instance, so equal instances hash alike.
        /// </summary>
        public override int GetHashCode() {
            return _code.GetHashCode() ^ _jpStr.GetHashCode();
        }
        #endregion
    }
}
