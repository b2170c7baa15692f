using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 役割のXmlアクセッサです。
    /// </summary>
    public class RoleAccessor : ElementAccessor
    {
        /// <summary>
        /// 依頼者の役割です。
        /// </summary>
        public const string Role_Kanyosya_Iraisya = "依頼者";

        /// <summary>
        /// 本人の役割です。
        /// </summary>
        public const string Role_Kanyosya_Honnin = "本人";

        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public const string Root_Element_Name = "role";

        /// <summary>
        /// 子要素の「名前」の名前です。
        /// </summary>
        private const string Child_Element_Name = "name";

        #region コンストラクタ

        /// <summary>
        /// 役割のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public RoleAccessor() { }

        /// <summary>
        /// 役割のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public RoleAccessor(XElement element) : base(element) { }

        #endregion

        /// <summary>
        /// ルート要素の名前を取得します。
        /// </summary>
        /// <returns>ルート要素の名前</returns>
        public override string GetRootElementName()
        {
            // Role names such as Role_Kanyosya_Iraisya are compared with the Name text, so both
            // must keep exactly the same characters.
            return Root_Element_Name;
        }

        /// <summary>
        /// 「名前」の値を取得または設定します。
        /// </summary>
        public string Name
        {
            get { return GetElementStringValue(Child_Element_Name); }
            set { SetElementValue(Child_Element_Name, value); }
        }
    }
}
