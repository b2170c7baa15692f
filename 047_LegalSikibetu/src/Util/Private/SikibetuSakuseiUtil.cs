/*
 * Checks a TSJTeikyouData record field by field and collects every problem into one
 * newline-separated message, rather than stopping at the first. Callers reach it through the
 * single Instance, call ValidationOfferform, and then read ErrMessage. The message lives in an
 * instance field that each validation overwrites and that every user of Instance shares. Which
 * fields are required depends on BukkenKind and UketukeSyubetu. Text fields are also rejected when
 * they contain "■" or a character that CharCheckUtil.CheckShinseishaJusho does not accept.
 */
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Sikibetu.Teikyou.Model;
using System.Linq;

namespace Legal.Sikibetu.Util.Private {
    /// <summary>
    /// 識別情報作成ユーティリティ
    /// </summary>
    internal class SikibetuSakuseiUtil {
        #region プライベート変数

        /// <summary>エラーメッセージ</summary>
        private string _ErrMessage = string.Empty;

        /// <summary>シングルトンインスタンス</summary>
        private static SikibetuSakuseiUtil _Instance;
        #endregion

        #region パブリック変数

        /// <summary>
        /// シングルトンインスタンスを返します。
        /// </summary>
        /// <returns></returns>
        public static SikibetuSakuseiUtil Instance {
            // The object is created on first access and the same one is returned afterwards, so
            // _ErrMessage is common to every caller.
            get {
                if (_Instance == null) {
                    _Instance = new SikibetuSakuseiUtil();
                }
                return _Instance;
            }
        }
        #endregion

        #region プライベートメソッド

        #region 任意項目バリデーションチェック
        /// <summary>
        /// 任意項目バリデーションチェック
        /// </summary>
        /// <returns></returns>
        private bool ValidationOfferformImpl(TSJTeikyouData data) {
            string errmsg = string.Empty;

            // A record already marked as created fails at once, before any check runs and without
            // resetting _ErrMessage.
            if (data.IsCreated) {
                return false;
            }
            bool ret = true;
            try {

                #region 物件情報
                // Only the two BukkenKind values shown select checks; any other value skips this
                // section entirely, and UketukeSyubetu below works the same way.
                if (data.BukkenKind == "所在") {
                    if (string.IsNullOrEmpty(data.BukkenSyubetu)) {
                        // errmsg is still empty at this point, so plain assignment starts the
                        // message.
                        errmsg = "　土地／建物が未入力です。\n";
                        ret = false;
                    }
                    if (string.IsNullOrEmpty(data.Syozai) || string.IsNullOrEmpty(data.Tiban)) {
                        errmsg += "　所在または地番家屋番号が未入力です。\n";
                        ret = false;
                    }
                } else if (data.BukkenKind == "不動産番号") {
                    if (string.IsNullOrEmpty(data.HdoBangou)) {
                        errmsg = "　不動産番号が未入力です。\n";
                        ret = false;
                    }
                    // Null skips this length rule, but an empty string reaches it: "" yields both
                    // the missing-value message and the digit-count message, while a 12-character
                    // value yields only the digit-count message.
                    if (data.HdoBangou != null && data.HdoBangou.Length != 13) {
                        errmsg += "　不動産番号の桁数が正しくありません。\n";
                        ret = false;
                    }
                }
                #endregion

                #region 受付情報
                if (data.UketukeSyubetu == "受付番号") {
                    if (string.IsNullOrEmpty(data.UketukeDate)) {
                        errmsg += "　受付年月日が未入力です。\n";
                        ret = false;
                    }
                    if (string.IsNullOrEmpty(data.UketukeHonban)) {
                        errmsg += "　受付番号が未入力です。\n";
                        ret = false;
                    } else {
                        // Only a non-empty main number is format-checked, so an empty one gets the
                        // missing-value message alone.
                        if (!SikibetuUtil.CheckStringValue(data.UketukeHonban, SikibetuUtil.CheckHanZenType.Hankaku, SikibetuUtil.CheckStringType.NumberEiji)) {
                            errmsg += "　受付番号（本番）が半角数値以外です。\n";
                            ret = false;
                        }
                    }
                    // The branch number is optional, and its format is checked only when a value
                    // is given.
                    if (!string.IsNullOrEmpty(data.UketukeEdaban)) {
                        if (!SikibetuUtil.CheckStringValue(data.UketukeEdaban, SikibetuUtil.CheckHanZenType.Hankaku, SikibetuUtil.CheckStringType.NumberEiji)) {
                            errmsg += "　受付番号（枝番）が半角数値以外です。\n";
                            ret = false;
                        }
                    }
                } else if (data.UketukeSyubetu == "順位番号") {
                    if (string.IsNullOrEmpty(data.UketukeJuniBangou)) {
                        errmsg += "　順位番号が未入力です。\n";
                        ret = false;
                    }
                }
                #endregion

                if (string.IsNullOrEmpty(data.GimusyaSimei)) {
                    errmsg += "　申請者氏名が未入力です。\n";
                    ret = false;
                }
                if (string.IsNullOrEmpty(data.GimusyaJuusyo)) {
                    errmsg += "　申請者住所が未入力です。\n";
                    ret = false;
                }
                // From here on every failed check appends with += and sets ret to false, so one
                // call reports all failures together.
                if (string.IsNullOrEmpty(data.CryptSikibetu)) {
                    errmsg += "　識別情報が未入力です。\n";
                    ret = false;
                }


                if (data.GimusyaSimei != null && (data.GimusyaSimei.Contains("■") || IsIncludeFenrobexGaiji(data.GimusyaSimei))) {
                    errmsg += "　氏名に使用できない文字が含まれています\n";
                    ret = false;
                }
                if (data.GimusyaJuusyo != null && (data.GimusyaJuusyo.Contains("■") || IsIncludeFenrobexGaiji(data.GimusyaJuusyo))) {
                    errmsg += "　住所に使用できない文字が含まれています\n";
                    ret = false;
                }

                // Commas are removed only for the character-by-character check, so the separators
                // in the summary are not judged; the "■" test still runs on the whole string.
                if (data.KenrisyaSummaryStr.Contains("■") || IsIncludeFenrobexGaiji(data.KenrisyaSummaryStr.Replace(",", ""))) {
                    errmsg += "　権利者氏名に使用できない文字が含まれています\n";
                    ret = false;
                }

                if (data.Mokuteki.Contains("■") || IsIncludeFenrobexGaiji(data.Mokuteki)) {
                    errmsg += "　登記の目的に使用できない文字が含まれています\n";
                    ret = false;
                }

                // An empty 所在 or 地番 already produced a missing-value message above, and adds
                // nothing here because it has no characters to reject.
                if (data.BukkenKind == "所在") {

                    if (data.Syozai.Contains("■") || IsIncludeFenrobexGaiji(data.Syozai)) {
                        errmsg += "　所在に使用できない文字が含まれています\n";
                        ret = false;
                    }
                    if (data.Tiban.Contains("■") || IsIncludeFenrobexGaiji(data.Tiban)) {
                        errmsg += "　地番・家屋番号に使用できない文字が含まれています\n";
                        ret = false;
                    }
                }

                if (data.UketukeSyubetu == "順位番号") {

                    if (data.UketukeJuniBangou != null && (data.UketukeJuniBangou.Contains("■") || IsIncludeFenrobexGaiji(data.UketukeJuniBangou))) {
                        errmsg += "　順位番号に使用できない文字が含まれています\n";
                        ret = false;
                    }
                }

                // The message is stored when every check completes; if an exception is caught
                // below, the result is false and the message holds what was found so far and the
                // exception's own message.
                _ErrMessage = errmsg;
            } catch (System.Exception ex) {
                _ErrMessage = errmsg + "　" + ex.Message + "\n";
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Returns true at the first character that CharCheckUtil.CheckShinseishaJusho reports as
        /// not OK, and stops looking there; an empty string returns false. Each UTF-16 code unit is
        /// passed alone through Substring(idx, 1), so a character outside the Basic Multilingual
        /// Plane is checked as two separate halves.
        /// </summary>
        private bool IsIncludeFenrobexGaiji(string st) {
            bool isgaiji = false;

            for (int idx = 0; idx < st.Length; idx++) {
                CharCheckResult cr = CharCheckUtil.CheckShinseishaJusho(st.Substring(idx, 1), true);
                if (cr.IsOk == false) {
                    isgaiji = true;
                    break;
                }
            }
            return isgaiji;
        }

        #endregion

        #endregion

        #region パブリックメソッド

        #region 任意項目バリデーションチェック
        /// <summary>
        /// 任意項目バリデーションチェック
        /// </summary>
        /// <returns></returns>
        public bool ValidationOfferform(TSJTeikyouData data) {
            // Only delegates; both the result and the stored message come from
            // ValidationOfferformImpl.
            return ValidationOfferformImpl(data);
        }

        #endregion

        #region エラーメッセージを取得
        /// <summary>
        /// エラーメッセージを取得
        /// </summary>
        /// <returns></returns>
        public string ErrMessage() {
            // Returns the message from the last validation, except one of data already created.
            return _ErrMessage;
        }
        #endregion


        #endregion
    }
}
