/*
 * Runs named commands on the shared PkiKit instance, passing name-value string bags in and reading
 * results back out.
 */
using System;
using Legal.LibComWrapper.PKI;
using Legal.LibComWrapper;

namespace Legal.Security.PKIKitLib {
    /// <summary>
    /// PKIKitのコマンド集です。
    /// </summary>
    public static class PKIKitCmds {
        public const String SignAlgorithms_Value_SHA1 = "SHA1";
        public const String SignAlgorithms_Value_SHA256 = "SHA256";
        public const String SignAlgorithms_Value_SHA512 = "SHA512";

        /// <summary>
        /// 証明書の詳細を参照するダイアログを表示
        /// </summary>
        /// <param name="hParentWnd"></param>
        public static void ShowCertificate(IntPtr hParentWnd) {
            PkiKit pkiKit = PkiKit.Instance;
            // A null bag is passed because this command takes no parameters.
            pkiKit.doPkiKitCmd("電子証明書の内容と有効性を確認", null, hParentWnd);
        }

        /// <summary>
        /// 署名アルゴリズム取得
        /// </summary>
        /// <param name="hParentWnd"></param>
        /// <param name="signType"></param>
        /// <returns>取得した署名アルゴリズム。取得失敗時はSHA256</returns>
        public static PkiKitSignAlgorithm GetSignAlgorithm(IntPtr hParentWnd, PkiKitSignType signType) {
            PkiKit pkiKit = PkiKit.Instance;
            using (NVStrBagSeq nsbsI = new NVStrBagSeq()) {
                nsbsI.setNVStr("signtype", signType.ToString());
                // The sign type goes into the bag under "signtype"; the "algorithm" entry is read
                // only when the return code is zero.
                uint iRtn = pkiKit.doPkiKitCmd("署名アルゴリズム取得", nsbsI, hParentWnd);
                if (iRtn == 0) {
                    string sRslt = nsbsI.getNVStr("algorithm");
                    // Matching ignores case: "sha512" gives SHA512 and "SHA1" gives SHA1. Any
                    // other value, including SHA256 or an unknown name, gives SHA256, and so does
                    // a non-zero return code.
                    if (sRslt.Equals(SignAlgorithms_Value_SHA1, StringComparison.OrdinalIgnoreCase)) {
                        return PkiKitSignAlgorithm.SHA1;
                    } else if (sRslt.Equals(SignAlgorithms_Value_SHA512, StringComparison.OrdinalIgnoreCase)) {
                        return PkiKitSignAlgorithm.SHA512;
                    } else {
                        return PkiKitSignAlgorithm.SHA256;
                    }
                }
            }
            return PkiKitSignAlgorithm.SHA256;
        }
    }
}
