/*
 * Reads an application form's XML to collect external-character image file names, the amendment
 * flag, the procedure ID, the submission destination and the fee amounts. GetNofuJoho uses the
 * procedure type from DaihyoTetsuzukiInfo to choose the XPaths for the fee and the registration
 * tax, reading the amendment section when IsHosei is true. Each chosen path is read through
 * GetNofuGakuPathValue, and any amount without a path stays zero. For some procedure types it also
 * opens the form's folder through IndexRDF to check for a pending management number.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    #region 申請書クラス

    /// <summary>
    /// Extends LXDomDocument, and every query here runs against its Document.
    /// </summary>
    public class SdsShinseisho : LXDomDocument
    {
        #region 外字BMPリストを取得

        public String[] GetGaijiBMPFileList()
        {
            // Maps each image file name to its character code, and GetKeys supplies the returned
            // list.
            KVStringSet set = new KVStringSet();

            String gaijiName, gaijiCode;

            // First pass: takes file names and codes listed in 外字 elements anywhere in the
            // document, skipping entries with no file name.
            foreach (XmlNode nd in this.Document.SelectNodes("//外字"))
            {
                gaijiName = nd.GetXPathStringValue("ファイル名");
                if (!String.IsNullOrEmpty(gaijiName))
                {
                    gaijiCode = nd.GetXPathStringValue("文字コード");
                    set[gaijiName] = gaijiCode;
                }
            }

            {
                // Second pass: scans all document text for "&...;" sequences. For example "A&X1;B"
                // yields code "X1" and the entry "X1.bmp", or "X1.png" when the procedure ID
                // starts with HM07.
                String inner = this.Document.InnerText;
                while (inner.Contains("&"))
                {
                    try
                    {
                        // Cuts the text at the next "&" and then drops the "&" itself, so the text
                        // now starts with the code.
                        inner = inner.Substring(inner.IndexOf("&"));
                        inner = inner.Substring(1);

                        // If no ";" follows, IndexOf returns -1 and Substring throws, so the catch
                        // below ends the scan.
                        int idx = inner.IndexOf(";");
                        String code = inner.Substring(0, idx);
                        // Keeps the ";" at the start, so the next IndexOf("&") finds the following
                        // sequence.
                        inner = inner.Substring(idx);

                        string tetsuzukiID = String.Empty;
                        // Looked up again for each sequence. An HM07 procedure ID, compared
                        // case-insensitively, gives a .png name instead of .bmp.
                        var tetsuNode = this.Document.SelectSingleNode("//手続ID");
                        if (tetsuNode != null)
                        {
                            tetsuzukiID = tetsuNode.InnerText;
                            if (!String.IsNullOrEmpty(tetsuzukiID) &&
                                tetsuzukiID.StartsWith(
                                    "HM07", StringComparison.OrdinalIgnoreCase) == true)
                            {
                                set[code + ".png"] = code;
                                // Skips the .bmp assignment below for this code.
                                continue;
                            }
                        }
                        set[code + ".bmp"] = code;
                    }
                    catch
                    {
                        // Any exception stops the scan, and the entries found so far are kept.
                        break;
                    }
                }
            }

            return set.GetKeys();
        }

        #endregion
        #region 補正有無を取得
        
        /// <summary>
        /// 補正有無を取得する
        /// </summary>
        public bool IsHosei()
        {
            // Absolute path, so it only matches when the root element is 登記申請書.
            string ret = this.Document.GetXPathStringValue(
                "/登記申請書/制御情報/補正有無");

            if (String.IsNullOrEmpty(ret))
                return false;

            // True only for an exact match with "有". Any other non-empty value is false.
            return "有".Equals(ret);
        }
        #endregion

        #region 申請IDを取得

        public string GetTetsuzukiID()
        {
            // Searches all descendants of the root element. When several 手続ID elements exist, the
            // last in document order is used.
            var nodeList = this.Document.DocumentElement.GetElementsByTagName(
                "手続ID");
            if (nodeList != null && nodeList.Count > 0)
            {
                var node = nodeList[nodeList.Count - 1];
                if (node != null)
                {
                    return node.InnerText;
                }
            }

            // Empty string when the root has no 手続ID descendant.
            return String.Empty;
        }

        public string GetTeishutsusakiCode()
        {
            // Path is relative to the root element, whatever the root's name.
            return this.Document.DocumentElement.GetXPathStringValue(
                "制御情報/提出先コード");
        }

        public string GetTeishutsusakiMeisho()
        {
            return this.Document.DocumentElement.GetXPathStringValue(
                "制御情報/提出先名称");
        }

        #endregion
        #region 納付額情報を取得

        /// <summary>
        /// 納付額情報クラスの取得
        /// </summary>
        public NofuJoho GetNofuJoho(IYoshiki yoshiki)
        {
            // Both amounts start at zero, and an amount with no XPath set below stays zero.
            NofuJoho nofuJoho = new NofuJoho();

            string nofugakuXPath = String.Empty; // 納付額
            string menkyozeiXPath = String.Empty; // 登録免許税

            // Maps the procedure type to at most one fee path and one registration-tax path. A
            // type that no case lists throws.
            switch (DaihyoTetsuzukiInfo.Get(yoshiki.TetsuzukiID).TetsuzukiSyurui)
            {
                // These registration procedures read only the registration tax, from the amendment
                // section when IsHosei is true.
                case ShinseiTetsuzukiSyurui.FudosanHyojiShinseisho:
                case ShinseiTetsuzukiSyurui.FudosanKenriShinseisho:
                case ShinseiTetsuzukiSyurui.FudosanHyojiShokutakusho:
                case ShinseiTetsuzukiSyurui.FudosanKenriShokutakusho:
                case ShinseiTetsuzukiSyurui.FudosanShintakuKirokuShinseisho:
                case ShinseiTetsuzukiSyurui.FudosanShintakuKirokuShokutakusho:

                    // 納付額の取得パスをセット
                    if (this.IsHosei())
                    {
                        menkyozeiXPath = "/登記申請書/補正申請/課税情報/補正納付額";
                    }
                    else
                    {
                        menkyozeiXPath = "/登記申請書/申請書情報/申請手続き情報/登録免許税/登録免許税合計額";
                    }

                    break;

                // These procedures read only a fee total from the inquiry section.
                case ShinseiTetsuzukiSyurui.FudosanTosikiYukoShomei:
                case ShinseiTetsuzukiSyurui.FudosanTosikiFutuchiShikkoShomei:
                case ShinseiTetsuzukiSyurui.FudosanTosikiMisikkouShoukai:

                    // 納付額の取得パスをセット
                    nofugakuXPath = "/登記申請書/問合書情報/問合手続き情報/納付額合計";
                    break;

                case ShinseiTetsuzukiSyurui.FudosanShomeiSeikyu:
                case ShinseiTetsuzukiSyurui.FudosanTosikiShikkoMoshidesho:
                case ShinseiTetsuzukiSyurui.FudosanTosikiDownload:
                case ShinseiTetsuzukiSyurui.FudosanTorisageShinsei:
                case ShinseiTetsuzukiSyurui.FudosanTorisageShokutaku:
                case ShinseiTetsuzukiSyurui.FudosanJizentuchiMoshidesho:
                case ShinseiTetsuzukiSyurui.FudosanOnlineShoriMoshide:
                case ShinseiTetsuzukiSyurui.FudosanOnlineShoriTorisage:

                case ShinseiTetsuzukiSyurui.ShogyoTorisageShinsei:
                case ShinseiTetsuzukiSyurui.ShogyoTorisageShokutaku:
                case ShinseiTetsuzukiSyurui.ShogyoSeikyuTokijiko:
                case ShinseiTetsuzukiSyurui.ShogyoSeikyuInkan:
                case ShinseiTetsuzukiSyurui.ShogyoSeikyuSiken:
                case ShinseiTetsuzukiSyurui.ShogyoSeikyuDosan:
                case ShinseiTetsuzukiSyurui.ShogyoOnlineShoriMoshide:
                case ShinseiTetsuzukiSyurui.ShogyoOnlineShoriTorisage:

                case ShinseiTetsuzukiSyurui.ShogyoShinseishoTokiJikoKaisha:
                case ShinseiTetsuzukiSyurui.ShogyoShinseishoTokiJikoShitenDoji:
                case ShinseiTetsuzukiSyurui.ShogyoShinseishoTokiJikoHojin:
                case ShinseiTetsuzukiSyurui.ShogyoShinseishoTokiJikoJutaruJimushoDoji:
                case ShinseiTetsuzukiSyurui.ShogyoShinseishoTokiJikoKojin:

                case ShinseiTetsuzukiSyurui.ShogyoShokutakuTokiJikoKaisha:
                case ShinseiTetsuzukiSyurui.ShogyoShokutakuTokiJikoShitenDoji:
                case ShinseiTetsuzukiSyurui.ShogyoShokutakuTokiJikoHojin:
                case ShinseiTetsuzukiSyurui.ShogyoShokutakuTokiJikoJutaruJimushoDoji:
                case ShinseiTetsuzukiSyurui.ShogyoShokutakuTokiJikoKojin:

                case ShinseiTetsuzukiSyurui.SaikenShinseisho:
                case ShinseiTetsuzukiSyurui.SaikenGaiyoShomeisho:
                case ShinseiTetsuzukiSyurui.SaikenTokijikoShomeisho:
                case ShinseiTetsuzukiSyurui.SaikenJizenTeikyoData:
                case ShinseiTetsuzukiSyurui.DosanShinseisho:
                case ShinseiTetsuzukiSyurui.DosanGaiyoShomeisho:
                case ShinseiTetsuzukiSyurui.DosanTokijikoShomeisho:
                case ShinseiTetsuzukiSyurui.DosanJizenTeikyoData:

                case ShinseiTetsuzukiSyurui.KyoutakuChidaiBensaiSign:
                case ShinseiTetsuzukiSyurui.KyoutakuSaibanHoshouSign:
                case ShinseiTetsuzukiSyurui.KyoutakuEigyouHoshouSign:
                case ShinseiTetsuzukiSyurui.KyoutakuKyuuyoSaikenSign:
                case ShinseiTetsuzukiSyurui.KyoutakuSonotaSign:
                case ShinseiTetsuzukiSyurui.KyoutakuChidaiBensaiNoSign:
                case ShinseiTetsuzukiSyurui.KyoutakuSaibanHoshouNoSign:
                case ShinseiTetsuzukiSyurui.KyoutakuEigyouHoshouNoSign:
                case ShinseiTetsuzukiSyurui.KyoutakuKyuuyoSaikenNoSign:
                case ShinseiTetsuzukiSyurui.KyoutakuSonotaNoSign:

                case ShinseiTetsuzukiSyurui.KyoutakuFurikaeSaibanHoshouSign:
                case ShinseiTetsuzukiSyurui.KyoutakuFurikaeEigyouHoshouSign:
                case ShinseiTetsuzukiSyurui.KyoutakuFurikaeSonotaSign:
                case ShinseiTetsuzukiSyurui.KyoutakuFurikaeSaibanHoshouNoSign:
                case ShinseiTetsuzukiSyurui.KyoutakuFurikaeEigyouHoshouNoSign:
                case ShinseiTetsuzukiSyurui.KyoutakuFurikaeSonotaNoSign:

                case ShinseiTetsuzukiSyurui.KyoutakuSeikyuuKyoutakukinSign:
                case ShinseiTetsuzukiSyurui.KyoutakuSeikyuuFurikaeKokusaiSign:
                case ShinseiTetsuzukiSyurui.KyoutakuSeikyuuRisokuSign:
                case ShinseiTetsuzukiSyurui.KyoutakuTorisageshoSign:
                case ShinseiTetsuzukiSyurui.KyoutakuTorisageshoNoSign:
                case ShinseiTetsuzukiSyurui.KoshoNinshoShokutaku:
                case ShinseiTetsuzukiSyurui.KoshoHidukeSeikyu:
                case ShinseiTetsuzukiSyurui.KoshoDoitsuShomeiSeikyu:
                case ShinseiTetsuzukiSyurui.KoshoDoitsuTeikyoSeikyu:
                case ShinseiTetsuzukiSyurui.KoshoTyuushiSeikyu:

                    // These procedures have no fee or tax in the form, so both amounts stay zero.
                    break;

                // These commercial registrations read both a fee and a tax, switching both paths
                // to the amendment section when IsHosei is true.
                case ShinseiTetsuzukiSyurui.ShogyoShinseishoKaisha:
                case ShinseiTetsuzukiSyurui.ShogyoShinseishoShitenDoji:
                case ShinseiTetsuzukiSyurui.ShogyoShinseishoHojin:
                case ShinseiTetsuzukiSyurui.ShogyoShinseishoJutaruJimushoDoji:
                case ShinseiTetsuzukiSyurui.ShogyoShinseishoKojin:
                case ShinseiTetsuzukiSyurui.ShogyoShokutakuKaisha:
                case ShinseiTetsuzukiSyurui.ShogyoShokutakuShitenDoji:
                case ShinseiTetsuzukiSyurui.ShogyoShokutakuHojin:
                case ShinseiTetsuzukiSyurui.ShogyoShokutakuJutaruJimushoDoji:
                case ShinseiTetsuzukiSyurui.ShogyoShokutakuKojin:

                    // 納付額の取得パスをセット
                    if (this.IsHosei())
                    {
                        nofugakuXPath = "/登記申請書/補正申請/手数料情報/補正納付額";
                        menkyozeiXPath = "/登記申請書/補正申請/課税情報/補正納付額";
                    }
                    else
                    {
                        nofugakuXPath = "/登記申請書/申請項目/項目/登録手数料";
                        menkyozeiXPath = "/登記申請書/申請項目/項目/登録免許税";
                    }

                    break;

                case ShinseiTetsuzukiSyurui.SkoukenHenkouToukiShinsei:
                case ShinseiTetsuzukiSyurui.SkoukenShuuryouToukiShinsei:
                case ShinseiTetsuzukiSyurui.SkoukenToukiJikouShoumeiKouken:
                case ShinseiTetsuzukiSyurui.SkoukenToukiJikouShoumeiHeisa:
                case ShinseiTetsuzukiSyurui.SkoukenToukiJikouSareteinaiKouken:
                case ShinseiTetsuzukiSyurui.SkoukenToukiJikouSareteinaiHeisa:
                case ShinseiTetsuzukiSyurui.SkoukenTorisage:

                    // A non-empty ShokaiShinseiBango in the folder's index means the fee is not
                    // read and stays zero.
                    bool mishoriAri = false;

                    // 未処理管理番号があったら
                    if (((object)this.IndexRDF != null) &&
                        (!string.IsNullOrEmpty(this.IndexRDF.KanriJoho.ShokaiShinseiBango)))
                    {
                        mishoriAri = true;
                    }

                    // With no pending number, the fee comes from the first 手数料/金額 found anywhere
                    // in the document.
                    if (!mishoriAri)
                    {
                        // 納付額の取得パスをセット
                        nofugakuXPath = "//手数料/金額";
                    }

                    break;

                default:
                    throw new Exception("納付額計算が定義されていない手続です");
            }

            // Skipped for an empty path, which leaves the default zero.
            if (!String.IsNullOrEmpty(nofugakuXPath))
            {
                nofuJoho.TokiTesuryo = this.GetNofuGakuPathValue(nofugakuXPath);
            }

            if (!String.IsNullOrEmpty(menkyozeiXPath))
            {
                nofuJoho.TorokuMenkyozei = this.GetNofuGakuPathValue(menkyozeiXPath);
            }

            return nofuJoho;
        }

        /// <summary>
        /// Returns the value at the XPath as a long, or zero if it is missing, empty or not a whole
        /// number. For example "1,500" becomes 1500.
        /// </summary>
        private long GetNofuGakuPathValue(string xpath)
        {
            string result = this.Document.GetXPathStringValue(xpath);
            long retVal = 0;

            if (!String.IsNullOrEmpty(result))
            {
                // Commas are removed before parsing. On failure TryParse sets retVal to 0.
                long.TryParse(result.Replace(",", ""), out retVal);
            }

            return retVal;
        }

        #endregion

        #region IndexRDF取得

        /// <summary>
        /// Opens the folder that holds this form's file each time it is read. It returns null when
        /// that folder does not exist or cannot be opened.
        /// </summary>
        private SdsIndexRDF IndexRDF
        {
            get
            {
                // 含んでいるフォルダのインスタンスを取得
                string dirPath = Path.GetDirectoryName(this.FilePath);
                if (Directory.Exists(dirPath) == true)
                {
                    SdsShinseiFolder sdsShinseiFolder = SdsShinseiFolder.Open(dirPath);
                    if (sdsShinseiFolder != null)
                    {
                        // IndexRDFを取り出す
                        return sdsShinseiFolder.IndexRdf;
                    }
                }
                return null;
            }
        }

        #endregion
        #region 納付額情報クラス

        /// <summary>
        /// Holds the two amounts read from the form. Both are decimals set from long values.
        /// </summary>
        public class NofuJoho
        {
            public NofuJoho()
            {
                this.TokiTesuryo = 0;
                this.TorokuMenkyozei = 0;
            }

            public decimal TokiTesuryo { get; set; }

            public decimal TorokuMenkyozei { get; set; }

            /// <summary>
            /// Computed on each read, so it always reflects the current two amounts.
            /// </summary>
            public decimal Total { get { return this.TokiTesuryo + this.TorokuMenkyozei; } }
        }

        #endregion
    }
    #endregion
}
