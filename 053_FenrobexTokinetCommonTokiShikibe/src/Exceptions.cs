/*
 * Defines two ApplicationException types with fixed Japanese messages: one for when the stored
 * private key cannot be decrypted, one for when the RSA-encrypted payload cannot.
 */
using System;


namespace Fenrobex.Tokinet.Common.TokiShikibetsuJoho
{
    /// <summary>
    /// 秘密鍵を復号化中に発生するExceptionクラス
    /// </summary>
    public class DecryptedPrivateKeyException : ApplicationException
    {
        public DecryptedPrivateKeyException() : base("秘密鍵を復号化中にエラーが発生しました。"){}
    }

    /// <summary>
    /// 登記識別情報の復号中に発生するExceptionクラス
    /// </summary>
    public class DecryptedTokiShikibetsuJohoException : ApplicationException
    {
        public DecryptedTokiShikibetsuJohoException() : base("登記識別情報の復号中にエラーが発生しました"){}
    }
}
