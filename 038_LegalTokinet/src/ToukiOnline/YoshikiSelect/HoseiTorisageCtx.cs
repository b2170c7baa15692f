/*
 * Plain settable holder for a TetsudukiId, a ShinseiYoshikiShubetsu kind and a referenced
 * OLShinseiID.
 */
using Legal.Tokinet.OnlineShinsei.Shinsei;


namespace Legal.Tokinet.ToukiOnline.YoshikiSelect
{
    public class HoseiTorisageCtx
    {
        public string TetsudukiId { get; set; }
        public ShinseiYoshikiShubetsu Shubetsu { get; set; }
        public OLShinseiID RefferID { get; set; }
    }
}
