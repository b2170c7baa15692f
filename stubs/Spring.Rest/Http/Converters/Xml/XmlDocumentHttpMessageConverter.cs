// Stand-in for Spring.Http.Converters.Xml's XmlDocumentHttpMessageConverter: an XML body as an
// XmlDocument.
using System.IO;
using System.Xml;

namespace Spring.Http.Converters.Xml
{
    public class XmlDocumentHttpMessageConverter : HttpMessageConverter<XmlDocument>
    {
        public XmlDocumentHttpMessageConverter()
            : base(new MediaType("application", "xml"), new MediaType("text", "xml"))
        {
        }

        protected override XmlDocument ReadInternal(Stream body)
        {
            XmlDocument document = new XmlDocument();
            document.Load(body);
            return document;
        }

        protected override void WriteInternal(XmlDocument content, Stream body)
        {
            content.Save(body);
        }
    }
}
