/*
 * Abstract accessor in which each property reads and writes one named child of the root element.
 * Root naming is left to subclasses, so each concrete type decides which XML it accepts. Most
 * properties store their text as given. Tiseki passes its value through
 * MensekiUtility.ToCommonFormat before storing it, and Hyokagaku stores a nullable decimal.
 */
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    public abstract class SikitikenAccessorBase : ElementAccessor
    {

        #region Private定数
        /// <summary>子エレメント定義 Fugo</summary>
        private const string Child_Element_Fugo = "fugo";

        /// <summary>子エレメント定義 SyozaiTiban</summary>
        private const string Child_Element_SyozaiTiban = "syozaiTiban";

        /// <summary>子エレメント定義 Timoku</summary>
        private const string Child_Element_Timoku = "timoku";

        /// <summary>子エレメント定義 Tiseki</summary>
        private const string Child_Element_Tiseki = "tiseki";

        /// <summary>子エレメント定義 Syurui</summary>
        private const string Child_Element_Syurui = "syurui";

        /// <summary>子エレメント定義 Wariai</summary>
        private const string Child_Element_Wariai = "wariai";

        /// <summary>子エレメント定義 Hyoukagaku</summary>
        private const string Child_Element_Hyoukagaku = "hyokagaku";

        #endregion

        #region Publicコンストラクタ

        /// <summary>コンストラクタ</summary>
        /// <remarks>新規に生成する場合</remarks>
        public SikitikenAccessorBase()
            :
            base()
        {
        }

        /// <summary>XMLデータを参照設定して生成するコンストラクタ</summary>
        /// <param name="element">操作対象XML</param>
        public SikitikenAccessorBase(XElement element)
            :
            base(element)
        {
        }

        #endregion

        #region Public参照プロパティ

        /// <summary>子エレメント fugo</summary>
        public string Fugo
        {
            get
            {
                return GetElementStringValue(Child_Element_Fugo);
            }
            set
            {
                // Setting null removes the fugo child, because XElement.SetElementValue deletes on
                // null. The same holds for every setter here.
                SetElementValue(Child_Element_Fugo, value);
            }
        }

        /// <summary>子エレメント syozaiTiban</summary>
        public string SyozaiTiban
        {
            get
            {
                return GetElementStringValue(Child_Element_SyozaiTiban);
            }
            set
            {
                SetElementValue(Child_Element_SyozaiTiban, value);
            }
        }

        /// <summary>子エレメント timoku</summary>
        public string Timoku
        {
            get
            {
                return GetElementStringValue(Child_Element_Timoku);
            }
            set
            {
                SetElementValue(Child_Element_Timoku, value);
            }
        }

        /// <summary>子エレメント tiseki</summary>
        public string Tiseki
        {
            get
            {
                return GetElementStringValue(Child_Element_Tiseki);
            }
            set
            {
                // The stored text is whatever MensekiUtility.ToCommonFormat returns, so reading
                // Tiseki back may not give the exact string that was set.
                SetElementValue(Child_Element_Tiseki, MensekiUtility.ToCommonFormat(value));
            }
        }

        /// <summary>子エレメント syurui</summary>
        public string Syurui
        {
            get
            {
                return GetElementStringValue(Child_Element_Syurui);
            }
            set
            {
                SetElementValue(Child_Element_Syurui, value);
            }
        }

        /// <summary>子エレメント wariai</summary>
        public string Wariai
        {
            get
            {
                return GetElementStringValue(Child_Element_Wariai);
            }
            set
            {
                SetElementValue(Child_Element_Wariai, value);
            }
        }

        /// <summary>子エレメント hyoukagaku</summary>
        public decimal? Hyokagaku
        {
            get
            {
                // The value lives under the element named hyokagaku and is read as a nullable
                // decimal.
                return GetElementDecimalValue(Child_Element_Hyoukagaku);
            }
            set
            {
                // XElement.SetElementValue formats a decimal through XmlConvert, so the text does
                // not depend on culture. A null value removes the element.
                SetElementValue(Child_Element_Hyoukagaku, value);
            }
        }

        #endregion
    }
}
