/*
 * Wraps a "syorui" XML element holding title, createTime, fileType and bunrui children plus an
 * optional embedded anchor element. The Anchor property finds that element by ExternalAnchor's
 * root element name and wraps it as an ExternalAnchor. It caches the wrapper, and on assignment it
 * replaces the element in the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using JalsaLia.ExternalAccess.XmlAccessor;
using JalsaLia.ExternalAccess.Anchor;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    public class SyoruiAccessor : ElementAccessor
    {
        public const string Root_Element_Name = "syorui";

        private const string Child_Element_Title = "title";
        private const string Child_Element_CreateTime = "createTime";
        private const string Child_Element_FileType = "fileType";
        private const string Child_Element_Bunrui = "bunrui";

        public SyoruiAccessor()
        {
        }

        public SyoruiAccessor(XElement element)
            : base(element)
        {
        }

        public override string GetRootElementName()
        {
            return Root_Element_Name;
        }

        /// <summary>調書リンク用Anchor</summary>
        private ExternalAnchor _anchor;

        // ========================================
        /// <summary>
        /// 調書リンク用Anchorを取得します。
        /// </summary>
        public ExternalAnchor Anchor
        {
            get
            {
                // As with KanyosyaAccessor.Kinmusaki, a missing anchor is not cached, so each read
                // retries the lookup until one is found or assigned.
                if (_anchor == null)
                {
                    XElement xe = GetElement(ExternalAnchor.Root_Element_Name);
                    if (xe != null)
                    {
                        _anchor = new ExternalAnchor(xe);
                    }
                }
                return _anchor;
            }
            set
            {
                // The element GetElement finds is removed before the new one is appended, so
                // assigning replaces rather than adds.
                XElement xe = GetElement(ExternalAnchor.Root_Element_Name);
                if (xe != null)
                {
                    xe.Remove();
                }
                // A null value leaves the record without an anchor element.
                if (value != null)
                {
                    this.XmlContent.Add(value.XmlContent);
                }
                // Keeping the cache in step means the getter hands back the very object that was
                // assigned.
                _anchor = value;
            }
        }

        public string Title
        {
            get { return GetElementStringValue(Child_Element_Title); }
            set { SetElementValue(Child_Element_Title, value); }
        }

        /// <summary>
        /// Stored under createTime, as in SummaryAccessor.
        /// </summary>
        public DateTime? CreateDate
        {
            get { return GetElementDateTimeValue(Child_Element_CreateTime); }
            set { SetElementValue(Child_Element_CreateTime, value); }
        }

        public string FileType
        {
            get { return GetElementStringValue(Child_Element_FileType); }
            set { SetElementValue(Child_Element_FileType, value); }
        }

        public string Bunrui
        {
            get { return GetElementStringValue(Child_Element_Bunrui); }
            set { SetElementValue(Child_Element_Bunrui, value); }
        }
    }
}
