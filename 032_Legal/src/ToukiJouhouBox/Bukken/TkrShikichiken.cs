/*
 * Maps 敷地権 and 附属敷地権 entries between XML and objects. The abstract base reads and writes the
 * shared location, category, area, type, ratio and 評価額 values. TkrShikichiken adds its 符号, while
 * TkrFuzokuShikichiken stores 敷地権符号 in the inherited Fugou and adds 附属符号. Each override writes its
 * own codes before calling the base, so those codes come first in the output. Each collection
 * wraps every item in a new 敷地権 or 附属敷地権 element, in list order.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    /// <summary>
    /// Fugou is declared here but the base neither reads nor writes it. Only the derived classes
    /// fill it, and each reads it from a different element name.
    /// </summary>
    public abstract class TkrShikichikenBase
    {
        /// <summary>
        /// 符号
        /// </summary>
        public string Fugou { get; set; }

        /// <summary>
        /// 所在地番
        /// </summary>
        public string SyozaiChiban { get; set; }

        /// <summary>
        /// 地目
        /// </summary>
        public string Chimoku { get; set; }

        /// <summary>
        /// 地積
        /// </summary>
        public string Chiseki { get; set; }

        /// <summary>
        /// 種類
        /// </summary>
        public string Syurui { get; set; }

        /// <summary>
        /// 割合
        /// </summary>
        public string Wariai { get; set; }

        /// <summary>
        /// 評価額
        /// </summary>
        public string Hyoukagaku { get; set; }

        public virtual void LoadFrom(XElement xHyoudai)
        {
            // A null element leaves every value unchanged.
            if (xHyoudai == null) return;

            SyozaiChiban = XmlUtil.GetElementValue(xHyoudai, "所在地番");
            Chimoku = XmlUtil.GetElementValue(xHyoudai, "地目");
            Chiseki = XmlUtil.GetElementValue(xHyoudai, "地積");
            Syurui = XmlUtil.GetElementValue(xHyoudai, "種類");
            Wariai = XmlUtil.GetElementValue(xHyoudai, "割合");
            Hyoukagaku = XmlUtil.GetElementValue(xHyoudai, "評価額");
        }

        public virtual XElement AddHyoudaiXElements(XElement rootElement)
        {
            // The five shared elements are written even when null. 評価額 is added only when
            // non-empty, so an empty value produces no element.
            rootElement.Add(new XElement("所在地番", SyozaiChiban),
                            new XElement("地目", Chimoku),
                            new XElement("地積", Chiseki),
                            new XElement("種類", Syurui),
                            new XElement("割合", Wariai));
            if (!string.IsNullOrEmpty(Hyoukagaku)) rootElement.Add(new XElement("評価額", Hyoukagaku));

            return rootElement;
        }
    }

    /// <summary>
    /// 敷地権
    /// </summary>
    public class TkrShikichiken : TkrShikichikenBase
    {
        public override void LoadFrom(XElement xHyoudai)
        {
            // The base runs first and has its own null check. That check only returns from the
            // base method, so this override needs a second one before reading 符号.
            base.LoadFrom(xHyoudai);
            if (xHyoudai == null) return;

            Fugou = XmlUtil.GetElementValue(xHyoudai, "符号");
        }

        public override XElement AddHyoudaiXElements(XElement rootElement)
        {
            // Writing 符号 before calling the base places it ahead of the shared elements in the
            // output.
            rootElement.Add(new XElement("符号", Fugou));

            return base.AddHyoudaiXElements(rootElement);
        }
    }

    /// <summary>
    /// 敷地権リスト項目
    /// </summary>
    public class TkrShikichikenCollection : List<TkrShikichiken>
    {
        public void LoadFrom(XElement xHyoudai)
        {
            // Loading appends; entries already in the list are kept.
            if (xHyoudai == null) return;

            foreach (XElement xTkrShikichiken in xHyoudai.Elements("敷地権"))
            {
                TkrShikichiken tkrShikichiken = new TkrShikichiken();
                tkrShikichiken.LoadFrom(xTkrShikichiken);
                Add(tkrShikichiken);
            }
        }

        public XElement AddHyoudaiXElements(XElement rootElement)
        {
            foreach (TkrShikichiken tkrShikichiken in this) rootElement.Add(tkrShikichiken.AddHyoudaiXElements(new XElement("敷地権")));
            return rootElement;
        }
    }

    /// <summary>
    /// 附属敷地権
    /// </summary>
    public class TkrFuzokuShikichiken : TkrShikichikenBase
    {
        /// <summary>
        /// 附属符号
        /// </summary>
        public string FuzokuFugou { get; set; }

        public override void LoadFrom(XElement xHyoudai)
        {
            base.LoadFrom(xHyoudai);
            if (xHyoudai == null) return;

            // Here Fugou holds 敷地権符号, so code reading Fugou gets a value from a different element
            // depending on the concrete type.
            Fugou = XmlUtil.GetElementValue(xHyoudai, "敷地権符号");
            FuzokuFugou = XmlUtil.GetElementValue(xHyoudai, "附属符号");
        }

        public override XElement AddHyoudaiXElements(XElement rootElement)
        {
            // Both codes are written unconditionally, even when null, and the shared elements
            // follow them.
            rootElement.Add(new XElement("敷地権符号", Fugou));
            rootElement.Add(new XElement("附属符号", FuzokuFugou));

            return base.AddHyoudaiXElements(rootElement);
        }
    }

    /// <summary>
    /// 附属敷地権リスト項目
    /// </summary>
    public class TkrFuzokuShikichikenCollection : List<TkrFuzokuShikichiken>
    {
        public void LoadFrom(XElement xHyoudai)
        {
            if (xHyoudai == null) return;

            // Each 附属敷地権 child becomes one item, added after it has loaded itself.
            foreach (XElement xTkrShikichiken in xHyoudai.Elements("附属敷地権"))
            {
                TkrFuzokuShikichiken tkrShikichiken = new TkrFuzokuShikichiken();
                tkrShikichiken.LoadFrom(xTkrShikichiken);
                Add(tkrShikichiken);
            }
        }

        public XElement AddHyoudaiXElements(XElement rootElement)
        {
            foreach (TkrFuzokuShikichiken tkrShikichiken in this) rootElement.Add(tkrShikichiken.AddHyoudaiXElements(new XElement("附属敷地権")));
            return rootElement;
        }
    }
}
