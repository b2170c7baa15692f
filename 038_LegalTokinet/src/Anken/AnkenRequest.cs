/*
 * Holds the fields of one case (applicant, registry office, agent, filing box) and turns them into
 * print output: a footer line, an attestation text or its placeholder map, and a small HTML
 * summary. The print toggles PrintFooter, PrintSyoruis and LargeFont are not kept on the object.
 * Each get and set reloads the AnkenOption file, and a set saves the file only when the value
 * changed, so the toggles persist across instances. Margins are inch strings, and the bottom
 * margin can also be edited in millimetres through MarginBottomMM, which converts to and from the
 * stored inch text. Setters call the inherited OnPropertyChanged so bound views refresh.
 */
using System;
using System.Collections.Generic;
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using Legal.G2Bridge.Tokinet.DataModel.Anken;
using System.Xml.XPath;
using System.Windows.Controls;
using HtmlAgilityPack;

namespace Legal.Tokinet.Anken
{
    /// <summary>
    /// 案件リクエスト
    /// </summary>
    public class AnkenRequest : VMBase
    {
        /// <summary>
        /// ユーザーID
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// サーバ種別
        /// </summary>
        public string ServerType { get; set; }
        /// <summary>
        /// 案件ID
        /// </summary>
        public string AnkenID { get; set; }
        /// <summary>
        /// 申請番号
        /// </summary>
        public string ShinseiBangou { get; set; }
        /// <summary>
        /// 案件格納フォルダ
        /// </summary>
        public string AnkenFolder { get; set; }
        /// <summary>
        /// 案件名
        /// </summary>
        public string AnkenMei { get; set; }
        /// <summary>
        /// 手続き名
        /// </summary>
        public string TetsudukiMei { get; set; }
        /// <summary>
        /// 権利者名
        /// </summary>
        public string Client { get; set; }
        /// <summary>
        /// 司法書士等氏名
        /// </summary>
        public string Kenrisya { get; set; }
        /// <summary>
        /// 義務者名
        /// </summary>
        public string Gimusya { get; set; }
        /// <summary>
        /// 登記所
        /// </summary>
        public string Toukisyo { get; set; }
        /// <summary>
        /// 申請対象日
        /// </summary>
        public DateTime? ShinseiBi { get; set; }
        /// <summary>
        /// 納付者名
        /// </summary>
        public string Nofusya { get; set; }
        /// <summary>
        /// 納付額
        /// </summary>
        public decimal Nofugaku { get; set; }
        /// <summary>
        /// ファイリング見出し名
        /// </summary>
        public string BoxMidasi { get; set; }
        /// <summary>
        /// ファイリングのBOX番号
        /// </summary>
        public string BoxBangou { get; set; }
        /// <summary>
        /// 事件番号
        /// </summary>
        public string JikenBangou { get; set; }
        /// <summary>
        /// 代理人名
        /// </summary>
        public string Dairinin { get; set; }
        /// <summary>
        /// 代理人名（連絡者・カナ）
        /// </summary>
        public string DairininAdd { get; set; }
        /// <summary>
        /// 代理人名（連絡者・郵便番号）
        /// </summary>
        public string DairininZip { get; set; }
        /// <summary>
        /// 代理人名（連絡者・電話番号）
        /// </summary>
        public string DairininTel { get; set; }
        /// <summary>
        /// 代理人名（団体名）
        /// </summary>
        public string DairininJName { get; set; }
        /// <summary>
        /// 代理人名（団体・肩書き）
        /// </summary>
        public string DairininJKatagaki { get; set; }
        /// <summary>
        /// 代理人名（団体名）（奥書用）
        /// </summary>
        public string DairininJNameH { get; set; }
        /// <summary>
        /// 代理人名（団体・肩書き）（奥書用）
        /// </summary>
        public string DairininJKatagakiH { get; set; }
        /// <summary>
        /// 登記区分
        /// </summary>
        public string ToukiKubun { get; set; }
        /// <summary>
        /// 生成カテゴリ
        /// </summary>
        public string GenerateCategory { get; set; }
        /// <summary>
        /// 関連レセプト申請時に使用する専用の生成カテゴリのID
        /// </summary>
        public string CategoryID { get; set; }
        /// <summary>
        /// 照会で購入された場合の申請書は取得出来ないので、代わりに本来の申請番号入れる
        /// </summary>
        public string ShokaiShinseiBangou { get; set; }
        /// <summary>
        /// 照会での署名に書かれている受付年月日
        /// </summary>
        public string ShokaiUketsukeNengappi { get; set; }
        /// <summary>
        /// Created lazily on the first read, so readers never see null. The property has no setter,
        /// so callers add receipt numbers directly to the returned list.
        /// </summary>
        private List<string> _shokaiUketsukeBangos = null;
        /// <summary>
        /// 照会での署名にかかれている受付番号
        /// </summary>
        public List<string> ShokaiUketsukeBangos
        {
            get
            {
                if (_shokaiUketsukeBangos == null)
                {
                    _shokaiUketsukeBangos = new List<string>();
                }
                return _shokaiUketsukeBangos;
            }
        }

        /// <summary>
        /// 不要
        /// </summary>
        public string Header { get { return string.Empty; } }

        /// <summary>
        /// Built only while the PrintFooter option is on, otherwise empty. Example: BoxBangou "12",
        /// JikenBangou "345", BoxMidasi "M" gives "12-345 M". With JikenBangou empty it gives "12
        /// M", because the hyphen is skipped.
        /// </summary>
        public string Footer
        {
            get
            {
                if (PrintFooter)
                {
                    string box = this.BoxBangou;
                    // The hyphen is added only when both the box number and the case number are
                    // non-empty, so there is never a leading or trailing hyphen.
                    if (!string.IsNullOrEmpty(this.JikenBangou) && !string.IsNullOrEmpty(box))
                    {
                        box += "-";
                    }
                    box += this.JikenBangou + " " + this.BoxMidasi;
                    return box;
                }
                return string.Empty;
            }
        }
        public bool PrintFooter
        {
            get
            {
                // The option file is read on every get with no caching, so a value saved from
                // another instance is seen on the next read.
                var opt = new AnkenOption();
                opt.Load(AnkenOption.GetOptionFile());
                return opt.PrintFooter;
            }
            set
            {
                var opt = new AnkenOption();
                opt.Load(AnkenOption.GetOptionFile());
                // The file is written only when the stored flag differs from the new value, so
                // setting the same value causes no save.
                if (opt.PrintFooter != value)
                {
                    opt.PrintFooter = value;
                    opt.Save(AnkenOption.GetOptionFile());
                }
                // Raises "Footer" rather than this property's name, because the Footer text
                // depends on this flag.
                OnPropertyChanged("Footer");
            }
        }

        public bool PrintSyoruis
        {
            get
            {
                // Same load-on-every-access pattern as PrintFooter, using its own flag in the same
                // option file.
                var opt = new AnkenOption();
                opt.Load(AnkenOption.GetOptionFile());
                return opt.PrintSyoruis;
            }
            set
            {
                var opt = new AnkenOption();
                opt.Load(AnkenOption.GetOptionFile());
                // The save is skipped when nothing changed, but the notification below is raised
                // either way.
                if (opt.PrintSyoruis != value)
                {
                    opt.PrintSyoruis = value;
                    opt.Save(AnkenOption.GetOptionFile());
                }
                OnPropertyChanged("PrintSyoruis");
            }
        }

        public bool LargeFont
        {
            get
            {
                // Same load-on-every-access pattern, reading the large-font flag from the shared
                // option file.
                var opt = new AnkenOption();
                opt.Load(AnkenOption.GetOptionFile());
                return opt.LargeFont;
            }
            set
            {
                var opt = new AnkenOption();
                opt.Load(AnkenOption.GetOptionFile());
                if (opt.LargeFont != value)
                {
                    opt.LargeFont = value;
                    opt.Save(AnkenOption.GetOptionFile());
                }
                OnPropertyChanged("LargeFont");
            }
        }

        /// <summary>
        /// 少し左にずらしています
        /// </summary>
        public string MarginLeft { get { return "0.70866"; } }
        public string MarginTop { get { return "1.18110"; } }
        public string MarginRight { get { return "0.70866"; } }

        /// <summary>
        /// Public backing field for MarginBottom. Only the bottom margin can change, and only
        /// through the MarginBottomMM setter.
        /// </summary>
        public string _marginBottom = "0.39370";
        public string MarginBottom { get { return _marginBottom; } }

        /// <summary>
        /// The getter parses the inch string, multiplies by 25.4 and rounds up. The default
        /// "0.39370" gives 9.99998, which becomes 10. If parsing fails it falls back to 10.
        /// </summary>
        public int MarginBottomMM
        {
            get
            {
                try
                {
                    decimal inch = decimal.Parse(_marginBottom);
                    return (int)Math.Ceiling(inch * (decimal)25.4);
                }
                catch
                {
                    return 10;
                }
            }
            set
            {
                // The stored inch value is cut to five places, e.g. 15 mm becomes 0.59055, so
                // reading it back with Math.Ceiling gives 15 again.
                decimal inch = Math.Floor(value / (decimal)25.4 * 100000) / 100000;
                _marginBottom = inch.ToString();
                // Notifies MarginBottom, the inch string that bindings read, because this setter
                // only changes that string.
                OnPropertyChanged("MarginBottom");
            }
        }

        public string _fontName = "ＭＳ 明朝";
        public string FontName
        {
            // The FontName setter raises no change notification, unlike FontSize.
            get { return _fontName; }
            set { _fontName = value; }
        }

        public double _fontSize = 12d;
        public double FontSize
        {
            get { return _fontSize; }
            set
            {
                // Zero, negative and unchanged sizes are ignored. The notification is still
                // raised, so a bound control shows the size that was kept.
                if (_fontSize != value && value > 0)
                {
                    _fontSize = value;
                }
                OnPropertyChanged("FontSize");
            }
        }

        /// <summary>
        /// 奥書文字列を返す
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public string GetOkugaki(string title)
        {
            // The first sentence names the document title and the registry office, followed by a
            // blank line. Today's date follows in Japanese era form, padded with full-width spaces
            // before the qualification and agent name.
            string okugaki = "この" + title + "は" + this.Toukisyo + "より電子送信されたファイルを印刷したものに相違ありません\r\n\r\n";
            okugaki += JalsaLia.Util.DateTimeUtility.GetWarekiDateString(DateTime.Today) + "　　　　　";

            // Only ToukiKubun "5" gives the land-and-house surveyor title. Every other value,
            // including null, gives the judicial scrivener title.
            if (ToukiKubun == "5")
            {
                okugaki += "土地家屋調査士　" + Dairinin;
            }
            else
            {
                okugaki += "司法書士　" + Dairinin;
            }
            return okugaki;
        }

        /// <summary>
        /// 奥書の差し込みデータ
        /// </summary>
        public Dictionary<string, string> OkugakiDataSet
        {
            get
            {
                Dictionary<string, string> data = new Dictionary<string, string>();

                data["登記所名"] = this.Toukisyo;
                // The era date is converted to full-width characters for the attestation template.
                data["日付"] = StringUtility.HankakuToZenkaku(DateTimeUtility.GetWarekiDateString(DateTime.Today));

                if (ToukiKubun == "5") // 5は土地家屋調査士
                {
                    data["資格"] = "土地家屋調査士";
                    // For kubun "5" the attestation-specific (H) group name and title are used.
                    // Every other kubun uses the plain DairininJName and DairininJKatagaki.
                    data["代理人・法人名"] = this.DairininJNameH;
                    data["代理人・肩書"] = this.DairininJKatagakiH;
                }
                else
                {
                    data["資格"] = "司法書士";
                    data["代理人・法人名"] = this.DairininJName;
                    data["代理人・肩書"] = this.DairininJKatagaki;
                }
                data["代理人・氏名"] = Dairinin;
                data["代理人・住所"] = DairininAdd;
                data["代理人・電話番号"] = DairininTel;
                data["代理人・郵便番号"] = DairininZip;
                // The document-name entry is present in the map but left empty here.
                data["文書名"] = String.Empty;
                return data;
            }
        }

        public string HtmlData
        {
            get
            {
                // Builds a body with a single pre element so the line breaks in the text are kept
                // as written.
                HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                HtmlAgilityPack.HtmlNode bodyNode = doc.CreateElement("body");
                doc.DocumentNode.AppendChild(bodyNode);

                string val = string.Empty;
                val = "案件名・申請人：" + AnkenMei + "　" + Kenrisya + "\r\n";
                val += "申請番号　　　：" + ShinseiBangou + "\r\n";
                // ShinseiBi is nullable and is passed straight to the era-date utility, then
                // widened to full-width.
                val += "申請日　　　　：" + StringUtility.HankakuToZenkaku(DateTimeUtility.GetWarekiDateString(this.ShinseiBi)) + "\r\n";
                val += "申請者ID　　　：" + UserID + "\r\n";

                HtmlAgilityPack.HtmlNode preNode = doc.CreateElement("pre");
                // The font size and face come from FontSize and FontName, so changes to them show
                // up the next time this property is read.
                preNode.SetAttributeValue("style", "font-size:" + FontSize.ToString() + "pt; font-family:'" + FontName + "';");

                preNode.InnerHtml = val;
                bodyNode.AppendChild(preNode);

                // Returns the outer HTML of the whole document node, containing only the body
                // built above.
                return doc.DocumentNode.OuterHtml;
            }
        }

        /// <summary>
        /// 外字確認モード
        /// </summary>
        public string IsPrintGaijiMode
        {
            get;
            set;
        }
        
        /// <summary>
        /// フォント確認モード
        /// </summary>
        public string IsPrintFontMode
        {
            get;
            set;
        }
    }
}
