/*
 * Wraps a "summary" XML element with title, createTime and content children, each read and written
 * through the ElementAccessor helpers.
 */
using System;
using System.Xml.Linq;
using JalsaLia.ExternalAccess.XmlAccessor;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    public class SummaryAccessor : ElementAccessor
    {
        /// <summary>
        /// Returned by GetRootElementName, so an ElementListAccessor&lt;SummaryAccessor&gt; selects
        /// children with this name.
        /// </summary>
        public const string Root_Element_Name = "summary";

        private const string Child_Element_Title = "title";
        private const string Child_Element_CreateTime = "createTime";
        private const string Child_Element_Content = "content";

        public SummaryAccessor()
        {
        }

        public SummaryAccessor(XElement element)
            : base(element)
        {
        }

        public override string GetRootElementName()
        {
            return Root_Element_Name;
        }


        public string Title
        {
            get { return GetElementStringValue(Child_Element_Title); }
            set { SetElementValue(Child_Element_Title, value); }
        }

        /// <summary>
        /// Stored in the child named createTime, not createDate.
        /// </summary>
        public DateTime? CreateDate
        {
            get { return GetElementDateTimeValue(Child_Element_CreateTime); }
            set { SetElementValue(Child_Element_CreateTime, value); }
        }

        public string Content
        {
            get { return GetElementStringValue(Child_Element_Content); }
            set { SetElementValue(Child_Element_Content, value); }
        }
    }
}
