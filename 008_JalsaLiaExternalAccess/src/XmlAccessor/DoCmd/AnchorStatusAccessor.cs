/*
 * Reads and writes the anchorStatusResult XML, which carries an anchor target's status and a
 * message. Status is stored as the text of an enum member name. Reading it parses that text back
 * and falls back to UnKnown whenever the text is missing or does not parse.
 */
using System;
using JalsaLia.ExternalAccess.Anchor;
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>決裁タグのアンカー状態の状態を受け渡すXMLのアクセサ</summary>
    public class AnchorStatusAccessor : ElementAccessor
    {
        #region Private定数
        /// <summary>ルートエレメント宣言名</summary>
        public const string Root_Element_Name = "anchorStatusResult";

        /// <summary>子エレメント定義 Status</summary>
        private const string Child_Element_Status = "status";

        /// <summary>子エレメント定義 Message</summary>
        private const string Child_Element_Message = "message";
        #endregion

        #region Publicコンストラクタ

        /// <summary>コンストラクタ</summary>
        /// <remarks>新規に生成する場合</remarks>
        public AnchorStatusAccessor()
            :
            base()
        {
        }

        /// <summary>XMLデータを参照設定して生成するコンストラクタ</summary>
        /// <param name="element">操作対象XML</param>
        public AnchorStatusAccessor(XElement element)
            :
            base(element)
        {
        }

        /// <summary>ルートエレメント名を取得する抽象メソッド</summary>
        /// <returns></returns>
        public override string GetRootElementName()
        {
            return Root_Element_Name;
        }

        #endregion

        #region Public参照プロパティ

        /// <summary>子エレメント status</summary>
        public AnchorTargetStatus Status
        {
            get
            {
                try
                {
                    string enumValue = GetElementStringValue(Child_Element_Status);
                    // Enum.Parse is case-sensitive here and also accepts numeric text, so "3"
                    // parses even if no member has that value. A missing element yields null,
                    // which throws and becomes UnKnown.
                    AnchorTargetStatus status = (AnchorTargetStatus)Enum.Parse(typeof(AnchorTargetStatus), enumValue);
                    return status;
                }
                catch
                {
                    return AnchorTargetStatus.UnKnown;
                }
            }
            set
            {
                // The enum value is written as its member name, the same text the getter parses.
                SetElementValue(Child_Element_Status, value);
            }
        }

        /// <summary>子エレメント message</summary>
        public string Message
        {
            get
            {
                return GetElementStringValue(Child_Element_Message);
            }
            set
            {
                // A null message removes the element, as XElement.SetElementValue does for null.
                SetElementValue(Child_Element_Message, value);
            }
        }

        #endregion

    }
}
