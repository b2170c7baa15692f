/*
 * Adds XML signature tasks to a document wrapper. It finds every Signature element in the xmldsig
 * namespace, at any depth, and wraps each one in a validator. The validators are gathered into one
 * result, and each one is checked as the result is built. It also gives out creators bound to the
 * same document for making new signatures, and lets derived classes count or remove signatures.
 * Everything reads Document from the base class; when Document is null, GetSignatures returns an
 * empty array and the count is zero.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using JalsaLia.Util.Xml;

namespace Legal.Security.Crypto {
    /// <summary>
    /// D-SigのXMLドキュメントクラス
    /// </summary>
    public class LXDSigDocument: LXDomDocument {

        /// <summary>
        /// XML署名作成用のインスタンスを作成する
        /// </summary>
        /// <returns></returns>
        public LXDSigElementCreator CreateDSigElementCreator() {
            return new LXDSigElementCreator(Document);
        }
        /// <summary>
        /// XML署名作成用のインスタンスを作成する
        /// </summary>
        /// <returns></returns>
        public LXDSigElementCreator CreateDSigElementCreator(XmlElement signatureTemplateElement) {
            // The given element acts as a template whose SignedInfo and KeyInfo the creator loads
            // and then adds to.
            return new LXDSigElementCreator(Document, signatureTemplateElement);
        }

        /// <summary>
        /// 署名の全てをチェックするが、結果は署名のみ
        /// </summary>
        /// <returns>true:出力1つ以上、エラー無し、false:出力無し、エラー有り。</returns>
        public bool VerifyAllSignatureOnly() {
            return VerifyAll().VerifyAllSignatureOnly();
        }

        /// <summary>
        /// 全署名に対して署名のみチェックを行う
        /// </summary>
        /// <returns>チェック結果</returns>
        public LXDSigSignatureVerifyResult VerifyAll() {
            // Each validator is checked while LXDSigSignatureVerifyResult is being built, so this
            // call does the cryptographic work.
            LXDSigElementValidator[] verifiers = GetSignatures();
            return new LXDSigSignatureVerifyResult(verifiers);
        }
		
		/// <summary>
		/// このXMLに含まれる署名を取り出す
		/// </summary>
		/// <returns></returns>
		public LXDSigElementValidator[] GetSignatures() {
            List<LXDSigElementValidator> results = new List<LXDSigElementValidator>();
            XmlNodeList xnl = GetSignatureNodeList();
            if (xnl != null && xnl.Count>0){
                LXDSigElementValidator xtpv;
                foreach (XmlNode sn in xnl) {

                    // The cast holds because GetElementsByTagName returns only elements.
                    xtpv = new LXDSigElementValidator(Document, (XmlElement)sn);
                    results.Add(xtpv);
                }
            }
            return results.ToArray();
		}
        
        /// <summary>
        /// XML署名の数を返却します。
        /// </summary>
        /// <returns></returns>
        protected int GetSignatureNodeCount() {
            XmlNodeList nodeList = GetSignatureNodeList();
            if (nodeList != null) {
                return nodeList.Count;
            }
            return 0;
        }

        /// <summary>
        /// XML署名のXmlNodeリストを返却します。
        /// </summary>
        /// <returns></returns>
        protected XmlNodeList GetSignatureNodeList() {
            if (Document != null) {
                return Document.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#");
            }
            return null;
        }

        /// <summary>
        /// XML文書中のXML署名ノードを全て削除します。
        /// </summary>
        protected void RemoveAllSignatures() {
            // GetElementsByTagName returns a live list, so the nodes are gathered first; removing
            // them while looping over that list would change it and skip entries.
            List<XmlNode> nodeList = new List<XmlNode>();
            foreach (XmlNode node in GetSignatureNodeList()) {
                if (node.ParentNode != null) {
                    nodeList.Add(node);
                }
            }
            foreach (XmlNode node in nodeList) {
                node.ParentNode.RemoveChild(node);
            }
        }
    }
}
