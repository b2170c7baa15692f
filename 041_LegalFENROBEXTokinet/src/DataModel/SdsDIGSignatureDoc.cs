/*
 * Builds an XML digital signature whose one Reference points at "#DIG" and appends it to the
 * document, for documents outside commercial registration. OnAddSign first drops earlier
 * signatures. It then appends a template Signature element under the root element and builds the
 * base class's element creator from that node. It signs with the key pair token, puts the signed
 * element in the template's place and gives it an Id. The template's SignatureMethod and
 * DigestMethod algorithms follow the shared PKI setting: RSA-SHA256 with SHA-256 when it is on,
 * RSA-SHA1 with SHA-1 otherwise.
 */
using System;
using System.Xml;
using JalsaLia.Util.Xml;
using Legal.Security.Crypto;
using JalsaLia.Util.IO;
using Legal.Security.PKIKitLib;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 商業登記以外のための電子署名文書
    /// </summary>
    /// <remarks>
    /// XDSigDoc内の署名要素の指す対象をDIG要素に固定する
    /// <Signature xmlns="http://www.w3.org/2000/09/xmldsig#">
    ///	    <SignedInfo>
    ///		    <Reference URI="#DIG">
    ///		    </Reference>
    ///	    </SignedInfo>
    ///     <SignatureValue></SignatureValue>
    /// </Signature>
    /// 
    /// </remarks>
    public class SdsDIGSignatureDoc : SdsXDSigDocument
    {
        //署名要素のひな形
        private const string DSIG_TEMPLATE =
@"
<Signature xmlns=""http://www.w3.org/2000/09/xmldsig#"">
	<SignedInfo xmlns=""http://www.w3.org/2000/09/xmldsig#"">
		<CanonicalizationMethod Algorithm=""http://www.w3.org/TR/2001/REC-xml-c14n-20010315""/>
		<SignatureMethod/>
		<Reference URI=""#DIG"">
			<Transforms>
				<Transform Algorithm=""http://www.w3.org/TR/2001/REC-xml-c14n-20010315""/>
			</Transforms>
			<DigestMethod/>
			<DigestValue/>
		</Reference>
	</SignedInfo>
	<SignatureValue/>
</Signature>
";

        //---------------------------------------------------
        //PUBLIC METHODs
        //---------------------------------------------------
        #region PROTECTED METHODs

        /// <summary>
        /// 署名を付与する
        /// </summary>
        /// <param name="kpToken">鍵ペアトークン</param>
        protected override void OnAddSign(IPkiKeyPairToken kpToken)
        {
            // A null token is rejected before RemoveAllSignatures runs, so a failed call leaves
            // existing signatures in place.
            if (kpToken == null)
            {
                throw new ArgumentNullException("keyPairToken");
            }
            //それまでの署名を削除する
            RemoveAllSignatures();

            // The template is appended to Document first, and the creator is built from that live
            // inserted node rather than from the standalone template document.
            XmlElement insertedNode = InsertSignatureTemplate();
            LXDSigElementCreator builder = CreateDSigElementCreator(insertedNode);
            // ImportNode makes a deep copy owned by Document; ReplaceChild needs a node from the
            // same document.
            XmlElement sigElement = builder.Sign(kpToken);
            //信頼性情報を置換
            XmlElement importNode = (XmlElement)Document.ImportNode(sigElement, true);
            // The placeholder is replaced where it was appended, so the signed element ends up as
            // the last child of the root element.
            insertedNode.ParentNode.ReplaceChild(importNode, insertedNode);

            string idn = "Signature";
            // The Id comes from the count after insertion: a count of 1 gives "Signature", and a
            // count of 3 gives "Signature2".
            int sigCount = GetSignatureNodeCount();
            if (sigCount > 1)
            {
                idn = string.Format("Signature{0}", sigCount - 1);
            }
            importNode.SetAttribute("Id", idn);
        }

        #endregion

        #region PRIVATE METHODs

        /// <summary>
        /// 署名要素を挿入する
        /// </summary>
        /// <returns>挿入された署名要素</returns>
        private XmlElement InsertSignatureTemplate()
        {
            XmlDocument temp = CreateSignatureTemplateDocument();
            // The template is parsed in its own XmlDocument and then imported, because a node
            // cannot be appended to a document other than its owner.
            XmlElement tempEle = (XmlElement)Document.ImportNode(temp.DocumentElement, true);
            return (XmlElement)Document.DocumentElement.AppendChild(tempEle);
        }

        /// <summary>
        /// 署名テンプレートのXMLドキュメントを作成して返す
        /// </summary>
        /// <returns>署名テンプレート XMLドキュメント</returns>
        private XmlDocument CreateSignatureTemplateDocument()
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(DSIG_TEMPLATE);

            XmlElement signatureMethod = null;
            // The lookup is qualified with the xmldsig namespace because the template declares it
            // as the default namespace on Signature.
            var list = xmldoc.GetElementsByTagName("SignatureMethod", "http://www.w3.org/2000/09/xmldsig#");
            if (list != null && list.Count > 0)
            {
                signatureMethod = list[0] as XmlElement;
            }

            // The same setting is read again for DigestMethod, so the signature and digest
            // algorithms switch together between the SHA-256 and SHA-1 pair.
            if (PKISettingAccessor.Instance.IsXmlSignAlgorithmSHA256)
            {
                signatureMethod.SetAttribute("Algorithm", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
            }
            else
            {
                signatureMethod.SetAttribute("Algorithm", "http://www.w3.org/2000/09/xmldsig#rsa-sha1");
            }

            XmlElement method = null;
            list = xmldoc.GetElementsByTagName("DigestMethod", "http://www.w3.org/2000/09/xmldsig#");
            if (list != null && list.Count > 0)
            {
                method = list[0] as XmlElement;
            }

            if (PKISettingAccessor.Instance.IsXmlSignAlgorithmSHA256)
            {
                method.SetAttribute("Algorithm", "http://www.w3.org/2001/04/xmlenc#sha256");
            }
            else
            {
                method.SetAttribute("Algorithm", "http://www.w3.org/2000/09/xmldsig#sha1");
            }

            return xmldoc;
        }

        #endregion
    }
}
