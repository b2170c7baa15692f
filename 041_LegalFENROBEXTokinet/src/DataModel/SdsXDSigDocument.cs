/*
 * Base for this system's signable XML documents, built on LXDSigDocument. HasSign reports the
 * result of the base signature verification, and Sign checks the key pair token before handing it
 * to the subclass's OnAddSign.
 */
using System;
using System.Security.Cryptography;
using JalsaLia.Util.Xml;
using Legal.Security.Crypto;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// SdsXDSigDocument は、本システム用デジタル署名対応ドキュメント形式のための共通の基底クラスです。
    /// </summary>
    public abstract class SdsXDSigDocument : LXDSigDocument
    {
        protected SdsXDSigDocument()
        {
        }

        /// <summary>
        /// このドキュメントインスタンスに署名がされているかどうかを検証する。
        /// </summary>
        /// <returns>署名がされている場合は true、されていない場合は false を返す。</returns>
        public virtual bool HasSign()
        {
            return base.VerifyAllSignatureOnly();
        }

        /// <summary>
        /// この XD 署名対応ドキュメントに署名情報を追加します.
        /// </summary>
        /// <param name="kpToken">本処理に利用するキーペアトークン。</param>
        public void Sign(IPkiKeyPairToken kpToken)
        {
            if (kpToken == null)
            {
                // A null token is refused here, so OnAddSign implementations are never called with
                // null.
                throw new ArgumentNullException("keyPairToken");
            }

            OnAddSign(kpToken);
        }

        protected abstract void OnAddSign(IPkiKeyPairToken kpToken);
    }
}
