/*
 * Reads and writes one property record, a bukken element, through named children for kind,
 * location, numbers, valuation, land and building details and area figures. The kind in the type
 * child decides which nested parts are offered: the annex list only for Tatemono and Kubun, and
 * the two site-right lists only for Kubun, with the getters returning null otherwise. The nested
 * list accessors and the ittou wrapper are created lazily and cached in fields, so later reads
 * reuse the same objects. Area values pass through MensekiUtility.ToCommonFormat before storage,
 * so reads return the normalized text.
 */
using JalsaLia.Util;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 物件のXmlアクセッサです。
    /// </summary>
    public class BukkenAccessor : ElementAccessor
    {
        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public const string Root_Element_Name = "bukken";

        /// <summary>
        /// 子要素の「種別」の名前です。
        /// </summary>
        private const string Child_Element_Type = "type";

        /// <summary>
        /// 子要素の「所在自治体」の名前です。
        /// </summary>
        private const string Child_Element_Syozai = "syozai";

        /// <summary>
        /// 子要素の「番号」の名前です。
        /// </summary>
        private const string Child_Element_Bango = "bango";

        /// <summary>
        /// 子要素の「不動産番号」の名前です。
        /// </summary>
        private const string Child_Element_FudosanBango = "fudosanBango";

        /// <summary>
        /// 子要素の「評価額」の名前です。
        /// </summary>
        private const string Child_Element_Hyoukagaku = "hyokagaku";

        /// <summary>
        /// 子要素の「管轄法務局」の名前です。
        /// </summary>
        private const string Child_Element_KankatsuHomukyoku = "kankatsuHomukyoku";
        /// <summary>
        /// 子要素の「地目」の名前です。
        /// </summary>
        private const string Child_Element_Timoku = "timoku";

        /// <summary>
        /// 子要素の「地積」の名前です。
        /// </summary>
        private const string Child_Element_Tiseki = "tiseki";

        /// <summary>
        /// 子要素の「種類」の名前です。
        /// </summary>
        private const string Child_Element_Syorui = "syurui";

        /// <summary>
        /// 子要素の「構造」の名前です。
        /// </summary>
        private const string Child_Element_Kozo = "kozo";

        /// <summary>
        /// 子要素の「床面積」の名前です。
        /// </summary>
        private const string Child_Element_Yukamenseki = "yukamenseki";

        /// <summary>
        /// 子要素の「家屋番号」の名前です。
        /// </summary>
        private const string Child_Element_TatemonoBango = "tatemonoBango";

        /// <summary>
        /// 子要素の「附属リスト」の名前です。
        /// </summary>
        private const string Child_Element_FuzokuList = "fuzokuList";

        /// <summary>
        /// 子要素の「敷地権リスト」の名前です。
        /// </summary>
        private const string Child_Element_SikitikenList = "sikitikenList";

        /// <summary>
        /// 子要素の「附属敷地権リスト」の名前です。
        /// </summary>
        private const string Child_Element_FuzokuSikitikenList = "fuzokuSikitikenList";

        /// <summary>
        /// 附属リストのアクセッサです。
        /// </summary>
        private ElementListAccessor<FuzokuAccessor> _fuzokuList;

        /// <summary>
        /// 一棟のアクセッサです。
        /// </summary>
        private IttouAccessor _ittou;

        /// <summary>
        /// 敷地権リストのアクセッサです。
        /// </summary>
        private ElementListAccessor<SikitikenAccessor> _sikitikenList;

        /// <summary>
        /// 附属敷地権リストのアクセッサです。
        /// </summary>
        private ElementListAccessor<FuzokuSikitikenAccessor> _fuzokuSikitikenList;

        #region コンストラクタ

        /// <summary>
        /// 物件のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public BukkenAccessor() { }

        /// <summary>
        /// 物件のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public BukkenAccessor(XElement element) : base(element) { }

        /// <summary>
        /// 物件のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public BukkenAccessor(BukkenType type)
        {
            // Writes the type child at construction so the kind-dependent list getters see it on
            // their first call; an element without a parseable type child reads as
            // BukkenType.None.
            Type = type;
        }

        #endregion

        /// <summary>
        /// ルート要素の名前を取得します。
        /// </summary>
        /// <returns>ルート要素の名前</returns>
        public override string GetRootElementName()
        {
            return Root_Element_Name;
        }

        /// <summary>
        /// 「種別」の値を取得または設定します。
        /// </summary>
        public BukkenType Type
        {
            get
            {
                try
                {
                    // Parses the stored text back to a BukkenType on every read with no cache, so
                    // a changed type child takes effect at once.
                    return (BukkenType)Enum.Parse(typeof(BukkenType), GetElementStringValue(Child_Element_Type));
                }
                catch
                {
                    // Any exception from reading or parsing, such as text that names no BukkenType
                    // member, yields None, so callers cannot tell a bad value from an absent one.
                    return BukkenType.None;
                }
            }
            // The enum value itself is handed to SetElementValue, and the getter expects text that
            // Enum.Parse can turn back into the same member.
            set { SetElementValue(Child_Element_Type, value); }
        }

        /// <summary>
        /// 「所在自治体」の値を取得または設定します。
        /// </summary>
        public string Syozai
        {
            get { return GetElementStringValue(Child_Element_Syozai); }
            set { SetElementValue(Child_Element_Syozai, value); }
        }

        /// <summary>
        /// 「番号」の値を取得または設定します。
        /// <remarks>
        /// 番号は「不動産番号」と「家屋番号」と一つずつ保持していたが
        /// 2014年3月に番号の形式が変更になったことにより、別々で保持する必要がなくなった。
        /// なお番号を新しく追加する際は、Bango 及び FudosanBango 区別なく
        /// どちらも保持するようにするとよい。
        /// </remarks>
        /// </summary>
        public string Bango
        {
            get { return GetElementStringValue(Child_Element_Bango); }
            set { SetElementValue(Child_Element_Bango, value); }
        }

        /// <summary>
        /// 「不動産番号」の値を取得または設定します。
        /// </summary>
        public string FudosanBango
        {
            get { return GetElementStringValue(Child_Element_FudosanBango); }
            set { SetElementValue(Child_Element_FudosanBango, value); }
        }

        /// <summary>
        /// 「評価額」の値を取得または設定します。
        /// </summary>
        public decimal? Hyokagaku
        {
            // Valuation is numeric and nullable, unlike the area fields, which stay strings.
            get { return GetElementDecimalValue(Child_Element_Hyoukagaku); }
            set { SetElementValue(Child_Element_Hyoukagaku, value); }
        }

        /// <summary>
        /// 「管轄法務局」の値を取得または設定します。
        /// </summary>
        public string KankatsuHomukyoku
        {
            get { return GetElementStringValue(Child_Element_KankatsuHomukyoku); }
            set { SetElementValue(Child_Element_KankatsuHomukyoku, value); }
        }
        /// <summary>
        /// 「地目」の値を取得または設定します。
        /// </summary>
        public string Timoku
        {
            get { return GetElementStringValue(Child_Element_Timoku); }
            set { SetElementValue(Child_Element_Timoku, value); }
        }

        /// <summary>
        /// 「地積」の値を取得または設定します。
        /// </summary>
        public string Tiseki
        {
            get { return GetElementStringValue(Child_Element_Tiseki); }
            // Land area is normalized by MensekiUtility.ToCommonFormat on write only; the getter
            // returns the stored text unchanged, so text placed in the XML by other means is not
            // normalized.
            set { SetElementValue(Child_Element_Tiseki, MensekiUtility.ToCommonFormat(value)); }
        }


        /// <summary>
        /// 「種類」の値を取得または設定します。
        /// </summary>
        public string Syurui
        {
            get { return GetElementStringValue(Child_Element_Syorui); }
            set { SetElementValue(Child_Element_Syorui, value); }
        }

        /// <summary>
        /// 「構造」の値を取得または設定します。
        /// </summary>
        public string Kozo
        {
            get { return GetElementStringValue(Child_Element_Kozo); }
            set { SetElementValue(Child_Element_Kozo, value); }
        }

        /// <summary>
        /// 「床面積」の値を取得または設定します。
        /// </summary>
        public string Yukamenseki
        {
            get { return GetElementStringValue(Child_Element_Yukamenseki); }
            // Floor area gets the same write-side normalization as Tiseki; FuzokuAccessor and
            // IttouAccessor do the same for their floor areas.
            set { SetElementValue(Child_Element_Yukamenseki, MensekiUtility.ToCommonFormat(value)); }
        }

        /// <summary>
        /// 附属リストのアクセッサを取得します。
        /// 土地の場合はnullを返します。
        /// </summary>
        public ElementListAccessor<FuzokuAccessor> FuzokuList
        {
            get
            {
                if (_fuzokuList is null)
                {
                    // The list is built only when the record is a building or a unit. For any
                    // other kind the field stays null, null is returned, and the check runs again
                    // on the next read, so setting Type afterwards makes the list available.
                    if (Type == BukkenType.Tatemono || Type == BukkenType.Kubun)
                    {
                        // Once created, the list stays cached, so a later change of Type to
                        // another kind does not hide it again.
                        _fuzokuList = new ElementListAccessor<FuzokuAccessor>(CreateElement(Child_Element_FuzokuList));
                    }
                }
                return _fuzokuList;
            }
        }

        /// <summary>
        /// 「家屋番号」の値を取得または設定します。
        /// 「附属区分」の場合のみ必要です。
        /// </summary>
        public string TatemonoBango
        {
            // Stored separately from Bango and FudosanBango; nothing in this class keeps them in
            // step.
            get { return GetElementStringValue(Child_Element_TatemonoBango); }
            set { SetElementValue(Child_Element_TatemonoBango, value); }
        }

        /// <summary>
        /// 「一棟」のアクセッサを取得または設定します。
        /// </summary>
        public IttouAccessor Ittou
        {
            get
            {
                if (_ittou is null)
                {
                    // Looks up an existing child by the literal ittou, which equals
                    // IttouAccessor.Root_Element_Name. When there is none, nothing is cached and
                    // null is returned, so the next read repeats the lookup.
                    var el = GetElement("ittou");
                    if (el != null)
                    {
                        _ittou = new IttouAccessor(el);
                    }
                }
                return _ittou;
            }
            set
            {
                // Removing the old ittou element first keeps at most one under the record,
                // matching the single cached wrapper.
                var el = GetElement("ittou");
                if (el != null)
                {
                    el.Remove();
                }
                // A null value leaves the record without an ittou element.
                if (value != null)
                {
                    XmlContent.Add(value.XmlContent);
                }

                // The cache is replaced even with null, so the next read goes back to the XML
                // instead of returning a wrapper whose element was removed.
                _ittou = value;
            }
        }

        /// <summary>
        /// 敷地権リストのアクセッサを取得します。
        /// 区分以外の場合はnullを返します。
        /// </summary>
        public ElementListAccessor<SikitikenAccessor> SikitikenList
        {
            get
            {
                // The site-right list exists only for Kubun and is built over the element
                // CreateElement returns for sikitikenList. It is created lazily and then stays
                // cached, the same way FuzokuList is.
                if (_sikitikenList is null && Type == BukkenType.Kubun)
                {
                    _sikitikenList =
                        new ElementListAccessor<SikitikenAccessor>(CreateElement(Child_Element_SikitikenList));
                }
                return _sikitikenList;
            }
        }

        /// <summary>
        /// 附属敷地権リストのアクセッサを取得します。
        /// 区分以外の場合はnullを返します。
        /// </summary>
        public ElementListAccessor<FuzokuSikitikenAccessor> FuzokuSikitikenList
        {
            get
            {
                // Follows the same Kubun-only, cached pattern as SikitikenList, over the
                // fuzokuSikitikenList container of FuzokuSikitikenAccessor entries.
                if (_fuzokuSikitikenList is null && Type == BukkenType.Kubun)
                {
                    _fuzokuSikitikenList =
                        new ElementListAccessor<FuzokuSikitikenAccessor>(CreateElement(Child_Element_FuzokuSikitikenList));
                }
                return _fuzokuSikitikenList;
            }
        }

    }
}
