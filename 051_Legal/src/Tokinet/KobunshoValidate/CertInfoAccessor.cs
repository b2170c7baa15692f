/*
 * Turns a signer's X.509 certificate, and optionally a verification result for it, into display
 * strings chosen by string keys. CertKeyDef holds the keys. CertInfoAccessor.GetValue maps each
 * certificate key to formatted text read from the certificate itself. CertVerifyResultAccessor
 * overrides it to answer the verification keys and to prefer the verification result's values for
 * four extension keys, passing every other key to the base. The GetHtmlData extension takes either
 * accessor and HTML-encodes the value line by line so it can be placed into a page.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using JalsaLia.Util;

namespace Legal.Tokinet.KobunshoValidate
{
    /// <summary>
    /// Key strings shared by both accessors; GetValue switches on these exact values, so a caller's
    /// key must match one of them character for character or the result is an empty string.
    /// </summary>
    internal class CertKeyDef
    {
        /// <summary>
        /// 証明書バージョン
        /// </summary>
        public const string Key_Cert_Version = "Version";

        /// <summary>
        /// シリアル番号
        /// </summary>
        public const string Key_Cert_Serialnumber = "Serialnumber";

        /// <summary>
        /// シリアル番号
        /// </summary>
        public const string Key_Cert_SerialBangou = "SerialBangou";

        /// <summary>
        /// 有効期間開始日
        /// </summary>
        public const string Key_Cert_YuukoukikannKaishibi = "YuukoukikannKaishibi";

        /// <summary>
        /// 有効期間終了日
        /// </summary>
        public const string Key_Cert_YuukoukikannShuuryobi = "YuukoukikannShuuryobi";

        /// <summary>
        /// 有効期間
        /// </summary>
        public const string Key_Cert_Yuukoukikann = "Yuukoukikann";

        /// <summary>
        /// 発行者
        /// </summary>
        public const string Key_Cert_Hakkousha = "Hakkousha";

        /// <summary>
        /// 所有者
        /// </summary>
        public const string Key_Cert_Shoyuusha = "Shoyuusha";

        /// <summary>
        /// 署名アルゴリズム
        /// </summary>
        public const string Key_Cert_ShomeiAlgorithm = "ShomeiAlgorithm";

        /// <summary>
        /// 公開鍵
        /// </summary>
        public const string Key_Cert_Koukaikagi = "Koukaikagi";

        /// <summary>
        /// 拇印(sha1)
        /// </summary>
        public const string Key_Cert_Boinsha1 = "Boinsha1";

        /// <summary>
        /// 拇印(sha256)
        /// </summary>
        public const string Key_Cert_Boinsha256 = "Boinsha256";

        /// <summary>
        /// 拇印(md5)
        /// </summary>
        public const string Key_Cert_Boinmd5 = "Boinmd5";

        /// <summary>
        /// 発行者の別名
        /// </summary>
        public const string Key_Cert_HakkoushaBetsumei = "HakkoushaBetsumei";

        /// <summary>
        /// サブジェクトの別名
        /// </summary>
        public const string Key_Cert_ShoyuushaBetsumei = "ShoyuushaBetsumei";

        /// <summary>
        /// 機関キー識別子
        /// </summary>
        public const string Key_Cert_HakkoukikannShoumei = "HakkoukikannShoumei";

        /// <summary>
        /// サブジェクトキー識別子
        /// </summary>
        public const string Key_Cert_ShoyuushakeyShikibetsushi = "ShoyuushakeyShikibetsushi";

        /// <summary>
        /// 証明書ポリシー
        /// </summary>
        public const string Key_Cert_Shoumeishopolicy = "Shoumeishopolicy";

        /// <summary>
        /// CRL配布ポイント
        /// </summary>
        public const string Key_Cert_CRLHaifuPoint = "CRLHaifuPoint";

        /// <summary>
        /// キー使用法
        /// </summary>
        public const string Key_Cert_KagiShiyouhou = "KagiShiyouhou";

        //
        //  検証
        //

        public const string Key_Verify_VerifyDate = "VerifyDate";
        /// <summary>
        /// These keys, together with VerifyDate above, are answered only by
        /// CertVerifyResultAccessor; the base GetValue has no case for them and returns an empty
        /// string.
        /// </summary>
        public const string Key_Verify_VerifyResult = "VerifyResult";
        public const string Key_Verify_DenshiShoumeishoKenshouKekka = "DenshiShoumeishoKenshouKekka";
        public const string Key_Verify_DenshiShoumeishoKenshouKekkaNaiyou = "DenshiShoumeishoKenshouKekkaNaiyou";
    }

    /// <summary>
    /// 証明書情報取得クラス
    /// </summary>
    internal class CertInfoAccessor
    {
        /// <summary>
        /// Set by the constructor and only read afterwards; the derived accessor reaches it through
        /// base.GetValue.
        /// </summary>
        private X509Certificate2 _certificate;

        public CertInfoAccessor(X509Certificate2 certificate)
        {
            _certificate = certificate;
        }

        /// <summary>
        /// Returns the display text for one key, or an empty string for any key not listed and for
        /// every key when there is no certificate (a signature that did not verify has no signer).
        /// </summary>
        public virtual string GetValue(string key)
        {
            // Starts empty so keys without a case, and extensions the certificate lacks, end up as
            // an empty string.
            string result = string.Empty;
            if (_certificate == null)
                return result;

            switch (key)
            {
                case CertKeyDef.Key_Cert_Version:
                    // Version is the integer X.509 version, so version 3 gives "V3".
                    result = "V" + _certificate.Version.ToString();
                    break;
                case CertKeyDef.Key_Cert_Serialnumber:
                    // SerialNumber is the serial as hex text, exactly as the certificate property
                    // returns it; Key_Cert_SerialBangou gives the same number in decimal.
                    result = _certificate.SerialNumber;
                    break;
                case CertKeyDef.Key_Cert_SerialBangou:
                    {
                        // Reads the hex serial as a signed 64-bit value and prints it in decimal,
                        // e.g. "1A" gives "26"; a serial of more than 16 hex digits does not fit
                        // and Parse throws OverflowException, and 16 digits starting at 8 or
                        // higher come out negative.
                        var serialNumber = Int64.Parse(_certificate.SerialNumber, System.Globalization.NumberStyles.AllowHexSpecifier);
                        result = serialNumber.ToString();
                        break;
                    }
                case CertKeyDef.Key_Cert_YuukoukikannKaishibi:
                    // The start and end dates use a colon time format, while the combined period
                    // below uses 時/分/秒 and joins both dates with " ～ ".
                    result = DateTimeUtility.GetDateTimeString(_certificate.NotBefore, "yyyy年MM月dd日 HH:mm:ss");
                    break;
                case CertKeyDef.Key_Cert_YuukoukikannShuuryobi:
                    result = DateTimeUtility.GetDateTimeString(_certificate.NotAfter, "yyyy年MM月dd日 HH:mm:ss");
                    break;
                case CertKeyDef.Key_Cert_Yuukoukikann:
                    result = DateTimeUtility.GetDateTimeString(_certificate.NotBefore, "yyyy年MM月dd日 HH時mm分ss秒");
                    result += " ～ " + DateTimeUtility.GetDateTimeString(_certificate.NotAfter, "yyyy年MM月dd日 HH時mm分ss秒");
                    break;
                case CertKeyDef.Key_Cert_Hakkousha:
                    // Issuer and Subject are distinguished-name strings; ConvertOidToName rewrites
                    // only the one numeric attribute it knows into a short prefix.
                    result =  ConvertOidToName(_certificate.Issuer);
                    break;
                case CertKeyDef.Key_Cert_Shoyuusha:
                    result = ConvertOidToName(_certificate.Subject);
                    break;
                case CertKeyDef.Key_Cert_ShomeiAlgorithm:
                    // Shows the dotted OID value followed by its platform-supplied friendly name
                    // in full-width parentheses.
                    result = _certificate.SignatureAlgorithm.Value + "（" + _certificate.SignatureAlgorithm.FriendlyName + "）";
                    break;
                case CertKeyDef.Key_Cert_Koukaikagi:
                    {
                        PublicKey publicKey = _certificate.PublicKey;
                        // EncodedKeyValue holds the key's encoded bytes; Format(false) renders
                        // them as one line of text, which is then uppercased.
                        result = publicKey.EncodedKeyValue.Format(false).ToUpper();
                    }
                    break;
                case CertKeyDef.Key_Cert_Boinsha1:
                    // SHA1 and SHA256 fingerprints are grouped in blocks of four hex digits, while
                    // MD5 keeps the dash-separated form from BitConverter.
                    result = GetHashFormatString(Thumbprint("SHA1", _certificate));
                    break;
                case CertKeyDef.Key_Cert_Boinsha256:
                    result = GetHashFormatString(Thumbprint("SHA256", _certificate));
                    break;
                case CertKeyDef.Key_Cert_Boinmd5:
                    result = Thumbprint("MD5", _certificate);
                    break;
                case CertKeyDef.Key_Cert_HakkoushaBetsumei:
                    // These names are compared with each extension's OID friendly name, so they
                    // must equal the platform's text exactly, including the half-width spaces in
                    // "サブジェクト キー識別子" and "CRL 配布ポイント"; if the extension is absent the value stays
                    // empty.
                    result = GetCertExtensionData(_certificate, "発行者の別名");
                    break;
                case CertKeyDef.Key_Cert_ShoyuushaBetsumei:
                    result = GetCertExtensionData(_certificate, "サブジェクトの別名");
                    break;
                case CertKeyDef.Key_Cert_HakkoukikannShoumei:
                    result = GetCertExtensionData(_certificate, "機関キー識別子");
                    break;
                case CertKeyDef.Key_Cert_ShoyuushakeyShikibetsushi:
                    result = GetCertExtensionData(_certificate, "サブジェクト キー識別子");
                    break;
                case CertKeyDef.Key_Cert_Shoumeishopolicy:
                    result = GetCertExtensionData(_certificate, "証明書ポリシー");
                    break;
                case CertKeyDef.Key_Cert_CRLHaifuPoint:
                    result = GetCertExtensionData(_certificate, "CRL 配布ポイント");
                    break;
                case CertKeyDef.Key_Cert_KagiShiyouhou:
                    result = GetCertExtensionData(_certificate, "キー使用法");
                    break;
            }
            return result;
        }

        // OID表記 →　prefix表記へ変換
        private static string ConvertOidToName(string data)
        {
            // Null or empty input gives an empty string instead of reaching Replace.
            if (string.IsNullOrEmpty(data))
                return string.Empty;

            // Only the exact text OID.0.9.2342.19200300.100.1.1 becomes UID; all other attributes
            // are returned unchanged.
            return data.Replace("OID.0.9.2342.19200300.100.1.1", "UID");
        }

        // 拇印のフォーマット文字列作成
        private static string GetHashFormatString(string data)
        {
            // An empty hash string stays empty and skips the grouping.
            if (string.IsNullOrEmpty(data))
                return string.Empty;

            // BitConverter output such as "AB-CD-EF-01-23" becomes "ABCDEF0123", which the loop
            // turns into "ABCD EF01 23".
            data = data.Replace("-", "");
            var sb = new StringBuilder();
            for (int i = 0; i < data.Length; ++i)
            {
                sb.Append(data[i]);
                // A space follows every fourth character, including the last one when the length
                // is a multiple of four, so a 40-digit SHA1 or 64-digit SHA256 value ends with a
                // trailing space.
                if ((i + 1) % 4 == 0)
                    sb.Append(" ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Hashes the certificate's complete DER encoding, so the SHA1 result is the value usually
        /// shown as the certificate thumbprint; callers pass only "SHA1", "SHA256" and "MD5".
        /// </summary>
        private static string Thumbprint(string algorithm, X509Certificate2 certificate)
        {
            // HashAlgorithmの取得
            var algo = HashAlgorithm.Create(algorithm);

            byte[] hashSource = algo.ComputeHash(certificate.RawData);

            // BitConverter.ToString gives two uppercase hex digits per byte joined by dashes, e.g.
            // "0A-FF-3C".
            return BitConverter.ToString(hashSource);
        }

        /// <summary>
        /// Returns the display text of the extension whose OID friendly name equals friendlyName,
        /// or an empty string when none matches.
        /// </summary>
        private static string GetCertExtensionData(X509Certificate2 certificate, string friendlyName)
        {
            var result = string.Empty;

            // Walks every extension; the loop breaks only for key usage, so if two extensions
            // share any other friendly name, the later one's text is kept.
            var extensions = certificate.Extensions.GetEnumerator();
            while (extensions.MoveNext())
            {
                var extension = extensions.Current;
                if (extension.Oid.FriendlyName == friendlyName)
                {
                    // Key usage is read from the typed extension and shown as the flag names of
                    // KeyUsages, e.g. "DigitalSignature, NonRepudiation".
                    if (extension.Oid.FriendlyName == "キー使用法")
                    {
                        X509KeyUsageExtension key = (X509KeyUsageExtension)extension;
                        result = key.KeyUsages.ToString();
                        break;
                    }

                    if (extension.Oid.FriendlyName == "サブジェクト キー識別子")
                    {
                        // The subject key identifier comes from the typed extension as a plain hex
                        // string, not through Format.
                        X509SubjectKeyIdentifierExtension key = (X509SubjectKeyIdentifierExtension)extension;
                        result = key.SubjectKeyIdentifier;
                    }

                    if (extension.Oid.FriendlyName == "サブジェクトの別名")
                        result = extension.Format(false);

                    if (extension.Oid.FriendlyName == "発行者の別名")
                        result = extension.Format(false);

                    if (extension.Oid.FriendlyName == "CRL 配布ポイント")
                        result = extension.Format(false);

                    if (extension.Oid.FriendlyName == "証明書ポリシー")
                        result = extension.Format(false);

                    if (extension.Oid.FriendlyName == "機関キー識別子")
                        result = extension.Format(false);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Adds the verification keys. When a verification result is present, it takes the issuer and
    /// subject alternative names, certificate policies and CRL distribution points from that result
    /// instead of from the certificate's extensions.
    /// </summary>
    internal class CertVerifyResultAccessor : CertInfoAccessor
    {
        /// <summary>
        /// May be null, meaning no verification took place; the verification keys then report 未検証
        /// or 検証されていません.
        /// </summary>
        private Legal.FENROBEX.Tokinet.DataModel.TokinetCertVerifyResult _verifyResult;

        public CertVerifyResultAccessor(Legal.FENROBEX.Tokinet.DataModel.TokinetCertVerifyResult verifyResult, X509Certificate2 certificate)
            : base(certificate)
        {
            _verifyResult = verifyResult;
        }

        public override string GetValue(string key)
        {
            string result = string.Empty;

            switch (key)
            {
                case CertKeyDef.Key_Verify_VerifyDate:
                    result = string.Empty;
                    // Both the result and its date are checked, so a result without a date still
                    // gives an empty string; the time is shown to the minute.
                    if (_verifyResult != null && _verifyResult.VerifyDate != null)
                        result = DateTimeUtility.GetDateTimeString(_verifyResult.VerifyDate, "yyyy年MM月dd日 HH時mm分");
                    break;
                case CertKeyDef.Key_Verify_VerifyResult:
                    // Code 0 counts as valid (有効); any other code is turned into Japanese text by
                    // WsCertVerifyResultCode.GetJpString, and a missing result stays 未検証.
                    result = "未検証";
                    if (_verifyResult != null)
                    {
                        int verifyResult = _verifyResult.VerifyResult;
                        if (verifyResult == 0)
                        {
                            result = "有効";
                        }
                        else
                        {
                            result = Legal.FENROBEX.Tokinet.DataModel.WsCertVerifyResultCode.GetJpString(verifyResult);
                        }
                    }
                    break;
                case CertKeyDef.Key_Verify_DenshiShoumeishoKenshouKekka:
                    if (_verifyResult == null)
                    {
                        result = "未検証";
                    }
                    else
                    {
                        // The summary line gives the OK sentence for code 0 and a fixed 検証失敗 for
                        // every other code.
                        if (_verifyResult.VerifyResult == 0)
                        {
                            result = "OK　（この電子署名には，有効な電子証明書が使われています。）";
                        }
                        else
                        {
                            result = "検証失敗";
                        }
                    }
                    break;
                case CertKeyDef.Key_Verify_DenshiShoumeishoKenshouKekkaNaiyou:
                    if (_verifyResult == null)
                    {
                        result = "検証されていません";
                    }
                    else
                    {
                        int verifyResult = _verifyResult.VerifyResult;
                        if (verifyResult == 0)
                        {
                            // The three sentences are joined with CRLF so that GetHtmlData places
                            // each on its own line, separated by <br/>.
                            result = "この電子証明書は信頼された認証局から発行されています。\r\nこの電子証明書は失効していません。\r\nこの電子証明書は有効期限が切れていません。";
                        }
                        else
                        {
                            // Shows the numeric code and its Japanese text inside full-width
                            // parentheses, separated by a full-width space.
                            result = "電子証明書検証に失敗しました。（" + verifyResult.ToString() + "　" + Legal.FENROBEX.Tokinet.DataModel.WsCertVerifyResultCode.GetJpString(verifyResult) + "）";
                        }
                    }
                    break;
                // When a result is present, its value is used as is, even if null or empty; the
                // certificate's own extension is read only when there is no result.
                case CertKeyDef.Key_Cert_HakkoushaBetsumei:
                    if (_verifyResult == null)
                    {
                        result = base.GetValue(key);
                    }
                    else
                    {
                        result = _verifyResult.IssuerAltName;
                    }
                    break;
                case CertKeyDef.Key_Cert_ShoyuushaBetsumei:
                    if (_verifyResult == null)
                    {
                        result = base.GetValue(key);
                    }
                    else
                    {
                        result = _verifyResult.SubjectAltName;
                    }
                    break;
                case CertKeyDef.Key_Cert_Shoumeishopolicy:
                    if (_verifyResult == null)
                    {
                        result = base.GetValue(key);
                    }
                    else
                    {
                        result = _verifyResult.CertificatePolicies;
                    }
                    break;
                case CertKeyDef.Key_Cert_CRLHaifuPoint:
                    if (_verifyResult == null)
                    {
                        result = base.GetValue(key);
                    }
                    else
                    {
                        result = _verifyResult.CRLDistributionPoints;
                    }
                    break;
                // Certificate keys go to the base, which returns an empty string when there is no
                // certificate.
                default:
                    result = base.GetValue(key);
                    break;
            }
            return result;
        }

    }


    /// <summary>
    /// Adapter HTML
    /// </summary>
    static class CertHtmlDataAdapter
    {
        /// <summary>
        /// Works on any accessor, and because GetValue is virtual, a CertVerifyResultAccessor
        /// passed here still answers with its own overrides.
        /// </summary>
        public static string GetHtmlData(this CertInfoAccessor accessor, string key)
        {
            string result = accessor.GetValue(key);
            // StringReader.ReadLine splits on CRLF, CR or LF alike, so each of them becomes a
            // <br/>.
            using(System.IO.StringReader sr = new System.IO.StringReader(result))
            {
                string line = string.Empty;
                string data = sr.ReadLine();
                while(data != null)
                {
                    // Lines are encoded one at a time before joining, so the <br/> stays markup.
                    // "A&B\r\nC" becomes "A&amp;B<br/>C".
                    data = System.Net.WebUtility.HtmlEncode(data);
                    if(line == string.Empty)
                        line = data;
                    else
                        line = line + @"<br/>" + data;
                    data = sr.ReadLine();
                }

                // An empty value gives a single full-width space instead of an empty string, so
                // the target element always gets some content.
                if(line.Equals(string.Empty))
                    result = "　";
                else
                    result = line;
            }
            return result;
        }
    }
}
