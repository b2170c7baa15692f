/*
 * Wraps one fuzoku element, an annex entry of a building record held in BukkenAccessor.FuzokuList,
 * with its sign, kind, structure, floor area and valuation as child elements. Each property reads
 * or writes its child on every access with no caching, and only the floor area is normalized by
 * MensekiUtility.ToCommonFormat before storage.
 */
using JalsaLia.Util;
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 附属のXmlアクセッサです。
    /// </summary>
    public class FuzokuAccessor : ElementAccessor
    {
        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public const string Root_Element_Name = "fuzoku";

        /// <summary>
        /// 子要素の「付号」の名前です。
        /// </summary>
        private const string Child_Element_Fugo = "fugo";

        /// <summary>
        /// 子要素の「種類」の名前です。
        /// </summary>
        private const string Child_Element_Syorui = "syurui";

        /// <summary>
        /// 子要素の「構造」の名前です。
        /// </summary>
        private const string Child_Element_Kozo = "kozo";

        /// <summary>
        /// 子要素の「床面積」の名前です。
        /// </summary>
        private const string Child_Element_Yukamenseki = "yukamenseki";


        /// <summary>
        /// 子要素の「評価額」の名前です。
        /// </summary>
        private const string Child_Element_Hyoukagaku = "hyokagaku";

        #region コンストラクタ

        /// <summary>
        /// 附属のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public FuzokuAccessor() { }

        /// <summary>
        /// 附属のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public FuzokuAccessor(XElement element) : base(element) { }

        #endregion

        /// <summary>
        /// ルート要素の名前を取得します。
        /// </summary>
        /// <returns>ルート要素の名前</returns>
        public override string GetRootElementName()
        {
            return Root_Element_Name;
        }

        /// <summary>
        /// 「付号」の値を取得または設定します。
        /// </summary>
        public string Fugo
        {
            get { return GetElementStringValue(Child_Element_Fugo); }
            set { SetElementValue(Child_Element_Fugo, value); }
        }

        /// <summary>
        /// 「種類」の値を取得または設定します。
        /// </summary>
        public string Syurui
        {
            // The constant is named Syorui but the element is syurui, the same element name
            // BukkenAccessor uses for its kind field.
            get { return GetElementStringValue(Child_Element_Syorui); }
            set { SetElementValue(Child_Element_Syorui, value); }
        }

        /// <summary>
        /// 「構造」の値を取得または設定します。
        /// </summary>
        public string Kozo
        {
            get { return GetElementStringValue(Child_Element_Kozo); }
            set { SetElementValue(Child_Element_Kozo, value); }
        }

        /// <summary>
        /// 「床面積」の値を取得または設定します。
        /// </summary>
        public string Yukamenseki
        {
            get { return GetElementStringValue(Child_Element_Yukamenseki); }
            // Normalized on write only, as in BukkenAccessor, so text placed in the XML by other
            // means is returned as is.
            set { SetElementValue(Child_Element_Yukamenseki, MensekiUtility.ToCommonFormat(value)); }
        }

        /// <summary>
        /// 評価額の値を取得または設定します。
        /// </summary>
        public decimal? Hyokagaku
        {
            // Valuation is numeric and nullable, unlike the string floor area, so null can be
            // assigned.
            get { return GetElementDecimalValue(Child_Element_Hyoukagaku); }
            set { SetElementValue(Child_Element_Hyoukagaku, value); }
        }
    }
}
