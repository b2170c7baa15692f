/*
 * Wraps a kinmusaki element holding a workplace's name, postcode, address, building number, phone
 * and fax as child elements, each read or written on every access. AddressLine is the only derived
 * value: it joins Address and BuildingNumber for display and has no setter, so changes go through
 * those two properties.
 */
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 勤務先のXmlアクセッサです。
    /// </summary>
    public class KinmusakiAccessor : ElementAccessor
    {
        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public const string Root_Element_Name = "kinmusaki";

        /// <summary>
        /// 子要素の「名前」の名前です。
        /// </summary>
        private const string Child_Element_Name = "name";

        /// <summary>
        /// 子要素の「郵便番号」の名前です。
        /// </summary>
        private const string Child_Element_Postcode = "postcode";

        /// <summary>
        /// 子要素の「住所」の名前です。
        /// </summary>
        private const string Child_Element_Address = "address";

        /// <summary>
        /// 子要素の「建物番地」の名前です。
        /// </summary>
        private const string Child_Element_BuildingNumber = "buildingNumber";

        /// <summary>
        /// 子要素の「電話番号」の名前です。
        /// </summary>
        private const string Child_Element_Tel = "tel";

        /// <summary>
        /// 子要素の「FAX番号」の名前です。
        /// </summary>
        private const string Child_Element_Fax = "fax";

        #region コンストラクタ

        /// <summary>
        /// 勤務先のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public KinmusakiAccessor() { }

        /// <summary>
        /// 勤務先のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public KinmusakiAccessor(XElement element) : base(element) { }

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
        /// 「名前」を取得又は設定します。
        /// </summary>
        public string Name
        {
            get { return GetElementStringValue(Child_Element_Name); }
            set { SetElementValue(Child_Element_Name, value); }
        }

        /// <summary>
        /// 「郵便番号」を取得又は設定します。
        /// </summary>
        public string Postcode
        {
            // Typed as a string rather than a number, so no numeric conversion in this class drops
            // leading zeros.
            get { return GetElementStringValue(Child_Element_Postcode); }
            set { SetElementValue(Child_Element_Postcode, value); }
        }

        /// <summary>
        /// 「住所行」を取得します。（住所＋(全角スペース)＋建物番地）
        /// <remarks>
        /// 建物番地がない場合は住所のみ。
        /// </remarks>
        /// </summary>
        public string AddressLine
        {
            get
            {
                // BuildingNumber is read once for this check and again for the join. When it is
                // null or empty, the bare Address is returned, and that can itself be null.
                if (string.IsNullOrEmpty(BuildingNumber))
                {
                    return Address;
                }
                return Address + "　" + BuildingNumber;
            }
        }

        /// <summary>
        /// 「住所」を取得又は設定します。
        /// </summary>
        public string Address
        {
            get { return GetElementStringValue(Child_Element_Address); }
            set { SetElementValue(Child_Element_Address, value); }
        }

        /// <summary>
        /// 「建物番地」を取得又は設定します。
        /// </summary>
        public string BuildingNumber
        {
            get { return GetElementStringValue(Child_Element_BuildingNumber); }
            set { SetElementValue(Child_Element_BuildingNumber, value); }
        }

        /// <summary>
        /// 「電話番号」を取得又は設定します。
        /// </summary>
        public string Tel
        {
            // Tel and Fax are plain strings in the same way, and nothing in this class validates
            // their format.
            get { return GetElementStringValue(Child_Element_Tel); }
            set { SetElementValue(Child_Element_Tel, value); }
        }

        /// <summary>
        /// 「FAX番号」を取得又は設定します。
        /// </summary>
        public string Fax
        {
            get { return GetElementStringValue(Child_Element_Fax); }
            set { SetElementValue(Child_Element_Fax, value); }
        }
    }
}
