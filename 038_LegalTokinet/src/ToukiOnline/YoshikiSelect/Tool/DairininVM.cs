using Legal.Tokinet.DataModel;
using Legal.YoshikiBase.Shinsei;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.YoshikiBase.Shinsei.VinculumSchema;
using Legal.Tokinet.LGBridge.Base.ToukenTouroku;
using Legal.Tokinet.Common;
using System.Xml.Linq;
using Legal.Tokinet.LGBridge.Base.LGDataSet.LGGaikokugaisyaKappojouhouDataSet;
using BaseLib;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect.Tool
{
    /// <summary>
    /// Agent entry. The mailbox context is created on first read and never null afterwards.
    /// </summary>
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
