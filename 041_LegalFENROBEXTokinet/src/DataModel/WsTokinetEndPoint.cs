/*
 * Represents the three servers a client can talk to, each a single instance with a code and a
 * server-type label. The first time BaseUrl is read, the code is passed to
 * TokinetClinetSettings.GetShinseiServerBaseUri, and the result is cached on the shared instance.
 * GetEndPointUrl then appends a fixed path for each web service. Lookup works by code through Find
 * or by label through FindByServerType.
 */
using System.Collections.Generic;

namespace Legal.FENROBEX.Tokinet.DataModel {
    /// <summary>
    /// 不動産登記電子申請のWebサービスのエンドポイント情報
    /// </summary>
    public class WsTokinetEndPoint : System.IEquatable<WsTokinetEndPoint> {
        /// <summary>
        /// These codes must stay equal to the cases in TokinetClinetSettings, whose default lookup
        /// throws for any other code.
        /// </summary>
        internal const int ID_FenrobexHonbanSite = 0;
        internal const int ID_FenrobexDaikoSite = 1;
        internal const int ID_TestSite = 12;
        /// <summary>
        /// 法務省 本番用
        /// </summary>
        public static readonly WsTokinetEndPoint FenrobexHonbanSite = new WsTokinetEndPoint(ID_FenrobexHonbanSite, "申請");
        /// <summary>
        /// 法務省 代行環境用
        /// </summary>
        public static readonly WsTokinetEndPoint FenrobexDaikoSite = new WsTokinetEndPoint(ID_FenrobexDaikoSite, "代行");
        /// <summary>
        /// テスト 用
        /// </summary>
        public static readonly WsTokinetEndPoint TestSite = new WsTokinetEndPoint(ID_TestSite, "テスト");

        #region メタデータ
        static List<WsTokinetEndPoint> _items = null;

        static WsTokinetEndPoint() {
            _items = new List<WsTokinetEndPoint>();
            _items.Add(FenrobexHonbanSite);
            _items.Add(FenrobexDaikoSite);
            _items.Add(TestSite);
        }

        public static WsTokinetEndPoint Find(int code) {
            foreach (WsTokinetEndPoint item in _items) {
                if (item.Code == code) {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// サーバタイプの文字列からエンドポイントを取得する
        /// </summary>
        /// <param name="serverType"></param>
        /// <returns></returns>
        public static WsTokinetEndPoint FindByServerType(string serverType) {
            // Null or empty returns null; otherwise leading and trailing spaces are trimmed and
            // labels compared ordinally ignoring case, so " テスト " yields TestSite.
            if (!string.IsNullOrEmpty(serverType)) {
                serverType = serverType.Trim();
                foreach (WsTokinetEndPoint item in _items) {
                    if (item.ServerType.Equals(serverType, System.StringComparison.OrdinalIgnoreCase)) {
                        return item;
                    }
                }
            }

            return null;
        }
        #endregion

        #region コンストラクタ
        // 外部から権限を付加できないように、コンストラクタを制御
        WsTokinetEndPoint(int code, string serverType) {
            _code = code;
            _svType = serverType;
        }

        #endregion

        #region アクセサ
        // アクセサ
        public int Code {
            get { return _code; }
        }

        /// <summary>
        /// 不動産登記電子申請のサーバー情報のベースURL
        /// </summary>
        public string BaseUrl {
            get {
                // Resolved on first read and kept for the life of the process, since the instances
                // are static; the settings lookup returns a non-empty value, so it runs once per
                // endpoint.
                if (string.IsNullOrEmpty(_baseUrl)) {
                    _baseUrl = TokinetClinetSettings.GetShinseiServerBaseUri(Code);
                }
                return _baseUrl;
            }
        }

        /// <summary>
        /// サーバーの種類
        /// 案内テンプレートの記述と合うように、
        /// 申請・代行・テスト としている
        /// </summary>
        public string ServerType {
            get { return _svType; }
        }
        /// <summary>
        /// エンドポイントのURLを返す
        /// </summary>
        /// <returns></returns>
        public string GetEndPointUrl(WsTokinetServiceType serviceType) {
            string baseUrl = this.BaseUrl;
            // Ensures exactly one separator before the service path: a base of x/tkos becomes
            // x/tkos/, giving x/tkos/ws/inquiry for the inquiry service.
            if (!baseUrl.EndsWith("/")) {
                baseUrl = baseUrl + "/";
            }

            switch (serviceType) {
                case WsTokinetServiceType.ShinseiAnkenJokyoShokaiService:
                    return baseUrl + "ws/inquiry";
                case WsTokinetServiceType.ShinseiAnkenUketsukeService:
                    return baseUrl + "ws/application";
                case WsTokinetServiceType.ShinseiKyotsuService:
                    return baseUrl + "ws/misc";
                case WsTokinetServiceType.CharsetManagerService:
                    return baseUrl + "ws/mc";
            }
            // Reached only by a service type value with no case above.
            throw new System.Exception("未定義のサービスタイプが指定されています");
        }

        /// <summary>
        /// HTTPSかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsHttps() {
            // Case-sensitive prefix test on the resolved base URL; reading BaseUrl here also
            // triggers its first resolution.
            if (this.BaseUrl.StartsWith("https")) {
                return true;
            } else {
                return false;
            }
        }
        #endregion

        #region フィールド
        private int _code;
        private string _baseUrl;
        private string _svType;
        #endregion

        //================== provide live binding operator method
        #region 等価・比較メソッド
        public bool Equals(WsTokinetEndPoint other) {
            if ((object)other == null) {
                return false;
            }
            // Endpoints are equal when codes match; the label is not compared.
            return _code.Equals(other._code);
        }
        public override bool Equals(object obj) {
            WsTokinetEndPoint ct = (obj as WsTokinetEndPoint);
            if (((object)ct) != null) {
                return this.Equals(ct);
            } else {
                return false;
            }
        }
        public override int GetHashCode() {
            // Uses the label rather than the base URL, so the hash does not trigger URL resolution
            // and stays fixed.
            return _code.GetHashCode() ^ _svType.GetHashCode();
        }
        #endregion
    }
}
