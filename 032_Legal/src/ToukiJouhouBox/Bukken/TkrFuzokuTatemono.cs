/*
 * Reads and writes the 附属建物 entries of a 表題 XML element. The collection creates one
 * TkrFuzokuTatemono per 附属建物 child and lets each item read its own child elements. On writing, it
 * wraps each item's elements in a new 附属建物 element. Loading appends to the list without clearing
 * it, so calling LoadFrom twice on the same collection duplicates its entries.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    public class TkrFuzokuTatemono
    {
        /// <summary>
        /// 符号
        /// </summary>
        public string Fugou { get; set; }

        /// <summary>
        /// 種類
        /// </summary>
        public string Syurui { get; set; }

        /// <summary>
        /// 構造
        /// </summary>
        public string Kouzou { get; set; }

        /// <summary>
        /// 床面積
        /// </summary>
        public string Yukamenseki { get; set; }

        /// <summary>
        /// 評価額
        /// </summary>
        public string Hyoukagaku { get; set; }

        public void LoadFrom(XElement xHyoudai)
        {
            // A null element leaves every property as it was rather than clearing it.
            if (xHyoudai == null) return;

            Fugou = XmlUtil.GetElementValue(xHyoudai, "符号");
            Syurui = XmlUtil.GetElementValue(xHyoudai, "種類");
            Kouzou = XmlUtil.GetElementValue(xHyoudai, "構造");
            Yukamenseki = XmlUtil.GetElementValue(xHyoudai, "床面積");
            Hyoukagaku = XmlUtil.GetElementValue(xHyoudai, "評価額");
        }

        /// <summary>
        /// 符号, 種類, 構造 and 床面積 are written even when their values are null, but 評価額 is left out when
        /// null or empty. The same element that was passed in is returned, which lets the caller
        /// nest this call inside an Add.
        /// </summary>
        public XElement AddHyoudaiXElements(XElement rootElement)
        {
            rootElement.Add(new XElement("符号", Fugou));
            rootElement.Add(new XElement("種類", Syurui));
            rootElement.Add(new XElement("構造", Kouzou));
            rootElement.Add(new XElement("床面積", Yukamenseki));
            if (!string.IsNullOrEmpty(Hyoukagaku)) rootElement.Add(new XElement("評価額", Hyoukagaku));

            return rootElement;
        }
    }

    /// <summary>
    /// 表題情報附属建物リスト
    /// </summary>
    public class TkrFuzokuTatemonoCollection : List<TkrFuzokuTatemono>
    {
        public void LoadFrom(XElement xHyoudai)
        {
            if (xHyoudai == null) return;

            foreach (XElement xTkrFuzokuTatemono in xHyoudai.Elements("附属建物"))
            {
                TkrFuzokuTatemono tkrFuzokuTatemono = new TkrFuzokuTatemono();
                tkrFuzokuTatemono.LoadFrom(xTkrFuzokuTatemono);
                Add(tkrFuzokuTatemono);
            }
        }

        public XElement AddHyoudaiXElements(XElement rootElement)
        {
            // Each item fills a fresh 附属建物 element that is then appended, so the output follows
            // list order.
            foreach (TkrFuzokuTatemono tkrFuzokuTatemono in this) rootElement.Add(tkrFuzokuTatemono.AddHyoudaiXElements(new XElement("附属建物")));
            return rootElement;
        }
    }
}
