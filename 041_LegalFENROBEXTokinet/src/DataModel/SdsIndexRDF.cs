/*
 * Wraps the commercial-registration index.rdf manifest and edits and signs it in place. Typed
 * views over the PackageResource sections (管理情報, 申請書属性情報, 手数料情報) are created on first property
 * access and cached. The 管理情報 and fee views read and write the live XML nodes, so their changes
 * land directly in Document. Each attachment is kept as a pair: a DocumentResource directly under
 * the root element and a 添付書類属性情報 element under PackageResource. The two are added together and
 * matched back by file name or escaped about URL when read. OnAddSign appends a signature template
 * under 署名情報, adds one reference per DocumentResource plus the index.rdf reference, signs, and
 * swaps in the signed element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using JalsaLia.Util.Xml;
using Legal.Security.Crypto;
using Legal.Security.PKIKitLib;
using System.Xml.XPath;
using JalsaLia.Util.IO;
using System.IO;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 商業登記用IndexRDF
    /// </summary>
    /// <remarks>
    /// PackageResourceの署名情報配下のXMLを署名する
    /// 
    /// <Signature xmlns = "http://www.w3.org/2000/09/xmldsig#">
    ///     <SignedInfo>
    ///         <CanonicalizationMethod Algorithm="http://www.w3.org/TR/2001/REC-xml-c14n-20010315"/>
    ///         <SignatureMethod Algorithm="http://www.w3.org/2000/09/xmldsig#rsa-sha1"/>
    ///         <Reference URI="index.rdf#xpointer(/self::node())">
    ///           <Transforms>
    ///             <Transform Algorithm="http://www.w3.org/TR/2001/REC-xml-c14n-20010315"/>
    ///             <Transform Algorithm="http://www.w3.org/TR/1999/REC-xpath-19991116">
    ///               <XPath>self::node()[not (ancestor::署名情報)]</XPath>
    ///             </Transform>
    ///           </Transforms>
    ///           <DigestMethod Algorithm="http://www.w3.org/2000/09/xmldsig#sha1"/>
    ///           <DigestValue></DigestValue>
    ///         </Reference>
    ///     </SignedInfo>
    ///     <SignatureValue></SignatureValue>
    /// </Signature>
    /// </remarks>
    public class SdsIndexRDF : SdsXDSigDocument
    {
        /// <summary>
        /// 添付書類属性のドキュメントタイプ：添付書類
        /// </summary>
        public const string DocType_annex = "annex";
        /// <summary>
        /// 添付書類属性のドキュメントタイプ：送付用原本
        /// </summary>
        public const string DocType_offdoc = "offdoc";
        /// <summary>
        /// 添付書類属性のドキュメントタイプ：外字
        /// </summary>
        public const string DocType_exfont = "exfont";

        /// <summary>
        /// 申請用インデックスRDFファイル名
        /// </summary>
        public const string INDEX_RDF_FILENAME = "index.rdf";

        /// <summary>
        /// 旧納付情報科目コード
        /// </summary>
        public const string PCODE_TESURYO_OLD = "30261";
        /// <summary>
        /// 新納付情報科目コード
        /// </summary>
        public const string PCODE_TESURYO_NEW = "08214";
        /// <summary>
        /// 登録免許税科目コード
        /// </summary>
        public const string PCODE_MENKYOZEI = "99001";

        //署名要素のひな形
        private const string DSIG_TEMPLATE =
@"
<Signature xmlns=""http://www.w3.org/2000/09/xmldsig#"">
	<SignedInfo>
		<CanonicalizationMethod Algorithm=""http://www.w3.org/TR/2001/REC-xml-c14n-20010315""/>
		<SignatureMethod/>
	</SignedInfo>
	<SignatureValue></SignatureValue>
</Signature>
";

        /// <summary>
        /// Cached views built on first access by KanriJoho, ShinseisyoAttrs and Commission; each
        /// stays bound to the element that was found at that time.
        /// </summary>
        private KanriJohoNode _kanriJoho;
        private ShinseisyoAttrInfoNode _sain;
        private CommissionInfo _tesuryoJoho;

        /// <summary>
        /// Reads and writes child elements of 管理情報/Resource by relative XPath, so every value
        /// reflects the current XML text.
        /// </summary>
        private class KanriJohoNode : ISdsKanriJoho
        {
            public KanriJohoNode(XmlElement root)
            {
                _rootNode = root;
                if (_rootNode == null)
                {
                    // A missing element fails here, so the KanriJoho property throws on first
                    // access instead of returning a view; the message is passed as the parameter
                    // name.
                    throw new ArgumentNullException("管理情報/Resourceエレメントが無い");
                }
            }
            private XmlElement _rootNode;

            public string TetsuzukiID
            {
                get { return _rootNode.GetXPathStringValue("手続ID"); }
            }

            public string TetsuzukiMeisho
            {
                get { return _rootNode.GetXPathStringValue("手続名称"); }
            }

            public string TetsuzukiYoshikiMeisho
            {
                get { return _rootNode.GetXPathStringValue("手続様式名称"); }
            }

            public string ShinseiBango
            {
                set
                {
                    // Null becomes an empty string before writing. The 申請番号 child must already
                    // exist, because it is only written, never created.
                    if (string.IsNullOrEmpty(value)) value = string.Empty;

                    _rootNode.SelectSingleNode("申請番号").InnerText = value;
                }
                get
                {
                    return _rootNode.GetXPathStringValue("申請番号");
                }
            }

            public string ShokaiShinseiBango
            {
                set
                {
                    // Same rule as ShinseiBango: 初回申請番号 must already exist and null is written as
                    // empty text.
                    if (string.IsNullOrEmpty(value)) value = string.Empty;

                    _rootNode.SelectSingleNode("初回申請番号").InnerText = value;
                }
                get
                {
                    return _rootNode.GetXPathStringValue("初回申請番号");
                }
            }

            public DateTime? TotatsuJikoku
            {
                // The arrival time is not kept in this document, so both accessors throw
                // NotSupportedException.
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public string TemplateVersion
            {
                get { return _rootNode.GetXPathStringValue("テンプレートバージョン"); }
            }
        }

        //申請書属性情報 実装クラス
        private class ShinseisyoAttrInfoNode : ISdsShinseisyoAttrInfo
        {
            /// <summary>
            /// The four values are copied once at construction, so later XML edits are not seen
            /// here, and setting these properties does not write back to the XML.
            /// </summary>
            public ShinseisyoAttrInfoNode(XmlElement shinseisyoAttrResource)
            {
                YoushikiID = shinseisyoAttrResource.GetXPathStringValue("申請書様式ID");

                YoushikiMeisyo = shinseisyoAttrResource.GetXPathStringValue("申請書様式名称");

                ShinseisyoFileName = shinseisyoAttrResource.GetXPathStringValue("申請書ファイル名称");

                StylesheetFileName = shinseisyoAttrResource.GetXPathStringValue("スタイルシートファイル名称");
            }
            public string YoushikiID
            {
                set;
                get;
            }

            public string YoushikiMeisyo
            {
                set;
                get;
            }

            public string ShinseisyoFileName
            {
                set;
                get;
            }

            public string StylesheetFileName
            {
                set;
                get;
            }

            public string GetInputStyleSheetName()
            {
                // Inserts "Input" before the extension: "form.xsl" gives "formInput.xsl", and
                // "form" with no extension gives "formInput".
                string sheetName = StylesheetFileName;
                string fname = System.IO.Path.GetFileNameWithoutExtension(sheetName);
                string ext = System.IO.Path.GetExtension(sheetName);
                fname += "Input";
                string inputSheetName = fname + ext;
                return inputSheetName;
            }
        }

        private XmlElement GetKanriJohoResourceElement()
        {
            // Each of these lookups is relative to the root element and returns null when the path
            // is missing; callers that dereference the result need the element to exist.
            return Document.DocumentElement.SelectSingleNode("PackageResource/管理情報/Resource") as XmlElement;
        }
        private XmlElement GetShinseisyoAttrResourceElement()
        {
            return Document.DocumentElement.SelectSingleNode("PackageResource/申請書属性情報/Resource") as XmlElement;
        }

        private XmlElement GetSignaturesRootElement()
        {
            //署名情報はPackageResource配下にある
            return Document.DocumentElement.SelectSingleNode("PackageResource/署名情報") as XmlElement;
        }

        private XmlElement GetTesuryoResourceElement()
        {
            return Document.DocumentElement.SelectSingleNode("PackageResource/手数料情報/Resource") as XmlElement;
        }

        private XmlElement GetPackageResourceElement()
        {
            return Document.DocumentElement.SelectSingleNode("PackageResource") as XmlElement;
        }

        //---------------------------------------------------
        //PUBLIC METHODs
        //---------------------------------------------------
        #region PUBLIC QUALITIES

        /// <summary>
        /// 管理情報インターフェイスを返す
        /// </summary>
        public ISdsKanriJoho KanriJoho
        {
            get
            {
                // Built once; if the Resource element is missing, KanriJohoNode throws here, and
                // every later access retries because the field stays null.
                if (_kanriJoho == null)
                {
                    _kanriJoho = new KanriJohoNode(GetKanriJohoResourceElement());
                }
                return _kanriJoho;
            }
        }

        /// <summary>
        /// 内部で保持する申請書属性情報を返す
        /// </summary>
        public ISdsShinseisyoAttrInfo ShinseisyoAttrs
        {
            get
            {
                if (_sain == null)
                {
                    // Unlike KanriJohoNode, ShinseisyoAttrInfoNode has no null check of its own on
                    // the element it receives.
                    _sain = new ShinseisyoAttrInfoNode(GetShinseisyoAttrResourceElement());
                }
                return _sain;
            }
        }

        #endregion

        #region PUBLIC METHODs

        private bool IsValidDocType(string docType)
        {
            // The match is exact and case-sensitive against annex, exfont and offdoc, and null or
            // empty is invalid. AttachmentResource.IsDocType, by contrast, ignores case.
            if (!string.IsNullOrEmpty(docType))
            {
                if (DocType_annex.Equals(docType)
                    || DocType_exfont.Equals(docType)
                    || DocType_offdoc.Equals(docType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 添付文書を追加する
        /// </summary>
        /// <param name="fileName">添付ファイル名称(拡張子付き)</param>
        /// <param name="docType">添付書類タイプ</param>
        public void AddAttachment(string fileName, string docType)
        {
            // Only null or empty is rejected before trimming, so a name of spaces passes this
            // check and becomes an empty string.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            fileName = fileName.Trim();

            AttachmentResourceCollection gatheredColection = GetAttachmentResourceCollection();

            // A name that is already present returns silently before docType is checked, so a
            // duplicate with an invalid type does not throw.
            if (gatheredColection.Exists(fileName)) return;

            if (!IsValidDocType(docType))
            {
                throw new ArgumentException("不正なdocumentTypeです");
            }

            // The title is the name without its extension; "contract.pdf" gives "contract", which
            // is also used for 添付書類名称.
            string titleValue = Path.GetFileNameWithoutExtension(fileName);

            //添付ファイルのリソースを追加
            XmlElement newDocResource = Document.CreateElement("DocumentResource");
            // about holds the URI-escaped name; "a b.pdf" is stored as "a%20b.pdf". FindByFileName
            // also tries this escaped form, which lets later lookups by the plain name match it.
            newDocResource.SetAttribute("about", ToDocResourceAboutUrlValue(fileName));

            newDocResource.AppendNewChildElement("DocumentType", docType);
            newDocResource.AppendNewChildElement("Title", titleValue);

            //PackageResource要素の前に挿入
            XmlNode pkgRes = GetPackageResourceElement();
            // The DocumentResource goes in as a sibling just before PackageResource, which puts it
            // directly under the root element, where GetAttachmentResourceCollection looks for it.
            pkgRes.ParentNode.InsertBefore(newDocResource, pkgRes);

            //添付書類属性情報を追加
            XmlElement newResource = Document.CreateElement("添付書類属性情報");
            newResource.AppendNewChildElement("添付書類名称", titleValue);
            newResource.AppendNewChildElement("添付書類ファイル名称", fileName);

            //署名情報要素の直前に挿入
            XmlNode sig = GetSignaturesRootElement();
            // The attribute element goes just before 署名情報 inside PackageResource, matching the
            // PackageResource/添付書類属性情報 path read back later. Both inserts happen in the same call,
            // so every attribute element gets a matching DocumentResource.
            sig.ParentNode.InsertBefore(newResource, sig);
        }

        private static string ToDocResourceAboutUrlValue(string fileName)
        {
            //about属性に記載するURLに変換
            string docResourceAbout = Uri.EscapeUriString(fileName);

            return docResourceAbout;
        }

        /// <summary>
        /// 添付文書情報をコレクションで返す
        /// </summary>
        public ISdsAttachmentResource[] GetAttachmentResources()
        {
            // The collection is rebuilt from the XML on every call, so the array reflects the
            // document at that moment.
            return GetAttachmentResourceCollection().ToArray();
        }
        /// <summary>
        /// 指定された添付書類が存在するか？
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool ExistsAttachmentResource(string fileName)
        {
            var col = GetAttachmentResourceCollection();
            return col.Exists(fileName);
        }

        private AttachmentResourceCollection GetAttachmentResourceCollection()
        {
            // Built in two passes. The first collects every DocumentResource under the root except
            // type "main". The second merges each 添付書類属性情報 into its resource, filling FileName and
            // overwriting TenpuMeisyo with 添付書類名称.
            AttachmentResourceCollection result = new AttachmentResourceCollection();
            XmlNodeList nodes = Document.DocumentElement.SelectNodes("DocumentResource");
            if (nodes != null && nodes.Count > 0)
            {
                foreach (XmlNode node in nodes)
                {
                    var ele = node as XmlElement;
                    if (ele != null)
                    {
                        // FileName is still null at this point, so the duplicate check in Add
                        // never rejects these entries; two resources with the same about value are
                        // both kept.
                        AttachmentResource res = new AttachmentResource();
                        res.About = ele.GetAttribute("about");
                        res.DocumentType = ele.GetXPathStringValue("DocumentType");
                        res.TenpuMeisyo = ele.GetXPathStringValue("Title");
                        result.Add(res);
                    }
                }
            }
            nodes = Document.DocumentElement.SelectNodes("PackageResource/添付書類属性情報");
            if (nodes != null && nodes.Count > 0)
            {
                foreach (XmlNode node in nodes)
                {
                    var ele = node as XmlElement;
                    if (ele != null)
                    {
                        string fileName = ele.GetXPathStringValue("添付書類ファイル名称");
                        // Matching tries FileName, then the raw about, then the escaped name; for
                        // example, a file name "a b.pdf" finds the resource whose about is
                        // "a%20b.pdf".
                        var res = result.FindByFileName(fileName);
                        if (res != null)
                        {
                            res.FileName = fileName;
                            res.TenpuMeisyo = ele.GetXPathStringValue("添付書類名称");
                        }
                        else
                        {
                            // An attribute entry with no matching DocumentResource aborts the
                            // whole read. A DocumentResource without an attribute entry is kept,
                            // with FileName left null.
                            throw new Exception("DocumentResourceと添付書類属性情報の整合性が取れていないと思われる");
                        }
                    }
                }
            }


            return result;
        }

        private class AttachmentResourceCollection
        {
            List<AttachmentResource> _items = new List<AttachmentResource>();

            public int Count
            {
                get { return _items.Count; }
            }

            public void Add(AttachmentResource newResource)
            {
                if (newResource != null)
                {
                    string docType = newResource.DocumentType;
                    // Entries of type "main", in any letter case, are skipped so that only
                    // attachments are returned.
                    if (!string.IsNullOrEmpty(docType)
                        && docType.Equals("main", StringComparison.OrdinalIgnoreCase))
                    {
                        //主文書は含めない
                        return;
                    }
                    // Exists with a null or empty FileName returns false, so such entries are
                    // always added.
                    if (Exists(newResource.FileName)) return;
                    _items.Add(newResource);
                }
            }

            public bool Exists(string fileName)
            {
                var res = FindByFileName(fileName);
                if (res != null) return true;
                return false;
            }

            public AttachmentResource FindByFileName(string fileName)
            {
                // Returns null for null or empty input. The first loop compares against FileName
                // and About together and ignores case; only when neither matches is the escaped
                // form tried against About.
                if (!string.IsNullOrEmpty(fileName))
                {
                    foreach (var item in _items)
                    {
                        if (fileName.Equals(item.FileName, StringComparison.OrdinalIgnoreCase))
                        {
                            return item;
                        }
                        if (fileName.Equals(item.About, StringComparison.OrdinalIgnoreCase))
                        {
                            return item;
                        }
                    }
                    try
                    {
                        string aboutUrl = SdsIndexRDF.ToDocResourceAboutUrlValue(fileName);
                        foreach (var item in _items)
                        {
                            if (aboutUrl.Equals(item.About, StringComparison.OrdinalIgnoreCase))
                            {
                                return item;
                            }
                        }
                    }
                    catch { }
                }
                return null;
            }

            public AttachmentResource[] ToArray()
            {
                return _items.ToArray();
            }
        }

        /// <summary>
        /// 添付文書属性を取得するクラス
        /// <PackageResource>要素配下の"添付書類属性情報"要素、
        /// ルート要素直下のDocumentResource要素を取得する
        /// </summary>
        private class AttachmentResource : ISdsAttachmentResource
        {
            /// <summary>
            /// 添付書類?
            /// </summary>
            public bool IsAnnex
            {
                get { return IsDocType(DocType_annex); }
            }

            /// <summary>
            /// 外字か?
            /// </summary>
            public bool IsExFont
            {
                get { return IsDocType(DocType_exfont); }
            }

            /// <summary>
            /// 送付用原本か？
            /// </summary>
            public bool IsOffDoc
            {
                get { return IsDocType(DocType_offdoc); }
            }

            private bool IsDocType(string docType)
            {
                if (string.IsNullOrEmpty(docType)
                    || string.IsNullOrEmpty(DocumentType))
                {
                    return false;
                }

                // Comparison ignores case, so "ANNEX" counts as annex here even though
                // AddAttachment would reject it.
                return docType.Equals(DocumentType, StringComparison.OrdinalIgnoreCase);
            }

            //以下プロパティ実装
            public string DocumentType
            {
                set;
                get;
            }

            public string FileName
            {
                set;
                get;
            }

            public string TenpuMeisyo
            {
                set;
                get;
            }

            public string About
            {
                set;
                get;
            }

        }

        /// <summary>
        /// 手数料情報を返す
        /// </summary>
        public ISdsCommissionInfo Commission
        {
            get
            {
                if (_tesuryoJoho == null)
                {
                    // Throws on first access when 手数料情報/Resource is missing, because the
                    // CommissionInfo constructor rejects a null element.
                    _tesuryoJoho = new CommissionInfo(this, GetTesuryoResourceElement());
                }
                return _tesuryoJoho;
            }
        }

        /// <summary>
        /// 登録免許税、手数料を設定する
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="menkyozeiGaku"></param>
        /// <param name="tokiTesuryoGaku"></param>
        public void SetCommision(ISdsPackageRule rule, decimal menkyozeiGaku, decimal tokiTesuryoGaku)
        {
            // The cast holds because Commission only ever returns the private CommissionInfo
            // instance.
            CommissionInfo tesu = (CommissionInfo)Commission;
            tesu.SetCommision(rule, menkyozeiGaku, tokiTesuryoGaku);
        }

        private class CommissionInfo : ISdsCommissionInfo
        {
            public CommissionInfo(SdsIndexRDF idxRdf, XmlElement root)
            {
                _indexRdf = idxRdf;
                _rootNode = root;
                if (_rootNode == null)
                {
                    throw new ArgumentNullException("手数料情報/Resourceエレメントが無い");
                }
            }

            private SdsIndexRDF _indexRdf;
            private XmlElement _rootNode;
            private const string NS_MUZEI = "無税";
            private const string NS_ZENOU = "前納";

            private XmlNode GetShinseiAnkenResource(string paymentCode)
            {
                // Looks for the first 申請案件 Resource whose 略科目コード equals the code, ignoring case.
                foreach (XmlNode no in _rootNode.SelectNodes("納付情報/Resource/申請案件情報/Resource/申請案件/Resource"))
                {
                    string tmpPcode = no.GetXPathStringValue("略科目コード");
                    if (paymentCode.Equals(tmpPcode, StringComparison.OrdinalIgnoreCase))
                    {
                        return no;
                    }
                }

                // Only the new fee code falls back to the old one. The recursive call uses the old
                // code, which has no further fallback, so the recursion is at most one level deep.
                if (paymentCode.Equals(PCODE_TESURYO_NEW))
                {
                    //補正パターンに備えて旧略科目コードも探す
                    return GetShinseiAnkenResource(PCODE_TESURYO_OLD);
                }
                return null;
            }

            private decimal GetPaymentValue(string paymentCode)
            {
                XmlNode no = GetShinseiAnkenResource(paymentCode);
                if (no != null)
                {
                    var text = no.GetXPathStringValue("手数料");
                    if (!string.IsNullOrEmpty(text))
                    {
                        // A present but non-numeric 手数料 text makes decimal.Parse throw; a missing
                        // resource or empty text gives 0.
                        return decimal.Parse(text);
                    }
                }
                return 0;
            }

            private bool SetPaymentValue(string paymentCode, decimal gaku)
            {
                XmlNode no = GetShinseiAnkenResource(paymentCode);
                if (no != null)
                {
                    // The 手数料 child must exist under the found resource. The method returns false
                    // when no resource has the code, and SetCommision ignores that result.
                    no.SelectSingleNode("手数料").InnerText = gaku.ToString();
                    return true;
                }
                return false;
            }

            //以下プロパティ実装
            public string NofuShubetsu
            {
                get
                {
                    return _rootNode.GetXPathStringValue("納付種別");
                }
                set
                {
                    XmlNode no = _rootNode.SelectSingleNode("納付種別");
                    if (no == null)
                    {
                        throw new Exception("納付種別要素がありません");
                    }
                    no.InnerText = value;
                }
            }

            public string ShimeiFurigana
            {
                get
                {
                    return _rootNode.GetXPathStringValue("氏名フリガナ");
                }
                set
                {
                    XmlNode no = _rootNode.SelectSingleNode("氏名フリガナ");
                    if (no == null)
                    {
                        throw new Exception("氏名フリガナ要素がありません");
                    }
                    no.InnerText = value;
                }
            }

            public decimal TesuryoGaku
            {
                get
                {
                    // 手数料額 is the total amount; a missing or empty value reads as 0.
                    var text = _rootNode.GetXPathStringValue("納付情報/Resource/手数料額");
                    if (!string.IsNullOrEmpty(text))
                    {
                        return decimal.Parse(text);
                    }
                    return 0;
                }
                set
                {
                    XmlNode no = _rootNode.SelectSingleNode("納付情報/Resource/手数料額");
                    if (no == null)
                    {
                        throw new Exception("手数料額要素がありません");
                    }
                    no.InnerText = value.ToString();
                }
            }

            public decimal TokiTesuryo
            {
                // Reads the new fee code's amount, or the old code's entry when only that one is
                // present.
                get { return GetPaymentValue(PCODE_TESURYO_NEW); }
            }


            public decimal TorokuMenkyozei
            {
                get { return GetPaymentValue(PCODE_MENKYOZEI); }
            }

            public void SetCommision(ISdsPackageRule rule, decimal menkyozeiGaku, decimal tokiTesuryoGaku)
            {
                // Example: a 登録免許税 of 30000 and a fee of 0 give a total of 30000, which sets 納付種別
                // to 前納 when the rule's IsMuzeiAriZennou flag is on; if both are 0 the type
                // becomes 無税. With a null rule or flag, 納付種別 is left untouched.
                decimal kingaku = menkyozeiGaku + tokiTesuryoGaku;
                if (rule != null
                    && rule.PaymentFlag != null
                    && rule.PaymentFlag.IsMuzeiAriZennou)
                {
                    if (kingaku > 0)
                    {
                        NofuShubetsu = NS_ZENOU;
                    }
                    else
                    {
                        NofuShubetsu = NS_MUZEI;
                    }
                }
                // The total is always written, while each code's 手数料 is written only if a resource
                // with that code exists.
                TesuryoGaku = kingaku;
                SetPaymentValue(PCODE_TESURYO_NEW, tokiTesuryoGaku);
                SetPaymentValue(PCODE_MENKYOZEI, menkyozeiGaku);
            }
        }


        #endregion

        #region PROTECTED METHODs

        /// <summary>
        /// 署名を付与する
        /// </summary>
        /// <param name="kpToken">鍵ペアトークン</param>
        protected override void OnAddSign(IPkiKeyPairToken kpToken)
        {
            // Checked before anything is inserted, so a null token leaves the document unchanged.
            if (kpToken == null)
            {
                throw new ArgumentNullException("keyPairToken");
            }

            //署名要素を挿入
            XmlElement insertedNode = InsertSignatureTemplate();
            LXDSigElementCreator builder = CreateDSigElementCreator(insertedNode);


			#region DocResourceのAboutXPointer削除

            // 添付文書等に対する署名対象をURI参照で追加
            AddDocResourceAboutDetached(builder);

			#endregion
			#region indexRDFの署名対象定義
            //indexRDFの署名対象定義 index.rdfのみに対する署名
            builder.AddIndexRdfXPathReference();
			#endregion

            //署名生成
            XmlElement sigElement = builder.Sign(kpToken);
            // The signed element is imported into Document before it replaces the template,
            // because ReplaceChild needs a node owned by the same document.
            XmlElement importNode = (XmlElement)Document.ImportNode(sigElement, true);
            //信頼性情報を置換
            insertedNode.ParentNode.ReplaceChild(importNode, insertedNode);
            string idn = "Signature";
            // With three signature nodes counted after insertion, the new Id is "Signature2"; a
            // single one gets "Signature".
            int sigCount = GetSignatureNodeCount();
            if (sigCount > 1)
            {
                idn = string.Format("Signature{0}", sigCount - 1);
            }
            importNode.SetAttribute("Id", idn);
        }
		
		#region このクラス固有のOnAddSignへの差込メソッド群
		/// <summary>
		/// OnAddSignへの差込メソッド群
		/// DocResourceのaboutの参照をXpointerからURI参照に変更
		/// このクラスのみで必要。他のクラスで共通化しようとしたが、DocResource追加処理が影響する。
		/// </summary>
		private void AddDocResourceAboutDetached(LXDSigElementCreator creator)
		{
			// DocResourceリストの取得
			XmlNodeList docResources = 
				Document.GetElementsByTagName("DocumentResource");
			// GetElementsByTagName finds DocumentResource elements anywhere in the document,
			// including the main document's entry, unlike the attachment collection, which skips
			// "main". Each about value is passed unchanged, together with FilePath.
			for(int i=0;i < docResources.Count; i++) {
				// DocResourceのabout属性の取得
				string URI = 
					((XmlElement)docResources[i]).GetAttribute("about");
				// URIの参照追加
				creator.AddIndexRdfDocResourceAbout(FilePath, URI);
			}
		}
		#endregion
		
		#endregion

        #region PRIVATE METHODs

        /// <summary>
        /// 署名要素をドキュメントに挿入する
        /// </summary>
        /// <returns>挿入された署名要素</returns>
        private XmlElement InsertSignatureTemplate()
        {
            XmlDocument temp = CreateSignatureTemplateDocument();
            XmlElement tempEle = (XmlElement)Document.ImportNode(temp.DocumentElement, true);
            // GetSignaturesRootElement must find PackageResource/署名情報; the template is placed
            // there, not under the root element.
            return (XmlElement)GetSignaturesRootElement().AppendChild(tempEle);
        }

        /// <summary>
        /// 署名テンプレートのXMLドキュメントを作成して返す
        /// </summary>
        /// <returns>署名テンプレート XMLドキュメント</returns>
        private XmlDocument CreateSignatureTemplateDocument()
        {
            XmlDocument xmldoc = new XmlDocument();
            // This template has no Reference element; the references come from the creator calls
            // in OnAddSign, and only SignatureMethod is filled here.
            xmldoc.LoadXml(DSIG_TEMPLATE);

            XmlElement signatureMethod = null;
            var list = xmldoc.GetElementsByTagName("SignatureMethod", "http://www.w3.org/2000/09/xmldsig#");
            if (list != null && list.Count > 0)
            {
                signatureMethod = list[0] as XmlElement;
            }

            if (PKISettingAccessor.Instance.IsXmlSignAlgorithmSHA256)
            {
                signatureMethod.SetAttribute("Algorithm", "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
            }
            else
            {
                signatureMethod.SetAttribute("Algorithm", "http://www.w3.org/2000/09/xmldsig#rsa-sha1");
            }
            return xmldoc;
        }

        #endregion
    }
}
