/*
 * Turns one TkbSyougyouToukibo into an XML file whose root Register holds a single meiboitem
 * element. WriteTo calls one Create method per field, and each reads a single value through the
 * Toukibo property. Most of these methods return null when their value is empty or unknown, and
 * XElement skips null content, so those fields drop out of the output. kaisyano, name, add,
 * seturitu and kansayakukengen are always present, even when empty. CreateKansayakuKengen does not
 * read a stored value: it works its result out from the officer list, CreateKabuKoukai and
 * CreateKikanSekkei.
 */
using System;
using Legal.ToukiJouhouService.DataModel.Toukibo;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Web;

namespace Legal.ToukiJouhouBox.Syougyou
{
    class TkrMeiboWriteInWriter
    {
        /// <summary>
        /// Set once by the constructor with no null check, then read by every Create method through
        /// Toukibo.
        /// </summary>
        private TkbSyougyouToukibo _toukibo;

        public TkbSyougyouToukibo Toukibo
        {
            get { return _toukibo; }
        }

        public TkrMeiboWriteInWriter(TkbSyougyouToukibo syougyouToukibo)
        {
            _toukibo = syougyouToukibo;
        }

        public void WriteTo(string fpath)
        {
            // Children appear in the order of these arguments, and null results are left out. The
            // XElement array from CreateKoukoku is flattened into individual children, so between
            // zero and five koukoku elements land between add and url_taisyaku.
            XElement eMeiboItem = new XElement("meiboitem",
                 CreateKaisyaNo(),
                 CreateName(),
                 CreateAddress(),
                 CreateKoukoku(),
                 CreateTaisyakuUrl(),
                 CreateKaisyaSeiritsuNengappi(),
                 CreateMokuteki(),
                 CreateTangenKabushikiSousuu(),
                 CreateHakkouKanouKabushikiSousuu(),
                 CreateHakkouzumiKabushiki(),
                 CreateKabukenHakkou(),
                 CreateShihonkinGaku(),
                 CreateKabuJoutoSeigen(),
                 CreateKabuKoukai(),
                 CreateKabunushiMeiboKanrinin(),
                 CreateTorishimariyakuSekininMenjo(),
                 CreateSyagaiTorishimariyakuSekininSeigen(),
                 CreateKaikeiSanyo(),
                 CreateKikanSekkei(),
                 CreateShiten(),
                 CreateYakuin(),
                 CreateSyain(),
                 CreateShihainin(),
                 CreateKansayakuKengen()
                );
            // The Houjin and Kumiai formats get type "法人"; every other format, including one not
            // known here, gets "会社".
            if (Toukibo.Format.FormatID == TkbFormatID.Houjin
                || Toukibo.Format.FormatID == TkbFormatID.Kumiai) {
                eMeiboItem.SetAttributeValue("type", "法人");
            } else {
                eMeiboItem.SetAttributeValue("type", "会社");
            }

            XElement eRegisterItem = new XElement("Register", eMeiboItem);
            eRegisterItem.Save(fpath);
        }

        private XElement CreateKaisyaNo()
        {
            // If the KaisyaHoujinBangou plain string is null or empty, the plain company/houjin
            // number from GetKaisyaHoujinNoPlainString is used instead. kaisyano is written even
            // when both are empty.
            string stringValue = Toukibo.KaisyaHoujinBangou.GetPlainVarString();
            if (string.IsNullOrEmpty(stringValue)) {
                stringValue = Toukibo.GetKaisyaHoujinNoPlainString();
            }
            return new XElement("kaisyano", stringValue);
        }

        private XElement CreateName()
        {
            string stringValue = Toukibo.GetNamePlainString();
            return new XElement("name", stringValue);
        }

        private XElement CreateAddress()
        {
            string stringValue = Toukibo.GetAddressPlainString();
            return new XElement("add", stringValue);
        }

        private XElement CreateMokuteki()
        {
            string stringValue = Toukibo.GetMokutekiPlainString();
            if (string.IsNullOrEmpty(stringValue))
                return null;
            
            return new XElement("mokuteki", stringValue);
        }

        private XElement CreateTangenKabushikiSousuu()
        {
            string stringValue = Toukibo.GetTangenKabushikiSousuu();
            if (string.IsNullOrEmpty(stringValue))
                return null;
            return new XElement("unitkabusuu", stringValue);
        }

        private XElement CreateHakkouKanouKabushikiSousuu()
        {
            string stringValue = Toukibo.GetHakkouKanouKabushikiSousuu();
            if (string.IsNullOrEmpty(stringValue))
                return null;
            return new XElement("kabu_num", stringValue);
        }

        private XElement CreateHakkouzumiKabushiki()
        {
            string stringValue = Toukibo.GetHakkouzumiKabushiki();
            if (string.IsNullOrEmpty(stringValue))
                return null;
            return new XElement("kabu_sum", stringValue);
        }

        private XElement CreateKabukenHakkou()
        {
            // The nullable result makes three cases: true gives "株券発行", false gives "株券不発行", and
            // null leaves the element out.
            bool? b = Toukibo.IsKabukenHakkou();
            if (b.HasValue)
                return new XElement("kabuhakkoufg", (b.Value) ? "株券発行" : "株券不発行");

            return null;
        }

        private XElement CreateKabuJoutoSeigen()
        {
            string stringValue = Toukibo.GetKabuJoutoSeigenPlainString();
            if (string.IsNullOrEmpty(stringValue))
                return null;

            return new XElement("jyoutoseigen", stringValue);
        }

        /// <summary>
        /// CreateKansayakuKengen calls this method again and compares the text of the result
        /// against "公開会社", so both labels must stay in step with that method.
        /// </summary>
        private XElement CreateKabuKoukai()
        {
            bool? b = Toukibo.IsKabuKoukai();
            if (b.HasValue)
                return new XElement("kabukoukaifg", (b.Value) ? "公開会社" : "非公開会社");

            return null;
        }

        private XElement CreateShihonkinGaku()
        {
            string stringValue = Toukibo.GetShihonkinGaku();
            if (string.IsNullOrEmpty(stringValue))
                return null;

            return new XElement("sihon", stringValue);
        }

        private XElement CreateTaisyakuUrl()
        {
            string stringValue = Toukibo.GetTaisyakuUrl();
            if (string.IsNullOrEmpty(stringValue))
                return null;

            return new XElement("url_taisyaku", stringValue);
        }

        /// <summary>
        /// This method returns an array, possibly empty, instead of one element. With DenshiKoukoku
        /// set it produces four elements: koukoku, koukokufg "電子公告", koukoku_add and koukoku_yobi.
        /// Otherwise it produces two: koukoku and koukokufg "電子公告以外". When GetKoukokuHouhouValue
        /// returns null, the array is empty and nothing is emitted.
        /// </summary>
        public XElement[] CreateKoukoku()
        {
            List<XElement> elements = new List<XElement>();
            TkbKoukokuHouhouValue values = Toukibo.GetKoukokuHouhouValue();
            if (values != null) {
                elements.Add(new XElement("koukoku", values.Houhou));
                if (values.DenshiKoukoku) {
                    elements.Add(new XElement("koukokufg", "電子公告"));
                    elements.Add(new XElement("koukoku_add", values.Url));
                    elements.Add(new XElement("koukoku_yobi", values.Yobi));
                } else {
                    elements.Add(new XElement("koukokufg", "電子公告以外"));
                }
            }

            return elements.ToArray();
        }

        private XElement CreateYakuin()
        {//役員
            XElement eYakuin = null;
            // Returns null when the officer list is null or empty, so yakuinCollection is omitted
            // altogether instead of being written empty.
            TkbYakuinValueCollection values = Toukibo.GetYakuinValues();
            if (values != null && values.Count > 0) {
                eYakuin = new XElement("yakuinCollection");
                eYakuin.SetAttributeValue("comment", "役員");
                foreach (TkbYakuinValue vItem in values) {
                    //「取締役(社外取締役)」や「監査役(社外監査役)」という文字列にされているケースには、
                    //この「社外取締役」等を、post要素から切り出してetc要素とする。
                    string post = vItem.KatagakiStringValue;
                    string etc = vItem.EtcStringValue;
                    // The split happens only when the value has no etc of its own. It looks only
                    // for the full-width "（" and cuts from its first occurrence to the end. For
                    // example, post "取締役（社外取締役）" becomes post "取締役" and etc "（社外取締役）". A suffix
                    // such as "（代表）" that has none of the four keywords is left inside post.
                    if (string.IsNullOrEmpty(etc)) {
                        if (post.Contains("（")) {
                            string etcElement = post.Substring(post.IndexOf("（"));
                            if (etcElement.Contains("社外取締役") || etcElement.Contains("社外監査役") || etcElement.Contains("外部理事") || etcElement.Contains("外部監事")) {
                                post = post.Replace(etcElement, "").Trim();
                                etc = etcElement.Trim();
                            }
                        }
                    }

                    // syuunin and genin are written only when GenninValue exists, and etc only
                    // when it is non-empty. The name, kyuusei, add and post elements are always
                    // written, empty or not.
                    eYakuin.Add(new XElement("yakuin",
                        new XElement("name", vItem.NameStringValue),
                        new XElement("kyuusei", vItem.KyuuseiStringValue),
                        new XElement("add", vItem.AddressStringValue),
                        new XElement("post", post),
                        (vItem.GenninValue != null ? new XElement("syuunin", vItem.GenninValue.Hizuke) : null),
                        (vItem.GenninValue != null ? new XElement("genin", vItem.GenninValue.Gennin) : null),
                        string.IsNullOrEmpty(etc) ? null : new XElement("etc", etc)
                ));
                }
            }

            return eYakuin;
        }

        private XElement CreateShiten()
        {
            XElement eSiten = null;
            // Returns null when there are no branches, which leaves sitenCollection out of
            // meiboitem.
            TkbShitenValueCollection values = Toukibo.GetShitenValues();
            if (values != null && values.Count > 0) {
                eSiten = new XElement("sitenCollection");
                eSiten.SetAttributeValue("comment", "支店");
                foreach (TkbShitenValue item in values) {
                    eSiten.Add(new XElement("siten",
                        new XElement("sitenno", item.ShitenBangouStringValue),
                        new XElement("add", item.AddressStringValue)
                    ));
                }
            }

            return eSiten;
        }

        private XElement CreateKaisyaSeiritsuNengappi()
        {
            // seturitu is written even when the establishment date string is null or empty, unlike
            // the optional fields around it.
            string stringValue = Toukibo.GetSeiritsuNengappi();

            return new XElement("seturitu", stringValue);
        }

        private XElement CreateTorishimariyakuSekininMenjo()
        {
            string stringValue = Toukibo.GetTorishimariyakuSekininMenjo();
            if (string.IsNullOrEmpty(stringValue))
                return null;

            return new XElement("yakuinkitei", stringValue);
        }

        private XElement CreateSyagaiTorishimariyakuSekininSeigen()
        {
            string stringValue = Toukibo.GetSyagaiTorishimariyakuSekininSeigen();
            if (string.IsNullOrEmpty(stringValue))
                return null;

            return new XElement("syagaikitei", stringValue);
        }

        //会計参与設置会社
        private XElement CreateKaikeiSanyo()
        {
            // A true result is written as "有" and false as "無"; null leaves kaikeisanyofg out.
            bool? b = Toukibo.HasKaikeiSanyo();
            if (b.HasValue)
                return new XElement("kaikeisanyofg", (b.Value) ? "有" : "無");

            return null;
        }

        private XElement CreateKikanSekkei()
        {
            string stringValue = Toukibo.GetKikanSekkei();
            if (string.IsNullOrEmpty(stringValue))
                return null;

            return new XElement("kikansekkei", stringValue);
        }

        private XElement CreateSyain()
        {
            XElement eSyain = null;
            // Uses the same full-width-parenthesis split as CreateYakuin, with the same four
            // keywords, on each member's katagaki. Returns null when there are no members.
            TkbSyainValueCollection values = Toukibo.GetSyainValues();
            if (values != null && values.Count > 0) {
                eSyain = new XElement("syainCollection");
                eSyain.SetAttributeValue("comment", "社員");
                foreach (TkbSyainValue vItem in values) {
                    string post = vItem.KatagakiStringValue;
                    string etc = vItem.EtcStringValue;
                    if (string.IsNullOrEmpty(etc)) {
                        if (post.Contains("（")) {
                            string etcElement = post.Substring(post.IndexOf("（"));
                            if (etcElement.Contains("社外取締役") || etcElement.Contains("社外監査役") || etcElement.Contains("外部理事") || etcElement.Contains("外部監事")) {
                                post = post.Replace(etcElement, "").Trim();
                                etc = etcElement.Trim();
                            }
                        }
                    }

                    eSyain.Add(new XElement("syain",
                        new XElement("name", vItem.NameStringValue),
                        new XElement("kyuusei", vItem.KyuuseiStringValue),
                        new XElement("add", vItem.AddressStringValue),
                        new XElement("post", post),
                        string.IsNullOrEmpty(etc) ? null : new XElement("etc", etc)
                    ));
                }
            }

            return eSyain;
        }

        private XElement CreateShihainin()
        {
            XElement eSihainin = null;
            // Each manager yields one sihainin element with name, add and eigyousyo, whether or
            // not those values are empty.
            TkbShihaininValueCollection values = Toukibo.GetShihaininValues();
            if (values != null && values.Count > 0) {
                eSihainin = new XElement("sihaininCollection");
                eSihainin.SetAttributeValue("comment", "支配人");
                foreach (TkbShihaininValue item in values) {
                    eSihainin.Add(new XElement("sihainin",
                        new XElement("name", item.NameStringValue),
                        new XElement("add", item.AddressStringValue),
                        new XElement("eigyousyo", item.EigyousyoStringValue)
                    ));
                }
            }

            return eSihainin;
        }

        private XElement CreateKabunushiMeiboKanrinin()
        {
            XElement e = null;
            TkbKabunushiMeiboKanrininValue value = Toukibo.GetKabunushiMeiboKanrininValue();
            // The element is written only when a value exists and HasValidData is true. Its four
            // children are then always present.
            if (value != null && value.HasValidData) {
                e = new XElement("meigi_dai");
                e.SetAttributeValue("comment", "株主名簿管理人");
                e.Add(
                    new XElement("add", value.Address),
                    new XElement("name", value.Name),
                    new XElement("s_add", value.EigyousyoAddress),
                    new XElement("hs_name", value.EigyousyoName)
                );
            }

            return e;
        }

        /// <summary>
        /// Always returns an element. If IsKaikeiGenteiKansayaku is true, the result is "会計監査".
        /// Otherwise the result is "業務監査＋会計監査" only when the koukai status is known and is either
        /// "公開会社" or the kikansekkei text contains "監査役会" or "会計監査人". For example, a "非公開会社" whose
        /// kikansekkei contains "監査役会" gets "業務監査＋会計監査", but with an unknown koukai status it falls
        /// back to "会計監査".
        /// </summary>
        private XElement CreateKansayakuKengen()
        {
            bool kaiKei = false;
            // Fetches the officer list again, apart from CreateYakuin; a null list leaves kaiKei
            // false.
            TkbYakuinValueCollection yakuinValues = Toukibo.GetYakuinValues();
            if (yakuinValues != null) {
                kaiKei = yakuinValues.IsKaikeiGenteiKansayaku;
            }

            string kabuKoukai = string.Empty;
            XElement eKoukai = this.CreateKabuKoukai();
            if (eKoukai != null) {
                kabuKoukai = eKoukai.Value;
            }

            string kikansekkei = string.Empty;
            XElement eKouki = this.CreateKikanSekkei();
            if (eKouki != null) {
                kikansekkei = eKouki.Value;
            }

            if (kaiKei) {
                return new XElement("kansayakukengen", "会計監査");
            } else {
                if (!string.IsNullOrEmpty(kabuKoukai) && (kabuKoukai.Equals("公開会社") || kikansekkei.Contains("監査役会") || kikansekkei.Contains("会計監査人"))) {
                    return new XElement("kansayakukengen", "業務監査＋会計監査");
                } else {
                    return new XElement("kansayakukengen", "会計監査");
                }
            }
        }
    }
}
