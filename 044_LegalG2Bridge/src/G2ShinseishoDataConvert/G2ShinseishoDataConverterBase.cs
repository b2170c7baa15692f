/*
 * Shared engine for every G2 converter. Run opens the folder's application document, lets a
 * subclass pre-fill it through PrepareShinseisho, loads the G2 XML file, lets the subclass copy
 * sections through DoConvert, and then saves. The helpers work on two documents that are held only
 * while Run is active. One is the target document (FenrobexDataDoc); the other is the G2 source
 * (G2DataDoc), whose content sits one level deeper under /申請データ.
 */
using System;
using System.Xml;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.Xml;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    abstract class G2ShinseishoDataConverterBase : IG2ShinseishoDataConverter
    {
        /// <summary>
        /// Set once by the constructor and exposed through the interface properties.
        /// </summary>
        SdsShinseiFolder _sfolder;
        string _tkrDataFilePath;
        /// <summary>
        /// These three fields are non-null only inside Run and are cleared in its finally block, so
        /// the helpers below can only be used from PrepareShinseisho or DoConvert.
        /// </summary>
        XmlDocument _g2dataDoc;
        XmlDocument _fenrobexDataDoc;
        SdsShinseisho _shinseisho;

        protected G2ShinseishoDataConverterBase(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
        {
            // The constructor rejects a null folder and a null or empty path, so Run can rely on
            // both.
            if (shinseiFolder == null) { throw new ArgumentNullException("SdsShinseiFolderが設定されていません"); }
            if (string.IsNullOrEmpty(tkrDataFilePath)) { throw new ArgumentNullException("G2データが設定されていません"); }

            _sfolder = shinseiFolder;
            _tkrDataFilePath = tkrDataFilePath;
        }

        protected XmlDocument G2DataDoc
        {
            get { return this._g2dataDoc; }
        }

        protected XmlDocument FenrobexDataDoc
        {
            get { return this._fenrobexDataDoc; }
        }

        protected SdsShinseisho Shinseisho
        {
            get { return this._shinseisho; }
        }

        /// <summary>
        /// Returns a deep copy of the first G2 match, owned by the target document so it can be
        /// inserted there, or null when the G2 XPath matches nothing.
        /// </summary>
        protected XmlNode ImportSelectedG2Node(string g2docXPath)
        {
            var nd = this.G2DataDoc.SelectSingleNode(g2docXPath);
            if (nd != null) { return this.FenrobexDataDoc.ImportNode(nd, true); }
            return null;
        }

        /// <summary>
        /// Swaps the first target node matching fenrobexXPath for an imported copy of the G2 node.
        /// It returns false without changing the document when either side is missing, so callers
        /// decide whether absence is an error.
        /// </summary>
        protected bool ReplaceWithG2Node(string fenrobexXPath, string g2XPath)
        {
            var g2nd = ImportSelectedG2Node(g2XPath);
            if (g2nd != null)
            {
                var mojnd = this.FenrobexDataDoc.SelectSingleNode(fenrobexXPath);
                if (mojnd != null)
                {
                    mojnd.ParentNode.ReplaceChild(g2nd, mojnd);
                    return true;
                }
            }
            return false;
        }

        protected string GetG2DataDocXPathValue(string xpath)
        {
            return this.G2DataDoc.GetXPathStringValue(xpath);
        }

        /// <summary>
        /// The node must already exist in the target document; a missing node raises a
        /// NullReferenceException here.
        /// </summary>
        protected void SetFenrobexDataDocXPathValue(string xpath, string value)
        {
            var nd = this.FenrobexDataDoc.SelectSingleNode(xpath);
            nd.InnerText = value;
        }

        /// <summary>
        /// Maps a section name to both trees. For example, "取下項目" becomes /登記申請書/取下項目 in the target
        /// and /申請データ/登記申請書/取下項目 in G2. It throws when either side lacks the section.
        /// </summary>
        protected void ReplaceShinseishoJoho(string tagName)
        {
            var fenrobexPath = "/登記申請書/" + tagName;
            var g2path = "/申請データ/登記申請書/" + tagName;
            if (!ReplaceWithG2Node(fenrobexPath, g2path)) { throw new Exception("申請書情報の設定に失敗しました"); }
        }

        /// <summary>
        /// Copies a code and a name read from the target document into the control block. An empty
        /// or missing value leaves the existing control value untouched.
        /// </summary>
        protected void SetTeishutsusakiFromContents(string codeXPath, string nameXPath)
        {
            var code = this.FenrobexDataDoc.GetXPathStringValue(codeXPath);
            if (!string.IsNullOrEmpty(code))
            {
                SetFenrobexDataDocXPathValue("/登記申請書/制御情報/提出先コード", code);
            }

            var name = this.FenrobexDataDoc.GetXPathStringValue(nameXPath);
            if (!string.IsNullOrEmpty(name))
            {
                SetFenrobexDataDocXPathValue("/登記申請書/制御情報/提出先名称", name);
            }
        }

        /// <summary>
        /// Acts only when the G2 control flag is exactly "有". The target flag is set to "on" only
        /// if the 委任状 node was actually replaced.
        /// </summary>
        protected void SetIninjoData()
        {
            var ininjoAriUmu = GetG2DataDocXPathValue("/申請データ/制御情報/委任状有無");

            if (ininjoAriUmu == "有")
            {
                // 委任状は現在、申請または他の申出書(変更登記申出書等)に含まれている
                // 添付情報の委任状は現在利用しておらず、空だが念のためコピーしておく
                if (ReplaceWithG2Node("/登記申請書/委任状", "/申請データ/登記申請書/委任状"))
                {
                    SetFenrobexDataDocXPathValue("/登記申請書/制御情報/委任状有無", "on");
                }
            }
        }

        /// <summary>
        /// Runs before the G2 file is loaded, so G2DataDoc is still null here and the G2 helpers
        /// cannot be used.
        /// </summary>
        protected virtual void PrepareShinseisho() { }

        #region IG2ShinseishoDataConverter メンバ

        public SdsShinseiFolder TargetShinseiFolder
        {
            get { return this._sfolder; }
        }

        public string TkrDataFilePath
        {
            get { return this._tkrDataFilePath; }
        }

        /// <summary>
        /// The folder's Shinseisho must be an LXDomDocument; otherwise the casts throw. The
        /// document is saved only when DoConvert completes, and any exception propagates unchanged.
        /// </summary>
        public void Run()
        {
            try
            {
                this._shinseisho = this.TargetShinseiFolder.Shinseisho;
                this._fenrobexDataDoc = ((LXDomDocument)this._shinseisho).Document;
                this.PrepareShinseisho(); // 申請書ファイルに最初に保存されていた情報を反映する

                // G２データをフォルダに保存されている申請ファイルにマージしていく
                var g2docTmp = new XmlDocument();
                g2docTmp.Load(TkrDataFilePath);

                this._g2dataDoc = g2docTmp;

                // このメソッドは継承クラスによりオーバーライドされる
                this.DoConvert();

                ((LXDomDocument)this.Shinseisho).Save();
            }
            catch
            {
                throw;
            }
            finally
            {
                // Clearing the fields in the finally block means a later Run starts fresh and no
                // document stays referenced after a failure.
                this._fenrobexDataDoc = null;
                this._shinseisho = null;
                this._g2dataDoc = null;
            }
        }

        protected abstract void DoConvert();

        #endregion
    }
}
