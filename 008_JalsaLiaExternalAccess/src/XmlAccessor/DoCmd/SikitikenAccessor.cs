using System.Xml.Linq;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 敷地権情報
    /// <remarks>
    /// 仕様路来ではなくなったが、過去の資産を使っているかもしれないので残しておく。
    /// </remarks>
    /// </summary>
    public class SikitikenAccessor:SikitikenAccessorBase
    {
        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public new const string Root_Element_Name = "sikitiken";

        #region コンストラクタ

        /// <summary>
        /// 敷地権情報のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public SikitikenAccessor()
        { }

        /// <summary>
        /// 敷地権情報のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public SikitikenAccessor(XElement element) : base(element)
        { }

        #endregion

        /// <summary>
        /// ルート要素の名前を取得します。
        /// </summary>
        /// <returns>ルート要素の名前</returns>
        public override string GetRootElementName()
        {
            // The name is declared with new to hide the base constant; the override gives
            // "sikitiken" as the element name.
            return Root_Element_Name;
        }
    }
}
