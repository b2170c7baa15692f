/*
 * Holds a name, an address, a furigana value and an XML element, plus an OtsugouShishobakoCtx
 * created on first read so ShishobakoCtx never returns null.
 */
using Legal.FENROBEX.Tokinet.DataModel;
using System.Xml.Linq;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect.Tool
{
    public class DairininVM
    {
        private OtsugouShishobakoCtx shishobakoCtx;
        public string Name { get; set; }
        public string Juusho { get; set; }
        public string NofuFurigana { get; set; }
        public OtsugouShishobakoCtx ShishobakoCtx
        {
            get
            {
                if (shishobakoCtx == null)
                {
                    shishobakoCtx = new OtsugouShishobakoCtx();
                }
                return shishobakoCtx;
            }
        }
        public XElement LglData { get; set; }
    }
}
