/*
 * Wraps a booleanStatus element that reports whether an operation succeeded. Its status child is
 * exposed as a nullable flag and its message child as text, and both are read or written through
 * the inherited element helpers on every access, with nothing cached here.
 */
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 成否の結果のXmlアクセッサです。
    /// </summary>
    public class BooleanStatusAccessor : ElementAccessor
    {
        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public const string Root_Element_Name = "booleanStatus";

        /// <summary>
        /// 子要素の「ステータス」の名前です。
        /// </summary>
        private const string Child_Element_Status = "status";

        /// <summary>
        /// 子要素の「メッセージ」の名前です。
        /// </summary>
        private const string Child_Element_Message = "message";

        #region コンストラクタ

        /// <summary>
        /// 成否の結果のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public BooleanStatusAccessor() { }

        /// <summary>
        /// 成否の結果のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public BooleanStatusAccessor(XElement element) : base(element) { }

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
        /// 「ステータス」の値を取得または設定します。
        /// </summary>
        public bool? Status
        {
            // Typed as bool?, so callers must handle a null from GetElementBoolValue rather than
            // reading every result as success or failure.
            get { return GetElementBoolValue(Child_Element_Status); }
            set { SetElementValue(Child_Element_Status, value); }
        }

        /// <summary>
        /// 「メッセージ」を取得・設定します。
        /// </summary>
        public string Message
        {
            // The message is stored independently of the status, so either can be set without the
            // other.
            get { return GetElementStringValue(Child_Element_Message); }
            set { SetElementValue(Child_Element_Message, value); }
        }
    }
}
