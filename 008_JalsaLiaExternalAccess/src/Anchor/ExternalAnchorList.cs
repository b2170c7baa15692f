/*
 * Wraps an anchorList XML element and exposes its children as ExternalAnchor items through a list
 * accessor. Construction follows ElementAccessor: it either creates a fresh anchorList element or
 * adopts an existing one whose name must match exactly.
 */
using JalsaLia.Util.Xml;
using JalsaLia.ExternalAccess.XmlAccessor;
using JalsaLia.ExternalAccess.Driver.Provider;
using JalsaLia.ExternalAccess.Driver;
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.Anchor
{
    /// <summary>アンカー情報のリストを取り扱うクラス
    /// </summary>
    public class ExternalAnchorList : ElementAccessor
    {
        #region Private定義

        /// <summary>アンカーリストアクセサ</summary>
        private ElementListAccessor<ExternalAnchor> _anchorList;

        #endregion

        #region コンストラクタ

        /// <summary>コンストラクタ
        /// </summary>
        /// <remarks>新規にXMLデータを生成する場合</remarks>
        public ExternalAnchorList()
            : base()
        {
        }

        /// <summary>XMLデータを参照設定して生成するコンストラクタ/// </summary>
        /// <param name="element">操作対象XML</param>
        public ExternalAnchorList(XElement element)
            :
            base(element)
        {
        }

        #endregion

        #region Public宣言定数

        /// <summary>ルートエレメント宣言名
        /// </summary>
        public const string Root_Element_Name = "anchorList";

        #endregion

        #region Publicメソッド

        /// <summary>ルートエレメント名を取得する抽象メソッド/// </summary>
        /// <returns></returns>
        public override string GetRootElementName()
        {
            return Root_Element_Name;
        }

        /// <summary>アンカー情報リストへのアクセサを取得する/// </summary>
        public ElementListAccessor<ExternalAnchor> AnchorList
        {
            get
            {
                // The list accessor is created on first access, over the XmlContent current at
                // that moment. It is then cached, so every later read returns the same accessor.
                if (_anchorList == null)
                {
                    _anchorList = new ElementListAccessor<ExternalAnchor>(XmlContent);
                }
                return _anchorList;
            }
        }

        #endregion
    }
}
