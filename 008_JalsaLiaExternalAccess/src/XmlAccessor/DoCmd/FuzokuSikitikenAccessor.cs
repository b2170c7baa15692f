/*
 * Wraps a fuzokuSikitiken element, a site-right entry tied to an annex. It reuses the site-right
 * fields inherited from SikitikenAccessorBase and adds only the annex sign child fuzokuFugo, and
 * BukkenAccessor holds these entries in FuzokuSikitikenList for unit records.
 */
using System.Xml.Linq;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 附属用敷地権情報のXmlアクセッサです。
    /// </summary>
    public class FuzokuSikitikenAccessor : SikitikenAccessorBase
    {
        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public new const string Root_Element_Name = "fuzokuSikitiken";

        #region 子要素名

        /// <summary>
        /// 附属符号の子要素の名前です。
        /// </summary>
        private const string Child_Element_FuzokuFugo = "fuzokuFugo";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 附属用敷地権情報のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public FuzokuSikitikenAccessor()
        {

        }

        /// <summary>
        /// 附属用敷地権情報のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public FuzokuSikitikenAccessor(XElement element) : base(element)
        {

        }

        #endregion

        /// <summary>
        /// ルート要素の名前を取得します。
        /// </summary>
        /// <returns>ルート要素の名前</returns>
        public override string GetRootElementName()
        {
            // Root_Element_Name is declared with new, so this override returns fuzokuSikitiken,
            // while code that names the constant through the base type gets whatever the base type
            // declares.
            return Root_Element_Name;
        }


        /// <summary>
        /// 「附属符号」の値を取得・設定します。
        /// </summary>
        public string FuzokuFugo
        {
            get { return GetElementStringValue(Child_Element_FuzokuFugo); }
            set { SetElementValue(Child_Element_FuzokuFugo, value); }
        }

    }
}
