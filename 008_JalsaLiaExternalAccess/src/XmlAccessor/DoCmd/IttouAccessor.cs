/*
 * Wraps the single ittou element, the whole-building details attached to a bukken record, with
 * location, number, structure and floor area as child elements. BukkenAccessor.Ittou finds and
 * replaces this element by the literal ittou, so Root_Element_Name must stay equal to that
 * literal. Each property reads or writes its child on every access with no caching.
 */
using JalsaLia.Util;
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 一棟のXmlアクセッサです。
    /// </summary>
    public class IttouAccessor : ElementAccessor
    {
        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public const string Root_Element_Name = "ittou";

        /// <summary>
        /// 子要素の「所在」の名前です。
        /// </summary>
        private const string Child_Element_Syozai = "syozai";

        /// <summary>
        /// 子要素の「番号」の名前です。
        /// </summary>
        private const string Child_Element_Bango = "bango";

        /// <summary>
        /// 子要素の「構造」の名前です。
        /// </summary>
        private const string Child_Element_Kozo = "kozo";

        /// <summary>
        /// 子要素の「床面積」の名前です。
        /// </summary>
        private const string Child_Element_Yukamenseki = "yukamenseki";

        #region コンストラクタ

        /// <summary>
        /// 一棟のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public IttouAccessor() { }

        /// <summary>
        /// 一棟のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public IttouAccessor(XElement element) : base(element) { }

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
        /// 「所在」の値を取得または設定します。
        /// </summary>
        public string Syozai
        {
            get { return GetElementStringValue(Child_Element_Syozai); }
            // Syozai and Bango use the same child names as in BukkenAccessor but sit under the
            // ittou element, so they do not collide with the record's own values.
            set { SetElementValue(Child_Element_Syozai, value); }
        }

        /// <summary>
        /// 「番号」の値を取得または設定します。
        /// </summary>
        public string Bango
        {
            get { return GetElementStringValue(Child_Element_Bango); }
            set { SetElementValue(Child_Element_Bango, value); }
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
            // Floor area is normalized by MensekiUtility.ToCommonFormat on write, matching the
            // other area fields, and reads return the stored text.
            set { SetElementValue(Child_Element_Yukamenseki, MensekiUtility.ToCommonFormat(value)); }
        }
    }
}
