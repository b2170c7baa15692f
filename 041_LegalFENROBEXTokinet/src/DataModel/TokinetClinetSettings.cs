/*
 * Resolves the base URLs of the application servers and of web payment from an optional XML
 * configuration file, falling back to built-in constants. ConfigXDoc loads the file at most once,
 * on first use, and keeps the result, or its absence, in static state for the rest of the process.
 * GetShinseiServerBaseUri maps server codes 0, 1 and 12 to configured attributes and otherwise to
 * GetDefaultShinseiServerBaseUri, which throws for any other code. WsTokinetEndPoint.BaseUrl calls
 * it with its own Code.
 */
using System;
using JalsaLia.Util.Xml;
using System.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel {
    public static class TokinetClinetSettings {
        public const string DEFAULT_SERVER_URL_HonbanSite = "https://www.touki-kyoutaku-net.fenrobex.go.jp/tkos/";
        public const string DEFAULT_SERVER_URL_DaikoSite = "https://www.touki-uketukedaikou.fenrobex.go.jp/tkos/";
        public const string DEFAULT_SERVER_URL_TestSite = "http://localhost:8000/tkos/";
        public const string DEFAULT_WEB_PAYMENT_URL = "https://shinsei.e-gov.go.jp/Payment/link1.jsp";

        /// <summary>
        /// Set once a load has been tried, so a missing or malformed file is not checked again on
        /// later reads; a null document is then final until the process restarts.
        /// </summary>
        static bool _bEvalConfig = false;
        static XmlDocument _confDocInstance = null;
        static XmlDocument ConfigXDoc {
            get {
                if (_confDocInstance == null && _bEvalConfig == false) {
                    try {
                        string confPath = @"C:\Legal\LTokinetClientConfig.xml";
                        if (System.IO.File.Exists(confPath)) {
                            XmlDocument doc = new XmlDocument();
                            doc.Load(confPath);
                            _confDocInstance = doc;
                        }
                    } catch {
                    }
                    // Reached after a failed or skipped load too, which is what stops retries.
                    _bEvalConfig = true;
                }
                return _confDocInstance;

            }
        }

        public static string GetShinseiServerBaseUri(int code) {
            try {
                XmlDocument doc = ConfigXDoc;
                if (doc != null) {
                    string baseUri = string.Empty;
                    switch (code) {
                        case 0:
                            // 法務省 本番用                            
                            baseUri = doc.GetXPathStringValue("/LTokinetClientConfig/FenrobexHonbanServer/@BaseUrl");
                            break;
                        case 1:
                            // 法務省 代行環境用
                            baseUri = doc.GetXPathStringValue("/LTokinetClientConfig/FenrobexDaikoServer/@BaseUrl");
                            break;
                        case 12:
                            // テスト 用
                            baseUri = doc.GetXPathStringValue("/LTokinetClientConfig/TestServer/@BaseUrl");
                            break;
                    }
                    // A missing or empty attribute counts as not configured; an unknown code also
                    // leaves baseUri empty and drops to the default lookup below.
                    if (!string.IsNullOrEmpty(baseUri)) {
                        return baseUri;
                    }
                }
            } catch {
            }
            // Outside the try, so the exception for an unknown code reaches the caller; for
            // example code 1 with no config file returns the proxy-site constant, while code 5
            // throws.
            return GetDefaultShinseiServerBaseUri(code);

        }

        private static string GetDefaultShinseiServerBaseUri(int code) {
            switch (code) {
                case 0:
                    // 法務省 本番用                            
                    return DEFAULT_SERVER_URL_HonbanSite;
                case 1:
                    // 法務省 代行環境用
                    return DEFAULT_SERVER_URL_DaikoSite;
                case 12:
                    // テスト 用
                    return DEFAULT_SERVER_URL_TestSite;
            }
            throw new Exception("未定義のサーバーコードが要求されました");
        }

        /// <summary>
        /// BaseUrlを取得する
        /// </summary>
        /// <returns></returns>
        public static string GetWebPaymentUrl() {
            try {
                XmlDocument doc = ConfigXDoc;
                if (doc != null) {
                    // Web納付用サーバー
                    string baseUri = doc.GetXPathStringValue("/LTokinetClientConfig/WebPaymentServer/@BaseUrl");
                    if (!string.IsNullOrEmpty(baseUri)) {
                        return baseUri;
                    }
                }
            } catch {
            }
            return DEFAULT_WEB_PAYMENT_URL;
        }
    }


}
