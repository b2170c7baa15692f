/*
 * Holds the free-form 'その他' name/value items of a registration content. Each item keeps an n/v
 * pair, a disable flag and a reference to its owning TkrToukiNaiyou. The list gives every item it
 * creates its own content, loads items from その他 children, and writes them either as plain write-in
 * commands or as 物件 XML carrying the disable attribute. SetCheckRecurse sets one disable value on
 * all items.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    /// <summary>
    /// 登記事項の「その他」の項目
    /// </summary>
    public class TkrSonotaNV : ITkrEditableCheckValue
    {
        private TkrToukiNaiyou _tNaiyou = null;

        public TkrSonotaNV(TkrToukiNaiyou naiyou)
        {
            _tNaiyou = naiyou;
        }

        /// <summary>
        /// 項目
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="xTouki"></param>
        public void LoadFrom(XElement xTouki)
        {
            // The disable state is taken from the element's attribute, replacing any value set
            // through SetCheck.
            _isDisable = XmlUtil.GetDisableAttr(xTouki);
            Name = XmlUtil.GetElementValue(xTouki, "n");
            Value = XmlUtil.GetElementValue(xTouki, "v");
        }

        /// <summary>
        /// ライトイン指令書追加
        /// </summary>
        /// <param name="rootElement"></param>
        public XElement AddWriteInCommands(XElement rootElement)
        {
            // Only n and v are written, even when null. No disable attribute appears in write-in
            // commands.
            rootElement.Add(new XElement("n", Name));
            rootElement.Add(new XElement("v", Value));

            return rootElement;
        }

        /// <summary>
        /// 物件XML書き込み
        /// </summary>
        /// <param name="rootElement"></param>
        /// <returns></returns>
        public XElement WriteBukkenXml(XElement rootElement)
        {
            // Both child elements are created first so that, when the item is disabled, the
            // attribute can be set on them and on the container before they are attached. LoadFrom
            // later reads the flag back from the container.
            XElement xNEle = new XElement("n", Name);
            XElement xVEle = new XElement("v", Value);
            if (IsDisable)
            {
                XmlUtil.SetDisableTrue(rootElement);
                XmlUtil.SetDisableTrue(xNEle);
                XmlUtil.SetDisableTrue(xVEle);
            }
            rootElement.Add(xNEle);
            rootElement.Add(xVEle);
            return rootElement;
        }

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

    /// <summary>
    /// 登記事項の「その他」の項目
    /// </summary>
    public class TkrSonotaNVList : List<TkrSonotaNV>
    {
        private TkrToukiNaiyou _tNaiyou = null;

        /// <summary>
        /// Every item created by this list, through AddNewSonotaNV or LoadFrom, receives this
        /// content.
        /// </summary>
        public TkrSonotaNVList(TkrToukiNaiyou naiyou)
        {
            _tNaiyou = naiyou;
        }

        public TkrSonotaNV AddNewSonotaNV()
        {
            TkrSonotaNV result = new TkrSonotaNV(_tNaiyou);
            Add(result);
            return result;
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="xTouki"></param>
        public void LoadFrom(XElement xTouki)
        {
            // Each item is added before it loads itself. Existing items are kept, so loading twice
            // duplicates them.
            foreach (XElement xSonota in xTouki.Elements("その他"))
            {
                var tkrSonota = new TkrSonotaNV(_tNaiyou);
                Add(tkrSonota);
                tkrSonota.LoadFrom(xSonota);
            }
        }

        /// <summary>
        /// ライトイン指令書追加
        /// </summary>
        /// <param name="rootElement"></param>
        public XElement AddWriteInCommands(XElement rootElement)
        {
            foreach (TkrSonotaNV tkrSonotaNV in this)
            {
                // Unlike the person list, there is no value wrapper here: n and v sit directly
                // under その他.
                XElement ele = new XElement("その他");
                rootElement.Add(ele);
                tkrSonotaNV.AddWriteInCommands(ele);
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
            foreach (TkrSonotaNV tkrSonotaNV in this)
            {
                rootElement.Add(tkrSonotaNV.WriteBukkenXml(new XElement("その他")));
            }
            return rootElement;
        }

        /// <summary>
        /// Sets the same flag on every item; the list itself keeps no flag.
        /// </summary>
        internal void SetCheckRecurse(bool disable)
        {
            foreach (TkrSonotaNV item in this)
            {
                item.SetCheck(disable);
            }
        }
    }
}
