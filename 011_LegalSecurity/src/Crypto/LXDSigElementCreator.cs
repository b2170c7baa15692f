/*
 * Builds an XML signature. The caller adds references first: detached files, or the document
 * itself filtered by an XPath. Then Sign sets the key, attaches the certificate, computes the
 * signature and returns the Signature element. Sign does not insert that element into the
 * document. The SignedXml is the only state, so references pile up across calls and must all be
 * added before Sign. Each reference gets the digest that CreateReference picks from the PKI
 * setting at the time it is added.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Security.Cryptography.Xml;
using JalsaLia.Util.Logging;
using Legal.Security.PKIKitLib;

namespace Legal.Security.Crypto {
    /// <summary>
    /// D-SigのXMLDigiSign署名要素の作成クラス
    /// </summary>
    public class LXDSigElementCreator {
        private SignedXml _sxml;

        /// <summary>
        /// Registers the SHA-2 signature descriptions first, so CryptoConfig can resolve the
        /// rsa-sha256 and rsa-sha512 URIs.
        /// </summary>
        public LXDSigElementCreator(XmlDocument xdoc) {
            if (xdoc == null) throw new ArgumentNullException("xdoc");
            CryptoConfigAccessor.AddSHA2Algorithms();
            SignedXml sxml = new SignedXml(xdoc.DocumentElement);
            _sxml = sxml;
        }
        public LXDSigElementCreator(XmlDocument xdoc, XmlElement signatureElement) {
            if (xdoc == null) throw new ArgumentNullException("xdoc");
            if (signatureElement == null) throw new ArgumentNullException("signatureElement");

            CryptoConfigAccessor.AddSHA2Algorithms();
            SignedXml sxml = new SignedXml(xdoc);
            sxml.LoadXml(signatureElement);
            _sxml = sxml;
        }
        private static ILog Log = Logger.GetLog(typeof(LXDSigElementValidator));

        #region [Method] リファレンスの追加（型：XML）
        /// <summary>
        /// リファレンスの追加（型：XML）
        /// </summary>
        /// <param name="fileUrl"></param>
        public void AddDetachedReferenceAsXML(String fileUrl) {
            Reference reference = CreateReference();
            reference.Uri = fileUrl;

            // C14N canonicalizes the referenced XML before it is digested, so differences in
            // serialization do not change the digest.
            XmlDsigC14NTransform trans = new XmlDsigC14NTransform();
            reference.AddTransform(trans);
            _sxml.AddReference(reference);
        }
        #endregion
        #region [Method] リファレンスの追加（型：任意）
        /// <summary>
        /// リファレンスの追加（型：任意）
        /// </summary>
        /// <param name="fileUrl"></param>
        public void AddDetachedReferenceAsBinary(String fileUrl){
            Reference r = CreateReference();
            r.Uri = fileUrl;
            _sxml.AddReference(r);
        }
        #endregion
        #region [Method] 署名ファイルに対してリファレンスの追加（型：RDF）
        /// <summary>
        /// 署名ファイルに対してリファレンスの追加（型：RDF）
        /// </summary>
        public void AddIndexRdfXPathReference() {
            Reference r = CreateReference();
            // "#xpointer(/)" selects the whole containing document, comments included, unlike an
            // empty URI.
            r.Uri = "#xpointer(/)";
            XmlDsigXPathTransform t = new XmlDsigXPathTransform();
            XmlElement nd = new XmlDocument().CreateElement("XPath");
            nd.SetAttribute("xmlns:dsig", "http://www.w3.org/2000/09/xmldsig#");
            // Keeps every node except those that are, or lie inside, elements with the four listed
            // names, so those values can change after signing without changing the digest.
            nd.InnerText = "not (ancestor-or-self::申請番号) and not (ancestor-or-self::初回申請番号) and not (ancestor-or-self::到達時刻) and not (ancestor-or-self::署名情報)";
            // SelectNodes(".") gives a list holding only the XPath element, and LoadInnerXml reads
            // the expression from that element.
            t.LoadInnerXml(nd.SelectNodes("."));
            r.AddTransform(t);
            // The transforms run in the order added: XPath filter, then removal of the enclosing
            // Signature element, then canonicalization.
            r.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            r.AddTransform(new XmlDsigC14NTransform());
            _sxml.AddReference(r);
        }
        #endregion
        #region [Method] 署名ファイルと同じフォルダーにある「ファイル」に対して全てのリファレンスを追加する
        /// <summary>
        /// 署名ファイルと同じフォルダーにある「ファイル」に対して全てのリファレンスを追加する
        /// </summary>
        /// <param name="idxRdfPath">署名ファイルのパス</param>
        /// <param name="aboutUrl">リソースが指し示すアドレス</param>
        public void AddIndexRdfDocResourceAbout(String idxRdfPath, String aboutUrl) {
            // Example: idxRdfPath "C:\a\index.rdf" and aboutUrl "docs" give "C:\a\docs".
            // GetAttributes throws if that path does not exist.
            String aboutPath = System.IO.Path.GetDirectoryName(idxRdfPath) + "\\" + Uri.UnescapeDataString(aboutUrl);
            if ((System.IO.File.GetAttributes(aboutPath) & System.IO.FileAttributes.Directory) ==
                                         System.IO.FileAttributes.Directory) {
                ArrayList list = new ArrayList();
                GetAllFilePath(aboutPath, ref list);
                // Adds one reference per file found under the directory at any depth. Each URI is
                // the path relative to the index file's folder, so "C:\a\docs\x\f.xml" becomes
                // "docs\x\f.xml".
                foreach (string path in (String[])list.ToArray(typeof(String))) {
                    String aboutUriItem = path.Substring(System.IO.Path.GetDirectoryName(idxRdfPath).Length + 1);
                    _sxml.AddReference(GetReference(aboutUriItem, idxRdfPath));
                }
            } else {
                _sxml.AddReference(GetReference(aboutUrl, idxRdfPath));
            }
        }

        private void GetAllFilePath(String dirPath, ref ArrayList res) {
            foreach (String path in System.IO.Directory.GetFiles(dirPath)) {
                res.Add(path);
            }
            foreach (String path in System.IO.Directory.GetDirectories(dirPath)) {
                GetAllFilePath(path, ref res);
            }
        }

        private Reference GetReference(String aboutUri, String idxRdfPath) {
            Reference r = CreateReference();
            r.Uri = aboutUri;
            XmlDocument fileXml = new XmlDocument();
            // A null resolver keeps the trial load from fetching DTDs or external entities.
            fileXml.XmlResolver = null;
            bool flg = true;
            try {
                // Only the reference URI gets forward slashes; the file itself is loaded through
                // the backslash path built on the next line.
                r.Uri = r.Uri.Replace('\\', '/');
                fileXml.Load(System.IO.Path.GetDirectoryName(idxRdfPath) + "\\" + Uri.UnescapeDataString(aboutUri));
            } catch (XmlException) {
                flg = false;
            }
            // A file that parses as XML gets C14N. An XmlException marks the file as binary, so it
            // gets no transform. Other load errors, such as a missing file, propagate.
            if (flg) r.AddTransform(new XmlDsigC14NTransform());
            return r;
        }
        #endregion

        #region [public] Sign
        /// <summary>
        /// 署名を行い、XmlElementとして返却する
        /// </summary>
        /// <returns></returns>
        public XmlElement Sign(IPkiKeyPairToken kpt) {
            if (kpt == null) throw new ArgumentNullException("keyPairToken");

            _sxml.SigningKey = kpt.SigningKey;
            var x509Cert = kpt.KeyCert;
            // The certificate is added as an X509Data clause; KeyInfo is created if SignedXml has
            // none, and any clauses a template already had are kept.
            if (x509Cert != null) {
                if (_sxml.KeyInfo == null) {
                    KeyInfo ki = new KeyInfo();
                    _sxml.KeyInfo = ki;
                }
                _sxml.KeyInfo.AddClause(new KeyInfoX509Data(x509Cert));
            }
            _sxml.ComputeSignature();
            return _sxml.GetXml();
        }
        #endregion

        private Reference CreateReference() {
            Reference r = new Reference();
            // The setting is read each time a reference is created, so references added before and
            // after a setting change can use different digests.
            if (PKISettingAccessor.Instance.IsXmlSignAlgorithmSHA256) {
                r.DigestMethod = LXDSigConstants.Algorithm_sha256;
            } else {
                r.DigestMethod = LXDSigConstants.Algorithm_sha1;
            }
            return r;
        }
    }
}
