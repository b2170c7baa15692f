/*
 * Holds the person entries (人情報) of one registration content. TkrHitoValue carries address, name,
 * share and branch, and compares names only after both sides pass through TkrUtil.GetRegularSimei.
 * TkrHito adds the 権利者 and 関連氏名 values, a disable flag and a back-reference to the owning
 * TkrToukiNaiyou. TkrHitoList gives every person it creates the list's own content, loads persons
 * from 人情報 children, and writes them either as write-in commands or as 物件 XML that carries the
 * disable flag. SetCheckRecurse pushes one disable value to all persons.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    /// <summary>
    /// 登記名義人相当
    /// </summary>
    public class TkrHitoValue
    {
        /// <summary>
        /// 住所
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 氏名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 持分
        /// </summary>
        public string Mochibun { get; set; }

        /// <summary>
        /// 取扱店
        /// </summary>
        public string Toriatsukaiten { get; set; }

        /// <summary>
        /// Returns false when either name normalizes to null or empty, so two blank names never
        /// match. Otherwise it compares the two normalized strings with ordinal Equals.
        /// </summary>
        public bool IsMatchShimei(string name)
        {
            string targetSimei = TkrUtil.GetRegularSimei(name);
            if (string.IsNullOrEmpty(targetSimei)) return false;
            string shimeiName = GetRegularSimei();
            if (string.IsNullOrEmpty(shimeiName)) return false;
            return shimeiName.Equals(targetSimei);
        }

        public string GetRegularSimei()
        {
            return TkrUtil.GetRegularSimei(Name);
        }
    }

    public class TkrHitoValueList : List<TkrHitoValue>
    {
    }

    /// <summary>
    /// 登記名義人
    /// </summary>
    public class TkrHito : TkrHitoValue, ITkrEditableCheckValue
    {
        /// <summary>
        /// Set only by the constructor. IsOtsuku and InSyoyuuken both read through it, so they need
        /// a person created with a non-null content.
        /// </summary>
        private TkrToukiNaiyou _tNaiyou = null;

        public TkrToukiNaiyou ToukiNaiyou
        {
            get
            {
                return _tNaiyou;
            }
        }

        public TkrHito(TkrToukiNaiyou naiyou)
        {
            _tNaiyou = naiyou;
        }

        /// <summary>
        /// 権利者
        /// </summary>
        public string Kenrisya { get; set; }

        /// <summary>
        /// 関連氏名
        /// </summary>
        public string KanrenShimei { get; set; }

        /// <summary>
        /// Follows ToukiNaiyou, then ToukiEntity, then ToukiRireki, and returns that history's
        /// IsOtuku flag.
        /// </summary>
        public bool IsOtsuku
        {
            get
            {
                return ToukiNaiyou.ToukiEntity.ToukiRireki.IsOtuku;
            }
        }

        /// <summary>
        /// True only when the owning history is not IsOtuku and the content's type reports
        /// IsSyoyuuken. The IsOtsuku test runs first.
        /// </summary>
        public bool InSyoyuuken
        {
            get
            {
                if (IsOtsuku) return false;
                if (!ToukiNaiyou.ToukiType.IsSyoyuuken) return false;

                return true;
            }
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="xTouki"></param>
        public void LoadFrom(XElement xTouki)
        {
            // The disable state comes from the element's attribute and replaces any value set
            // earlier through SetCheck.
            _isDisable = XmlUtil.GetDisableAttr(xTouki);
            Address = XmlUtil.GetElementValue(xTouki, "住所");
            Name = XmlUtil.GetElementValue(xTouki, "氏名");
            Mochibun = XmlUtil.GetElementValue(xTouki, "持分");
            Toriatsukaiten = XmlUtil.GetElementValue(xTouki, "取扱店");
            Kenrisya = XmlUtil.GetElementValue(xTouki, "権利者");
            KanrenShimei = XmlUtil.GetElementValue(xTouki, "関連氏名");
        }

        /// <summary>
        /// ライトイン指令書追加
        /// </summary>
        /// <param name="rootElement"></param>
        public XElement AddWriteInCommands(XElement rootElement)
        {
            // 住所, 氏名 and 権利者 are always written. 持分, 取扱店 and 関連氏名 are written only when non-empty.
            // No disable attribute is written here, unlike WriteBukkenXml.
            rootElement.Add(new XElement("住所", Address),
                new XElement("氏名", Name));
            if (!string.IsNullOrEmpty(Mochibun)) rootElement.Add(new XElement("持分", Mochibun));
            if (!string.IsNullOrEmpty(Toriatsukaiten)) rootElement.Add(new XElement("取扱店", Toriatsukaiten));
            rootElement.Add(new XElement("権利者", Kenrisya));
            if (!string.IsNullOrEmpty(KanrenShimei)) rootElement.Add(new XElement("関連氏名", KanrenShimei));

            return rootElement;
        }

        /// <summary>
        /// 物件XML書き込み
        /// </summary>
        /// <param name="rootElement"></param>
        /// <returns></returns>
        public XElement WriteBukkenXml(XElement rootElement)
        {
            // All six elements are written even when empty, in the order 権利者, 住所, 氏名, 取扱店, 持分,
            // 関連氏名. This order differs from the write-in commands.
            XElement xKenriType = new XElement("権利者", Kenrisya);
            XElement xAddress = new XElement("住所", Address);
            XElement xSimei = new XElement("氏名", Name);
            XElement xToriatsukaiten = new XElement("取扱店", Toriatsukaiten);
            XElement xMochibun = new XElement("持分", Mochibun);
            XElement xKanrenNM = new XElement("関連氏名", KanrenShimei);
            // A disabled person marks the container and every child. Because TkrHitoList passes
            // the 人情報 element to LoadFrom, GetDisableAttr on that container restores the flag when
            // the data is read back.
            if (IsDisable)
            {
                XmlUtil.SetDisableTrue(rootElement);
                XmlUtil.SetDisableTrue(xKenriType);
                XmlUtil.SetDisableTrue(xAddress);
                XmlUtil.SetDisableTrue(xSimei);
                XmlUtil.SetDisableTrue(xToriatsukaiten);
                XmlUtil.SetDisableTrue(xMochibun);
                XmlUtil.SetDisableTrue(xKanrenNM);
            }
            rootElement.Add(xKenriType);
            rootElement.Add(xAddress);
            rootElement.Add(xSimei);
            rootElement.Add(xToriatsukaiten);
            rootElement.Add(xMochibun);
            rootElement.Add(xKanrenNM);
            return rootElement;
        }

        /// <summary>
        /// Sets the flag directly. TkrHitoList.SetCheckRecurse uses it, and IsDisable reads the
        /// result.
        /// </summary>
        public void SetCheck(bool disable)
        {
            _isDisable = disable;
        }

        private bool _isDisable = false;

        public bool IsDisable
        {
            get
            {
                return _isDisable;
            }
        }
    }

    public class TkrHitoList : List<TkrHito>
    {
        private TkrToukiNaiyou _tNaiyou = null;

        /// <summary>
        /// Every person created through this list, whether by AddNewHito or by LoadFrom, gets this
        /// content as its owner.
        /// </summary>
        public TkrHitoList(TkrToukiNaiyou naiyou)
        {
            _tNaiyou = naiyou;
        }

        public TkrHito AddNewHito()
        {
            var result = new TkrHito(_tNaiyou);
            Add(result);
            return result;
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="xTouki"></param>
        public void LoadFrom(XElement xTouki)
        {
            // Each person is added to the list before its fields are loaded. Existing entries are
            // kept, so repeated loads append.
            foreach (XElement xHito in xTouki.Elements("人情報"))
            {
                var hito = new TkrHito(_tNaiyou);
                Add(hito);
                hito.LoadFrom(xHito);
            }
        }

        /// <summary>
        /// ライトイン指令書追加
        /// </summary>
        /// <param name="rootElement"></param>
        public XElement AddWriteInCommands(XElement rootElement)
        {
            foreach (TkrHito hito in this)
            {
                // Write-in commands nest each person one level deeper, as 人情報 then value.
                // WriteBukkenXml puts the fields directly under 人情報.
                XElement xniNode = new XElement("人情報");
                rootElement.Add(xniNode);
                XElement xValue = new XElement("value");
                xniNode.Add(xValue);
                hito.AddWriteInCommands(xValue);
            }
            return rootElement;
        }

        /// <summary>
        /// 物件XML書き込み
        /// </summary>
        /// <param name="rootElement"></param>
        /// <returns></returns>
        public XElement WriteBukkenXml(XElement rootElement)
        {
            foreach (TkrHito hito in this)
            {
                rootElement.Add(hito.WriteBukkenXml(new XElement("人情報")));
            }
            return rootElement;
        }

        /// <summary>
        /// Applies the same flag to every person in the list.
        /// </summary>
        internal void SetCheckRecurse(bool disable)
        {
            foreach (TkrHito item in this)
            {
                item.SetCheck(disable);
            }
        }
    }
}
