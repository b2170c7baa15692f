/*
 * Static entry points that forward decryption and viewing requests to the KinkoUtil and ViewUtil
 * singletons and build viewer information from a form XML file. LoadShikibetsuExportInfo picks the
 * export-info type from the file path and loads the file with a matching stylesheet. For claim
 * forms and rights-specific forms it also attaches a key pair, looked up by DocsetID and applicant
 * name. SaveShikibetsuExportInfo hands such a pair to KinkoUtil, keyed by the same two values.
 */
namespace Legal.Sikibetu.Util
{
    using Legal.Sikibetu.ExportData.Model;
    using System;
    using Legal.Sikibetu.KeyPair; 
    using Legal.Sikibetu.Util.Private;

    public static class SikibetuUtility
    {
      
        /// <summary>
        /// 申請管理情報を復号します。
        /// </summary>
        /// <param name="category">申請管理情報の暗号化で利用したDocsetID</param>
        /// <param name="id">国際セキュリティで利用するパスワード情報登録で登録した、IDの文字列を指定します。</param>
        /// <param name="passphrase">国際セキュリティで利用するパスワード情報登録で登録した、パスフレーズの文字列を指定します。</param>
        /// <param name="encryptedTokiShikibetsuJoho">
        /// 暗号化された申請管理情報電子署名付き情報（ECSignedInformation）、もしくは
        ///  暗号化された申請管理情報（Encrypted）、もしくは
        ///  申請管理情報XMLのフルパス
        /// </param>
        /// <returns>申請管理情報を復号し、得たXML文字列。失敗した場合はnullを返します。</returns>
        public static string GetDecryptSikibetuJouhou(string category, string id, string passphrase, string encryptedTokiShikibetsuJoho)
        {
            return KinkoUtil.Instance.GetDecryptSikibetuJouhou(id, passphrase, encryptedTokiShikibetsuJoho);
        }

        public static byte[] GetDecryptBarcodeJoho(string category, string id, string passphrase, string encryptedBarcodeJoho)
        {
            return KinkoUtil.Instance.GetDecryptBarcodeJoho(id, passphrase, encryptedBarcodeJoho);
        }
        
        public static long SikibetuViewKind(string filepath)
        {
            return ViewUtil.Instance.SikibetuViewKind(filepath);
        }
        public static long View(string filepath)
        {
            return ViewUtil.Instance.View(filepath);
        }

        /// <summary>
        /// 申請管理情報.xmlまたは権利者情報.xmlを読み込み、権利者情報ビューワ用の情報に変換します。
        /// </summary>
        /// <param name="categoryID">申請管理情報のアイデンティファイです。</param>
        /// <param name="filepath">権利者情報のXML暗号化ドキュメントの参照パスを指定します。</param>
        /// <returns></returns>
        public static IExportInfo LoadShikibetsuExportInfo(string categoryID, string filepath)
        {
            IExportInfo info = null;
            // The type is chosen by a lowercase substring match on the whole path, in this order.
            // For example, "C:\Data\OfferForm1.xml" becomes ExportTeikyouInfo, and a path
            // containing none of the three words returns null. A null filepath throws a
            // NullReferenceException here.
            if (filepath.ToLower().Contains("offerform"))
            {
                info = new ExportTeikyouInfo();
                info.Load(filepath, "ad0201Display.xsl");
            }
            else if (filepath.ToLower().Contains("claimform"))
            {
                info = new ExportTodokedeInfo();
                info.Load(filepath, "ad0101Display.xsl");

                // Load must run first, because the applicant name it reads from the file is half
                // of the lookup key. When no pair is found, the key properties keep whatever
                // values Load gave them.
                KeyPairCtx pair = KinkoUtil.Instance.LoadKeyPair(categoryID, info.ShinseishaShimei);
                if (pair != null)
                {
                    info.KeyPairPrivateKey = pair.PrivateKey;
                    info.KeyPairPublicKey = pair.PublicKey;
                }
            }
            else if (filepath.ToLower().Contains("rightspecific"))
            {
                // Handled the same way as the claim branch, only with a different export type and
                // stylesheet.
                info = new ExportTokuteiFileInfo();
                info.Load(filepath, "ad0301Display.xsl");
                KeyPairCtx pair = KinkoUtil.Instance.LoadKeyPair(categoryID, info.ShinseishaShimei);
                if (pair != null)
                {
                    info.KeyPairPrivateKey = pair.PrivateKey;
                    info.KeyPairPublicKey = pair.PublicKey;
                }
            }
            return info;
        }

        /// <summary>
        /// ペアキーの追加情報を保存します。
        /// </summary>
        /// <param name="categoryID">申請管理情報のアイデンティファイです。</param>
        /// <param name="publickey">公開鍵を指定します。</param>
        /// <param name="privatekey">秘密鍵を指定します。</param>
        /// <param name="simei">申請管理情報の申請者氏名を指定します。</param>
        public static void SaveShikibetsuExportInfo(string categoryID, string publickey, string privatekey, string simei)
        {
            var util = KinkoUtil.Instance;
            // DocsetID and SinseisyaSimei get the same values that LoadShikibetsuExportInfo passes
            // to LoadKeyPair as the category and the applicant name.
            KeyPairCtx pair = new KeyPairCtx();
            pair.DocsetID = categoryID;
            pair.PublicKey = publickey;
            pair.PrivateKey = privatekey;
            pair.SinseisyaSimei = simei;
            util.SetKeyPair(pair);
        }
    }
}
