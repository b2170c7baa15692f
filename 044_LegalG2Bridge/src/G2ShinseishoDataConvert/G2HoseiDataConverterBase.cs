/*
 * Builds the data for a correction (補正) application by combining the current application document,
 * FenrobexDataDoc, with content read from the initial application's folder. The initial folder is
 * required at construction and is reached only through ShokaiShinseiFolder, ShokaiShinseisho and
 * ShokaiDataDoc. The helper methods read a node or value from the initial XML and put it into
 * FenrobexDataDoc at the same XPath, replacing what is there. Subclasses call these helpers, and
 * every one of them reads ShokaiDataDoc, so the initial folder's Shinseisho must be an
 * LXDomDocument.
 */
using System;
using System.Xml;

using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.Logging;
using JalsaLia.Util.Xml;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    /// <summary>
    /// 補正申請書データ作成処理の基底クラス
    /// </summary>
    abstract class G2HoseiDataConverterBase 
        : G2ShinseishoDataConverterBase, IG2HoseiDataConverter, IG2ShinseishoDataConverter
    {
        #region フィールド
        /// <summary>
        /// 初回申請のフォルダ
        /// </summary>
        private SdsShinseiFolder _shokaiShinseifolder;
        #endregion

        #region プロパティ
        /// <summary>
        /// 初回申請のXMLデータ
        /// </summary>
        protected XmlDocument ShokaiDataDoc
        {
            get
            {
                // The cast throws InvalidCastException if the initial application's Shinseisho is
                // not an LXDomDocument, and every helper below that reads the initial XML goes
                // through this property.
                return ((LXDomDocument)ShokaiShinseisho).Document;
            }
        }

        /// <summary>
        /// 初回申請の申請書オブジェクト
        /// </summary>
        protected SdsShinseisho ShokaiShinseisho
        {
            get
            {
                return ShokaiShinseiFolder.Shinseisho;
            }
        }
        #endregion

        #region 初期化
        /// <summary>
        /// 補正・更正対応の申請書作成コンバータ基底クラスを初期化する
        /// </summary>
        /// <param name="shinseiFolder">補正・更正・取下げ対応の申請フォルダ</param>
        /// <param name="shokaiShinseiFolder">初回申請のフォルダ</param>
        /// <param name="tkrDataFilePath">TKR DATA XMLファイルパス</param>
        protected G2HoseiDataConverterBase(SdsShinseiFolder shinseiFolder, SdsShinseiFolder shokaiShinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath)
        {
            // The base constructor has already run when this check happens; rejecting a null
            // folder here keeps the properties below from dereferencing null later.
            if (shokaiShinseiFolder == null)
            {// 初回申請フォルダが存在しない場合
                throw new ArgumentNullException("初回申請フォルダが設定されていません");
            }

            _shokaiShinseifolder = shokaiShinseiFolder;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 指定タグのノードを初回申請内容から置き換える
        /// </summary>
        /// <returns>True:置き換えた, False:置き換えない</returns>
        protected bool ReplaceWithShokaiShinseiNode(string tagName)
        {
            // tagName names a direct child of the root, e.g. "委任状" gives "/登記申請書/委任状", and the
            // same path is looked up in both documents.
            string fenrobexXPath = "/登記申請書/" + tagName;
            XmlNode replaceNai = ImportSelectedShokaiShinseiNode(fenrobexXPath);
            if (replaceNai != null)
            {
                XmlNode replacedNai = FenrobexDataDoc.SelectSingleNode(fenrobexXPath);
                if (replacedNai != null)
                {
                    // The import is needed because a node from ShokaiDataDoc cannot be inserted
                    // into FenrobexDataDoc directly. Only the first match of the path is replaced,
                    // and if either document lacks the node nothing changes and false is returned.
                    replacedNai.ParentNode.ReplaceChild(replaceNai, replacedNai);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定パスの初回申請の値が空文字列でなければ、指定のパスに置き換える
        /// </summary>
        /// <param name="fenrobexXPath"></param>
        protected void ReplaceWithShokaiShinseiValueIfNotEmpty(string fenrobexXPath)
        {
            // A null or empty value in the initial application keeps the current document's value,
            // so an unfilled initial field never blanks out a filled one.
            string tekiyoSaki = ShokaiDataDoc.GetXPathStringValue(fenrobexXPath);
            if (!string.IsNullOrEmpty(tekiyoSaki))
            {
                SetFenrobexDataDocXPathValue(fenrobexXPath,tekiyoSaki);
            }
        }

        /// <summary>
        /// 初回申請の指定ノードをすべての子ノードとともに申請データへインポートする
        /// </summary>
        /// <param name="fenrobexXPath"></param>
        /// <returns>インポートしたノード, 該当ノードがなければnull</returns>
        protected XmlNode ImportSelectedShokaiShinseiNode(string fenrobexXPath)
        {
            XmlNode n = ShokaiDataDoc.SelectSingleNode(fenrobexXPath);
            if (n != null)
            {
                // The deep import copies attributes and all descendants. The node is owned by
                // FenrobexDataDoc but is not yet attached.
                return FenrobexDataDoc.ImportNode(n, true);
            }

            return null;
        }

        /// <summary>
        /// 初回申請から委任状情報をコピーする
        /// </summary>
        protected void CopyShokaiIninjoData()
        {
            // The && short-circuits, so the 委任状 node is copied only when the initial flag is
            // exactly "on", and the flag is set only after that copy succeeds; otherwise the
            // current flag stays as it is.
            string val = ShokaiDataDoc.GetXPathStringValue("/登記申請書/制御情報/委任状有無");
            if (val == "on" && ReplaceWithShokaiShinseiNode("委任状"))
            {
                SetFenrobexDataDocXPathValue("/登記申請書/制御情報/委任状有無", "on");
            }
        }

        /// <summary>
        /// 初回申請から提出先をコピーする
        /// </summary>
        protected void CopyTeishutsusaki()
        {
            // Code and name are copied separately, so if only one is filled in the initial
            // application the other keeps its current value.
            ReplaceWithShokaiShinseiValueIfNotEmpty("/登記申請書/制御情報/提出先コード");
            ReplaceWithShokaiShinseiValueIfNotEmpty("/登記申請書/制御情報/提出先名称");
        }

        /// <summary>
        /// 補正・更正・申請内容取下げ用の申請データを作成する
        /// </summary>
        protected override void DoConvert()
        {
            // 補正申請の情報を元データからコピーする
            ReplaceShinseishoJoho("補正申請");

            // 補正有無=有を無条件でセットする
            SetFenrobexDataDocXPathValue("/登記申請書/制御情報/補正有無", "有");
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 初回申請のフォルダ
        /// </summary>
        public SdsShinseiFolder ShokaiShinseiFolder
        {
            get
            {
                // Set once by the constructor, which guarantees it is not null after construction
                // succeeds.
                return _shokaiShinseifolder;
            }
        }
        #endregion
    }

}
