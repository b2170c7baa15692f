/*
 * Loads and saves the working state of an identification-information request kept as XML files
 * under a work directory. The path-taking constructor reads SikibetuSession.xml for the box,
 * access and template fields, then SikibetuData.xml for saved entries, then offerform_* files
 * under ExtSyorui. Each later source merges into the TSJTeikyouData list built by the earlier
 * ones, so that order must be kept. The template fields read first are copied into every entry by
 * InitData and are used to filter saved entries by obligor name. Finish writes a Result section
 * back into the session file, while CreateSikibetuDataXMLImpl and DeleteSikibetuDataXMLImpl add,
 * update or remove single entries in SikibetuData.xml.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using Legal.Sikibetu.Util.Private;
using JalsaLia.Util;

namespace Legal.Sikibetu.Teikyou.Model
{
    /// <summary>
    /// String fields stay empty, not null, when the source XML lacks them, because every read goes
    /// through GetNodeValue or GetNodeAttributeValue, which turn missing nodes into string.Empty.
    /// </summary>
    public class TSJTeikyouRequestCtx
    {
        /// <summary>
        /// Name/value pair used when writing XML; for the element pair in SetNodeDataValueImpl the
        /// Name may be a slash-separated relative path such as Gimusya/Simei, while for attribute
        /// pairs it is a plain attribute name.
        /// </summary>
        private struct NVPare
        {
            public string Name;
            public string Value;
        }

        /// <summary>
        /// Directory holding SikibetuSession.xml, SikibetuData.xml and the ExtSyorui folder; empty
        /// when built with the parameterless constructor, and copied into each entry by InitData.
        /// </summary>
        public string WorkPath = string.Empty;
        /// <summary>
        /// Template values read from RequestCtx/TemplateInfo in LoadSession; they are copied into
        /// new entries and written back by CreateResultSession and CreateSikibetuDataXMLImpl.
        /// </summary>
        public string Mokuteki = string.Empty;
        public string GimusyaSimei = string.Empty;
        public string GimusyaJuusyo = string.Empty;
        public string GimusyaBirthDate = string.Empty;

        /// <summary>
        /// Created on first access, so InitData and the writers can call GetSummaryStr even when
        /// the session listed no names.
        /// </summary>
        public TSJKenrisyaCollection KenrisyaCollection
        {
            get
            {
                if (_KenrisyaCollection == null)
                {
                    _KenrisyaCollection = new TSJKenrisyaCollection();
                }
                return _KenrisyaCollection;
            }
        }

        /// <summary>
        /// Both constructors assign _Collection, so inside this class the lazy branch does not run;
        /// the loaders use the field directly.
        /// </summary>
        public TSJTeikyouDataCollection Collection
        {
            get
            {
                if (_Collection == null)
                {
                    _Collection = new TSJTeikyouDataCollection();
                }
                return _Collection;
            }
        }

        /// <summary>
        /// Set only by LoadSession from RequestCtx/AccessID; stays empty otherwise.
        /// </summary>
        public string KinkoAccessID
        {
            get { return _kinkoAccessID; }
            private set { _kinkoAccessID = value; }
        }

        /// <summary>
        /// Reports "0" instead of an empty value when the session had no BoxID or nothing was
        /// loaded.
        /// </summary>
        public string LegalBoxID
        {
            get { return string.IsNullOrEmpty(_boxID) ? "0" : _boxID; }
            private set { _boxID = value; }
        }

        /// <summary>
        /// Same rule as LegalBoxID, reading RequestCtx/BoxNo.
        /// </summary>
        public string LegalBoxNo
        {
            get { return string.IsNullOrEmpty(_boxNo) ? "0" : _boxNo; }
            private set { _boxNo = value; }
        }


        private TSJKenrisyaCollection _KenrisyaCollection;
        private TSJTeikyouDataCollection _Collection;
        private string _kinkoAccessID = string.Empty;
        private string _boxID = string.Empty;
        private string _boxNo = string.Empty;
        /// <summary>
        /// Stays true unless the path-taking constructor received a non-empty work path; while
        /// true, Finish writes nothing back to the session file.
        /// </summary>
        public bool IsNewOpen = true;

        /// <summary>
        /// 引数なしのコンストラクタ
        /// </summary>
        public TSJTeikyouRequestCtx()
        {
            // WorkPath stays empty and IsNewOpen stays true, so this instance loads nothing and
            // Finish does nothing.
            _Collection = new TSJTeikyouDataCollection();
        }

        /// <summary>
        /// 指定したワークパスから情報を読み込む
        /// </summary>
        /// <param name="workpath"></param>
        public TSJTeikyouRequestCtx(string workpath)
        {
            this.WorkPath = workpath;
            _Collection = new TSJTeikyouDataCollection();
            // An empty or null path skips all loading and leaves an empty context.
            if (!string.IsNullOrEmpty(workpath))
            {
                // The session must be read first: it sets the template fields that InitData copies
                // into entries and the obligor name that LoadSikibetuData filters on.
                LoadSession(workpath, "SikibetuSession.xml");
                LoadSikibetuData(workpath, "SikibetuData.xml");
                // Offer forms merge last, so their property and reception values override what the
                // two XML files supplied for matching entries.
                LoadOfferform(Path.Combine(workpath, "ExtSyorui"));
                // Set even when some files were missing or failed to load, because each loader
                // returns early on its own load failure.
                this.IsNewOpen = false;
            }
        }


        /// <summary>
        /// Identification list returned by KinkoUtil; LoadSession searches its SikibetuList/Bukken
        /// nodes by id to fill a missing TokiShikibetsuJoho.
        /// </summary>
        public XmlDocument AllInfoXDoc { get; set; }



        /// <summary>
        /// SikibetuSessionからinit
        /// </summary>
        /// <param name="workpath"></param>
        /// <param name="filename"></param>
        private void LoadSession(string workpath, string filename)
        {
            // Builds the header fields, the names collection and one entry per Bukken node from
            // the session file. If the file cannot be loaded, the method returns with every field
            // at its default.
            string sessionpath = Path.Combine(workpath, filename);
            XmlDocument session = new XmlDocument();
            // A null resolver keeps the parser from fetching external DTDs or entities referenced
            // by the file.
            session.XmlResolver = null;
            try
            {
                session.Load(sessionpath);
            }
            catch
            {
                return;
            }
            if (session == null)
            {
                return;
            }
            //
            XmlNode root = session.SelectSingleNode("SikibetuSession/Request");
            // RequestCtx sits under SikibetuSession/Request; every header read below is relative
            // to it.
            XmlNode reqctx = root.SelectSingleNode("RequestCtx");
            try
            {
                // Errors inside this block are swallowed, so a failure part way leaves the earlier
                // fields set and the later ones at their defaults.
                this.LegalBoxID = GetNodeValue(reqctx, "BoxID");
                this.LegalBoxNo = GetNodeValue(reqctx, "BoxNo");
                this.KinkoAccessID = GetNodeValue(reqctx, "AccessID");
                // Directory and file names come from the session itself; a null result is replaced
                // by an empty document so later XPath lookups find nothing instead of failing.
                this.AllInfoXDoc = KinkoUtil.Instance.LoadSikibetuAllInfo(
                    GetNodeValue(reqctx, "AllInfoDir"),
                    GetNodeValue(reqctx, "AllInfoFile"));
                if (AllInfoXDoc == null)
                {
                    AllInfoXDoc = new XmlDocument();
                }

                //RequestCtx/TemplateInfo
                this.Mokuteki = GetNodeValue(reqctx, "TemplateInfo/Mokuteki");
                this.GimusyaJuusyo = GetNodeValue(reqctx, "TemplateInfo/Gimusya/Juusyo");
                this.GimusyaSimei = GetNodeValue(reqctx, "TemplateInfo/Gimusya/Simei");
                this.GimusyaBirthDate = GetNodeValue(reqctx, "TemplateInfo/Gimusya/BirthDate");
                //RequestCtx/TemplateInfo/KenrisyaSummary
                if (reqctx.SelectNodes("TemplateInfo/KenrisyaSummary").Count == 0)
                {
                    //コレクションを保持
                    foreach (XmlNode kenrisyanode
                        in reqctx.SelectNodes("TemplateInfo/KenrisyaCollection/Kenrisya"))
                    {
                        // Names come from each Kenrisya/Simei only when no KenrisyaSummary element
                        // exists; a Kenrisya without Simei adds an empty name.
                        if (_KenrisyaCollection == null)
                        {
                            _KenrisyaCollection = new TSJKenrisyaCollection();
                        }
                        _KenrisyaCollection.Add(GetNodeValue(kenrisyanode, "Simei"));
                    }
                }
                else
                {
                    //読点で区切って保持
                    string tmp = reqctx.SelectNodes("TemplateInfo/KenrisyaSummary")[0].InnerText;
                    //カンマを読点に
                    tmp = tmp.Replace(",", "、");
                    // Splits the summary on the Japanese comma after commas were converted, e.g.
                    // "A,B、C" becomes "A、B、C" and adds A, B and C in that order. An empty summary
                    // adds one empty name, and a trailing separator adds an empty last name.
                    while (true)
                    {
                        if (_KenrisyaCollection == null)
                        {
                            _KenrisyaCollection = new TSJKenrisyaCollection();
                        }
                        if (!tmp.Contains("、"))
                        {
                            _KenrisyaCollection.Add(tmp);
                            break;
                        }
                        else
                        {
                            string name = tmp.Substring(0, tmp.IndexOf("、"));
                            tmp = tmp.Substring(tmp.IndexOf("、") + 1);
                            _KenrisyaCollection.Add(name);
                        }
                    }
                }

            }
            catch
            {
            }

            //識別閲覧オブジェクトの初期化
            //入力情報データの読み込み
            //[RequestCtx/TemplateInfo/Bukken]
            foreach (XmlNode bukken
                in reqctx.SelectNodes("TemplateInfo/BukkenCollection/Bukken"))
            {
                // グローバルの情報の登録
                TSJTeikyouData obj = new TSJTeikyouData();
                // InitData runs before the Bukken fields are read, so each entry starts with the
                // template fields and the names summary collected above.
                InitData(obj);
                //    /Syubetu 物件種別
                obj.BukkenSyubetu = GetNodeValue(bukken, "Syubetu");
                //    /Syozai 所在
                obj.Syozai = GetNodeValue(bukken, "Syozai");
                //    /Tiban 地番
                obj.Tiban = GetNodeValue(bukken, "Tiban");
                //    /HdoBangou 不動産番号
                obj.HdoBangou = GetNodeValue(bukken, "HdoBangou");
                // With no location but a real-estate number, the entry is marked as identified by
                // number; otherwise BukkenKind keeps the default of TSJTeikyouData.
                if (string.IsNullOrEmpty(obj.Syozai)
                    && !string.IsNullOrEmpty(obj.HdoBangou))
                {
                    obj.BukkenKind = "不動産番号";
                }
                //    /YoshiKubun
                obj.UketukeKubun = GetNodeValue(bukken, "YoshiKubun");
                // A missing section defaults to 甲区.
                if (string.IsNullOrEmpty(obj.UketukeKubun))
                {
                    obj.UketukeKubun = "甲区";
                }
                //    /UketukeDate YYYY年MM月DD日
                string uketukedate = GetNodeValue(bukken, "UketukeDate");
                // Only values containing 年 are parsed: full-width digits are made half-width, the
                // ja-JP culture reads the date, and the result is rewritten as eight digits in
                // yyyyMMdd form. If parsing fails, the original text is kept unchanged.
                if (!string.IsNullOrEmpty(uketukedate)
                    && uketukedate.Contains("年"))
                {
                    try
                    {
                        System.Globalization.CultureInfo culi = new System.Globalization.CultureInfo("ja-JP");
                        //全角を半角にして解析
                        System.DateTime objDateTime
                            = System.DateTime.Parse(StringUtility.ZenkakuToHankaku(uketukedate), culi, System.Globalization.DateTimeStyles.AssumeLocal);
                        //シンプルな文になおす
                        uketukedate = objDateTime.ToString("yyyyMMdd");
                    }
                    catch
                    {
                    }
                }
                obj.UketukeDate = uketukedate;
                //    /UketukeHonban
                obj.UketukeHonban = GetNodeValue(bukken, "UketukeHonban");
                //    /UketukeEdaban
                obj.UketukeEdaban = GetNodeValue(bukken, "UketukeEdaban");
                //    /DoujuniFugo
                obj.UketukeDoujuniHugou = GetNodeValue(bukken, "DoujuniFugo");

                //    /JuniBango
                obj.UketukeJuniBangou = GetNodeValue(bukken, "JuniBango");
                // A ranking number present marks the reception type as 順位番号; without one,
                // UketukeSyubetu keeps its default.
                if (!string.IsNullOrEmpty(obj.UketukeJuniBangou))
                {
                    obj.UketukeSyubetu = "順位番号";
                }
                //    /TokiShikibetsuJoho
                obj.InitializedTokiShikibetsuJoho = GetNodeValue(bukken, "TokiShikibetsuJoho");
                // When the session lacks the identification text, the Bukken's targetId attribute
                // is matched against the id attribute of each SikibetuList/Bukken in AllInfoXDoc,
                // and the first match supplies it. Any failure leaves the value empty.
                if (string.IsNullOrEmpty(obj.InitializedTokiShikibetsuJoho))
                {
                    //targetId属性から識別情報を探してくる
                    try
                    {
                        string idref = GetNodeAttributeValue(bukken, ".", "targetId");
                        if (!string.IsNullOrEmpty(idref))
                        {
                            foreach (XmlNode nd
                                in AllInfoXDoc.SelectNodes("SikibetuList/Bukken"))
                            {
                                string id = GetNodeAttributeValue(nd, ".", "id");
                                if (idref.Equals(id))
                                {
                                    //復号化後の識別情報
                                    obj.InitializedTokiShikibetsuJoho
                                        = GetNodeValue(nd, "TokiShikibetsuJoho");
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                //
                bool b = false;
                // An entry with identification text is skipped when one already in the list has
                // the same real-estate number, section and text; entries without that text are
                // always added, so their duplicates are kept.
                if (!string.IsNullOrEmpty(obj.InitializedTokiShikibetsuJoho))
                {
                    foreach (TSJTeikyouData teikyoudata
                        in _Collection.GetList())
                    {
                        if (!string.IsNullOrEmpty(teikyoudata.InitializedTokiShikibetsuJoho)
                            && teikyoudata.HdoBangou.Equals(obj.HdoBangou)
                            && teikyoudata.UketukeKubun.Equals(obj.UketukeKubun)
                            && teikyoudata.InitializedTokiShikibetsuJoho.Equals(obj.InitializedTokiShikibetsuJoho))
                        {
                            b = true;
                            break;
                        }
                    }
                }
                if (!b)
                {
                    _Collection.Add(obj);
                }
            }

        }
        /// <summary>
        /// Reads saved entries from SikibetuData.xml and merges them into the list built by
        /// LoadSession. A file that fails to load leaves the list unchanged.
        /// </summary>
        private void LoadSikibetuData(string workpath, string filename)
        {
            string sessionpath = Path.Combine(workpath, filename);
            XmlDocument session = new XmlDocument();
            session.XmlResolver = null;
            try
            {
                session.Load(sessionpath);
            }
            catch
            {
                return;
            }
            //
            foreach (XmlNode sikibetu
                in session.SelectNodes("SikibetuData/Sikibetu"))
            {
                //入力データ
                TSJTeikyouData obj = new TSJTeikyouData();
                // The template fields set by InitData are overwritten below by the values stored
                // with this entry.
                InitData(obj);
                //
                obj.Mokuteki = GetNodeValue(sikibetu, "Data/Mokuteki");
                //
                obj.GimusyaSimei = GetNodeValue(sikibetu, "Data/Gimusya/Simei");
                obj.GimusyaJuusyo = GetNodeValue(sikibetu, "Data/Gimusya/Juusyo");
                obj.GimusyaBirthDate = GetNodeValue(sikibetu, "Data/Gimusya/BirthDate");
                //権利者のまとめ
                obj.KenrisyaSummaryStr = GetNodeValue(sikibetu, "Data/KenrisyaSummaryStr").Replace("、", ",");

                //
                obj.BukkenSyubetu = GetNodeValue(sikibetu, "Data/Bukken/Syubetu");
                obj.BukkenKind = GetNodeValue(sikibetu, "Data/Bukken/Kind");
                obj.Syozai = GetNodeValue(sikibetu, "Data/Bukken/Syozai");
                obj.Tiban = GetNodeValue(sikibetu, "Data/Bukken/Tiban");
                obj.HdoBangou = GetNodeValue(sikibetu, "Data/Bukken/HdoBangou");
                //
                obj.UketukeKubun = GetNodeValue(sikibetu, "Data/Uketuke/Kubun");
                obj.UketukeSyubetu = GetNodeValue(sikibetu, "Data/Uketuke/Syubetu");
                obj.UketukeHonban = GetNodeValue(sikibetu, "Data/Uketuke/Honban");
                obj.UketukeEdaban = GetNodeValue(sikibetu, "Data/Uketuke/Edaban");
                obj.UketukeDoujuniHugou = GetNodeValue(sikibetu, "Data/Uketuke/DoujuniHugou");
                obj.UketukeJuniBangou = GetNodeValue(sikibetu, "Data/Uketuke/JuniBangou");
                obj.UketukeDate = GetNodeValue(sikibetu, "Data/Uketuke/UketukeDate");
                //

                try
                {
                    //識別情報処理状態情報
                    obj.TSJHashValue = GetNodeValue(sikibetu, "Info/TSJHash");
                    // The algorithm is the algorizm attribute on Info/TSJHash;
                    // GetNodeAttributeValue gives an empty string if the element or the attribute
                    // is missing.
                    obj.TSJHashAlgorizm = GetNodeAttributeValue(sikibetu, "Info/TSJHash", "algorizm");
                    obj.ExtCreateDate = GetNodeValue(sikibetu, "Info/ExtCreateDate");
                    obj.SignedDate = GetNodeValue(sikibetu, "Info/SignedDate");
                    obj.ExtFile = GetNodeValue(sikibetu, "Info/ExtFile");
                    obj.ModDate = GetNodeValue(sikibetu, "Info/ModDate");
                    obj.LglIdentify = GetNodeValue(sikibetu, "Info/LglIdentify");
                }
                catch
                {
                }
                //情報が同じものがあればその分に付け加える
                bool bfind = false;
                // Only the first entry that SikibetuUtil.IsCompareSikibetu matches is updated.
                // Property and reception fields are copied only if that entry is not yet marked
                // IsCreated, while the processing-state fields from Info are always copied.
                foreach (TSJTeikyouData target in _Collection.GetList())
                {
                    if (SikibetuUtil.IsCompareSikibetu(target, obj))
                    {
                        //
                        if (!target.IsCreated)
                        {
                            target.BukkenKind = obj.BukkenKind;
                            target.BukkenSyubetu = obj.BukkenSyubetu;
                            target.Syozai = obj.Syozai;
                            target.Tiban = obj.Tiban;
                            target.HdoBangou = obj.HdoBangou;
                            target.UketukeKubun = obj.UketukeKubun;
                            target.UketukeSyubetu = obj.UketukeSyubetu;
                            target.UketukeHonban = obj.UketukeHonban;
                            target.UketukeEdaban = obj.UketukeEdaban;
                            target.UketukeDoujuniHugou = obj.UketukeDoujuniHugou;
                            target.UketukeJuniBangou = obj.UketukeJuniBangou;
                            target.UketukeDate = obj.UketukeDate;
                            target.CryptSikibetu = obj.CryptSikibetu;
                        }
                        target.TSJHashValue = obj.TSJHashValue;
                        target.TSJHashAlgorizm = obj.TSJHashAlgorizm;
                        target.ExtCreateDate = obj.ExtCreateDate;
                        target.SignedDate = obj.SignedDate;
                        target.ExtFile = obj.ExtFile;
                        target.ModDate = obj.ModDate;
                        target.LglIdentify = obj.LglIdentify;
                        bfind = true;
                        break;
                    }
                }
                //識別情報が見つからなければ、とりあえず追加する
                if (!bfind)
                {
                    //義務者名で判定する
                    if (SikibetuUtil.IsCompareStrInGaiji(this.GimusyaSimei, obj.GimusyaSimei))
                    {
                        _Collection.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// 指定したパスのノードのテキストを取得する
        /// </summary>
        /// <param name="node"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        private string GetNodeValue(XmlNode node, string xpath)
        {
            // Returns the inner text of the first node matching xpath under node. It gives an
            // empty string when node is null, the path matches nothing or the lookup throws, so to
            // callers a missing element looks the same as an empty one.
            string value = string.Empty;
            try
            {
                value = node.SelectSingleNode(xpath).InnerText;
            }
            catch
            {
                value = string.Empty;
            }
            return value;
        }

        /// <summary>
        /// 指定したパスのノードの属性値を取得する
        /// </summary>
        /// <param name="node"></param>
        /// <param name="xpath"></param>
        /// <param name="attrname"></param>
        /// <returns></returns>
        private string GetNodeAttributeValue(XmlNode node, string xpath, string attrname)
        {
            // Passing "." as xpath reads the attribute from node itself. A missing node, a missing
            // attribute (GetNamedItem gives null) or any exception yields an empty string.
            string value = string.Empty;
            try
            {
                XmlNode target = node.SelectSingleNode(xpath);
                if (target != null)
                {
                    value = target.Attributes.GetNamedItem(attrname).InnerText;
                }
            }
            catch
            {
                value = string.Empty;
            }
            return value;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="extpath"></param>
        private void LoadOfferform(string extpath)
        {
            // Returns quietly when the ExtSyorui folder does not exist.
            if (!Directory.Exists(extpath))
            {
                return;
            }
            // Every file whose name starts with offerform_ is loaded through
            // SikibetuUtil.LoadOfferform.
            string[] filelist = Directory.GetFiles(extpath, "offerform_*");
            foreach (string xfile in filelist)
            {
                //内部オブジェクトに識別オブジェクト名で見つからない時だけtrue
                bool check = true;
                TSJTeikyouData objReal = SikibetuUtil.LoadOfferform(Path.Combine(extpath, Path.GetFileName(xfile)));
                foreach (TSJTeikyouData target in _Collection.GetList())
                {
                    // The first matching entry takes the offer form's property, reception, work
                    // path, encryption, creation date and ExtFile values and is marked IsCreated;
                    // later entries are not checked for that form.
                    if (SikibetuUtil.IsCompareSikibetu(target, objReal))
                    {
                        //Session側の情報にマージする
                        target.BukkenKind = objReal.BukkenKind;
                        target.BukkenSyubetu = objReal.BukkenSyubetu;
                        target.Syozai = objReal.Syozai;
                        target.Tiban = objReal.Tiban;
                        target.HdoBangou = objReal.HdoBangou;
                        target.UketukeDate = objReal.UketukeDate;
                        target.UketukeDoujuniHugou = objReal.UketukeDoujuniHugou;
                        target.UketukeEdaban = objReal.UketukeEdaban;
                        target.UketukeHonban = objReal.UketukeHonban;
                        target.UketukeJuniBangou = objReal.UketukeJuniBangou;
                        target.UketukeKubun = objReal.UketukeKubun;
                        target.UketukeSyubetu = objReal.UketukeSyubetu;
                        target.WorkPath = objReal.WorkPath;
                        target.CryptSikibetu = objReal.CryptSikibetu;
                        target.SakuseiNengappi = objReal.SakuseiNengappi;
                        target.IsCreated = true;
                        target.ExtFile = objReal.ExtFile;

                        check = false;
                        break;
                    }
                }
                // A form that matched nothing is appended unless the loader returned null.
                if (check)
                {
                    //作っていないのでとりあえず追加する
                    if (objReal != null)
                    {
                        _Collection.Add(objReal);
                    }
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="data"></param>
        private void InitData(TSJTeikyouData data)
        {
            // Copies the context-wide values into one entry: template fields, the names summary
            // from KenrisyaCollection, the work path and the ExtSyorui folder under it. Because it
            // reads the current field values, it must run after LoadSession has filled them.
            data.Mokuteki = this.Mokuteki;
            data.GimusyaJuusyo = this.GimusyaJuusyo;
            data.GimusyaSimei = this.GimusyaSimei;
            data.GimusyaBirthDate = this.GimusyaBirthDate;
            data.KenrisyaSummaryStr = this.KenrisyaCollection.GetSummaryStr();
            data.WorkPath = this.WorkPath;
            data.ExtWorkPath = System.IO.Path.Combine(this.WorkPath, "ExtSyorui");
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="SyoriList"></param>
        public void Finish(List<TSJTeikyouData> SyoriList)
        {
            // Delegates to CreateResultSession, which writes the Result section into the session
            // file.
            CreateResultSession(SyoriList);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="SyoriList"></param>
        private void CreateResultSession(List<TSJTeikyouData> SyoriList)
        {
            //コピーのワーク情報を作成しない場合は処理しない
            if (IsNewOpen)
            {
                return;
            }

            //本来処理の情報とをマージしてsessionを作成する
            string sessionpath = Path.Combine(WorkPath, "SikibetuSession.xml");
            XmlDocument session = new XmlDocument();
            session.XmlResolver = null;
            session.PreserveWhitespace = true;
            try
            {
                // A missing session file ends the method without writing anything.
                if (File.Exists(sessionpath))
                    session.Load(sessionpath);
                else
                    return;
            }
            catch
            {
            }
            if (session == null)
            {
                return;
            }

            //
            XmlNode root = session.SelectSingleNode("SikibetuSession");
            // Any earlier Result element is removed first, so a repeated call replaces the
            // previous Result rather than adding a second one.
            if (root.SelectSingleNode("Result") != null)
                root.RemoveChild(root.SelectSingleNode("Result"));

            XmlNode result = root.AppendChild(session.CreateElement("Result"));
            // State is written as 1 on the new Result element.
            SetNodeDataValue(session, result, new NVPare() { Name = "State", Value = "1" }, null);

            XmlNode resultctx = result.AppendChild(session.CreateElement("ResultCtx"));
            XmlNode ext = resultctx.AppendChild(session.CreateElement("ExtResult"));

            //結果ファイルの出力 オファーの場合は削除
            foreach (TSJTeikyouData item in Collection.GetList())
            {
                if (!string.IsNullOrEmpty(item.NewExtFile))
                {
                    string temp = string.Empty;
                    temp = item.ExtFile;
                    temp = temp.Replace(".xml", "");
                    temp = temp + "　" + item.GimusyaSimei;

                    // bForce is true, so each call appends a new ExtFile element rather than
                    // rewriting an existing one.
                    SetNodeDataValueImpl(session, ext, new NVPare() { Name = "ExtFile",Value= item.ExtFile },
                        new NVPare[3] { new NVPare(){Name = "Mode", Value = "Append"},
                                       new NVPare(){Name = "Path", Value = ""},
                                       new NVPare(){Name = "VName",Value = temp} }, true);
                }
                // An entry with OldExtFile set gets a separate ExtFile element with Mode Remove
                // and empty Path and VName.
                if (!string.IsNullOrEmpty(item.OldExtFile))
                {
                    SetNodeDataValueImpl(session, ext, new NVPare() { Name = "ExtFile", Value = item.OldExtFile },
                        new NVPare[3] { new NVPare(){Name = "Mode", Value = "Remove"},
                                       new NVPare(){Name = "Path", Value = ""},
                                       new NVPare(){Name = "VName", Value = ""}}, true);
                }
            }
            {
                // TempInfo repeats the template values; empty values are not written, because
                // SetNodeDataValue creates nothing for an empty value.
                XmlNode temp = resultctx.AppendChild(session.CreateElement("TempInfo"));
                //
                try
                {
                    SetNodeDataValue(session, temp, new NVPare() { Name = "Mokuteki", Value = this.Mokuteki }, null);
                    SetNodeDataValue(session, temp, new NVPare() { Name = "Gimusya/Juusyo", Value = this.GimusyaJuusyo }, null);
                    SetNodeDataValue(session, temp, new NVPare() { Name = "Gimusya/Simei", Value = this.GimusyaSimei }, null);
                    SetNodeDataValue(session, temp, new NVPare() { Name = "Gimusya/BirthDate", Value = this.GimusyaBirthDate }, null);
                    SetNodeDataValue(session, temp, new NVPare() { Name = "KenrisyaSummary", Value = this.KenrisyaCollection.GetSummaryStr() }, null);
                }
                catch
                {
                }
                //
                session.Save(sessionpath);
            }
        }



        /// <summary>
        /// requestdataの作成用xmlの作成
        /// </summary>
        /// <param name="item"></param>
        public void CreateSikibetuDataXMLImpl(TSJTeikyouData item)
        {
            // Clears the location fields that do not belong to the item's kind, changing the
            // caller's object: 所在 keeps Syozai and Tiban and drops the real-estate number, while
            // any other kind keeps only the number.
            if (item.BukkenKind == "所在")
            {
                //不動産番号はからに
                item.HdoBangou = string.Empty;
            }
            else
            {
                //所在地番はからに
                item.Syozai = string.Empty;
                item.Tiban = string.Empty;
            }

            XmlDocument sikibetudata = new XmlDocument();
            sikibetudata.XmlResolver = null;
            sikibetudata.PreserveWhitespace = true;

            // The file lives under the item's own WorkPath, not under this context's.
            string datapath = Path.Combine(item.WorkPath, "SikibetuData.xml");

            try
            {
                // When the file is absent, the created element is not attached to the document;
                // the root is appended below instead.
                if (File.Exists(datapath))
                    sikibetudata.Load(datapath);
                else
                    sikibetudata.CreateElement("SikibetuData");
            }
            catch
            {
            }
            if (sikibetudata == null)
            {
                return;
            }
            // 
            //比較の情報からルートが存在するか取得し、存在しなければ作る
            XmlNode root = sikibetudata.SelectSingleNode("SikibetuData");
            // Load errors are swallowed and leave an empty document, which gets a new root here.
            if (root == null)
                root = sikibetudata.AppendChild(sikibetudata.CreateElement("SikibetuData"));
            // The loop leaves sikibetu on the first matching child, or null when none matches.
            XmlNode sikibetu = root.FirstChild;
            XmlNode datanode = null;
            XmlNode info = null;
            for (; sikibetu != null; sikibetu = sikibetu.NextSibling)
            {
                //LglIdentifyが等しければそのノードを対象にする
                if (!string.IsNullOrEmpty(item.LglIdentify)
                    && item.LglIdentify == GetNodeValue(sikibetu, "Info/LglIdentify"))
                {
                    // A stored LglIdentify equal to the item's decides the match at once, without
                    // comparing other fields.
                    break;
                }

                //ルートにある下の識別情報ノードで繰り返す
                bool judge = false;
                // Each kind compares purpose, obligor, property type and its own location fields.
                // Any other kind never matches, so a new node is added.
                switch (item.BukkenKind.ToLower())
                {
                    case "所在":
                        if (SikibetuUtil.IsCompareStrInGaiji(item.Mokuteki, GetNodeValue(sikibetu, "Data/Mokuteki"))
                            && SikibetuUtil.IsCompareStrInGaiji(item.GimusyaSimei, GetNodeValue(sikibetu, "Data/Gimusya/Simei"))
                            && SikibetuUtil.IsCompareStrInGaiji(item.BukkenSyubetu, GetNodeValue(sikibetu, "Data/Bukken/Syubetu"))
                            && SikibetuUtil.IsCompareStrInGaiji(item.Syozai, GetNodeValue(sikibetu, "Data/Bukken/Syozai"))
                            && SikibetuUtil.IsCompareStrInGaiji(item.Tiban, GetNodeValue(sikibetu, "Data/Bukken/Tiban")))
                        {
                            judge = true;
                        }
                        break;
                    case "不動産番号":
                        if (SikibetuUtil.IsCompareStrInGaiji(item.Mokuteki, GetNodeValue(sikibetu, "Data/Mokuteki"))
                            && SikibetuUtil.IsCompareStrInGaiji(item.GimusyaSimei, GetNodeValue(sikibetu, "Data/Gimusya/Simei"))
                            && SikibetuUtil.IsCompareStrInGaiji(item.BukkenSyubetu, GetNodeValue(sikibetu, "Data/Bukken/Syubetu"))
                            && SikibetuUtil.IsCompareStrInGaiji(item.HdoBangou, GetNodeValue(sikibetu, "Data/Bukken/HdoBangou")))
                        {
                            judge = true;
                        }
                        break;
                }
                // After the property matches, the reception fields must match too. Reception
                // numbers are compared as Honban.Edaban.DoujuniHugou, e.g. Honban 12, an empty
                // Edaban and DoujuniHugou 3 give "12..3", which must equal the node's string built
                // the same way; for 順位番号 the ranking numbers must be equal and non-empty. Any
                // other UketukeSyubetu never matches.
                if (judge)
                {
                    //受付番号か順位番号のあるほうを検索
                    string uketukedata1
                        = item.UketukeHonban + "." + item.UketukeEdaban + "." + item.UketukeDoujuniHugou;
                    string uketukedata2 = item.UketukeJuniBangou;

                    string uketukedata3
                        = GetNodeValue(sikibetu, "Data/Uketuke/Honban") + "."
                        + GetNodeValue(sikibetu, "Data/Uketuke/Edaban") + "."
                        + GetNodeValue(sikibetu, "Data/Uketuke/DoujuniHugou");
                    string uketukedata4 = GetNodeValue(sikibetu, "Data/Uketuke/JuniBangou");

                    if (item.UketukeSyubetu == "受付番号" && !string.IsNullOrEmpty(uketukedata1) )
                    {
                        if (uketukedata1 == uketukedata3)
                        {
                            break;
                        }
                    }
                    else if (item.UketukeSyubetu == "順位番号"　&& !string.IsNullOrEmpty(uketukedata2) && uketukedata2 == uketukedata4)
                    {
                        break;
                    }
                }
            }
            // With no match, a new Sikibetu with Data and Info children is appended, unless the
            // item is disabled.
            if (sikibetu == null)
            {
                if (!item.Disabled)
                {
                    sikibetu = root.AppendChild(sikibetudata.CreateElement("Sikibetu"));
                    datanode = sikibetu.AppendChild(sikibetudata.CreateElement("Data"));
                    info = sikibetu.AppendChild(sikibetudata.CreateElement("Info"));
                }
            }
            else
            {
                //現状のものを変更するのでそのまま変更する
                datanode = sikibetu.SelectSingleNode("Data");
                info = sikibetu.SelectSingleNode("Info");
            }

            // A disabled item removes its matched node; with no match, the removal throws on the
            // null node and the exception is swallowed, so the file is saved without that change.
            if (item.Disabled)
            {
                try
                {
                    root.RemoveChild(sikibetu);
                }
                catch
                {
                }
            }
            else
            {
                //識別用IDがなければ作成する
                if (string.IsNullOrEmpty(item.LglIdentify))
                {
                    // A new identifier is the current time as yyyyMMddHHmmss from
                    // SikibetuUtil.GetGlobalDateTime, followed by Syozai, Tiban and HdoBangou
                    // joined with slashes. After the clearing above one side is empty, e.g. Syozai
                    // X and Tiban 5 give "<time>/X/5/".
                    item.LglIdentify
                        = SikibetuUtil.GetGlobalDateTime(DateTime.Now, "yyyyMMddHHmmss")
                        + "/" + item.Syozai + "/" + item.Tiban + "/" + item.HdoBangou;
                }

                // Template and obligor values come from this context, not from the item; an empty
                // one blanks an existing element but creates none.
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Mokuteki", Value = this.Mokuteki }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Gimusya/Simei", Value = this.GimusyaSimei }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Gimusya/Juusyo", Value = this.GimusyaJuusyo }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Gimusya/BirthDate", Value = this.GimusyaBirthDate }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "KenrisyaSummaryStr", Value = this.KenrisyaCollection.GetSummaryStr() }, null);
                //
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Bukken/Syubetu", Value = item.BukkenSyubetu }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Bukken/Kind", Value = item.BukkenKind}, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Bukken/Syubetu", Value = item.BukkenSyubetu }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Bukken/Syozai", Value = item.Syozai }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Bukken/Tiban", Value = item.Tiban }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Bukken/HdoBangou", Value = item.HdoBangou }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Uketuke/Kubun", Value = item.UketukeKubun }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Uketuke/Syubetu", Value = item.UketukeSyubetu }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Uketuke/Honban", Value = item.UketukeHonban }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Uketuke/Edaban", Value = item.UketukeEdaban }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Uketuke/DoujuniHugou", Value = item.UketukeDoujuniHugou }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Uketuke/JuniBangou", Value = item.UketukeJuniBangou }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "Uketuke/UketukeDate", Value = item.UketukeDate }, null);
                SetNodeDataValue(sikibetudata, datanode, new NVPare() { Name = "CryptSikibetu", Value = item.CryptSikibetu }, null);
                //
                SetNodeDataValue(sikibetudata, info, new NVPare() { Name = "TSJHash", Value = item.TSJHashValue }, new NVPare[1]{ new NVPare() { Name = "algorizm", Value = item.TSJHashAlgorizm} });
                SetNodeDataValue(sikibetudata, info, new NVPare() { Name = "ExtCreateDate", Value = item.ExtCreateDate }, null);
                SetNodeDataValue(sikibetudata, info, new NVPare() { Name = "SignedDate", Value = item.SignedDate }, null);
                SetNodeDataValue(sikibetudata, info, new NVPare() { Name = "ExtFile", Value = item.ExtFile }, null);
                SetNodeDataValue(sikibetudata, info, new NVPare() { Name = "ModDate", Value = item.ModDate }, null);
                SetNodeDataValue(sikibetudata, info, new NVPare() { Name = "LglIdentify", Value = item.LglIdentify }, null);
            }

            //保存
            sikibetudata.Save(datapath);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="node"></param>
        /// <param name="nodeinfo"></param>
        private void SetNodeDataValue(XmlDocument doc, XmlNode node, NVPare nodeinfo, NVPare[] attrsinfo)
        {
            // Non-forcing form: an element already at the path is rewritten instead of duplicated.
            SetNodeDataValueImpl(doc, node, nodeinfo, attrsinfo, false);
        }

        /// <summary>
        /// Writes nodeinfo.Value at the relative path nodeinfo.Name under node, then sets attrsinfo
        /// on the element that received the value.
        /// </summary>
        private void SetNodeDataValueImpl(XmlDocument doc, XmlNode node, NVPare nodeinfo, NVPare[] attrsinfo, bool bForce)
        {
            //
            string NodeName = nodeinfo.Name;
            string sText = nodeinfo.Value;
            //
            if (string.IsNullOrEmpty(sText))
            {
                // An empty value only blanks the first existing element at the path; nothing is
                // created and attributes are left as they are.
                if (node.SelectSingleNode(NodeName) != null)
                    node.SelectSingleNode(NodeName).InnerText = string.Empty;
                return;
            }
            //
            XmlNode resultnode = null;
            // Walks the path one segment at a time, reusing the first existing child of each name
            // and creating missing ones, e.g. Gimusya/Simei on an empty Data creates Gimusya, then
            // Simei inside it. With bForce the last segment is always a new element, while earlier
            // segments are still reused.
            if (bForce || node.SelectSingleNode(NodeName) == null)
            {
                resultnode = node;
                while (!string.IsNullOrEmpty(NodeName))
                {
                    //パスの先頭のタグを取り出す
                    string tagname = string.Empty;
                    if (NodeName.Contains("/"))
                    {
                        tagname = NodeName.Substring(0, NodeName.IndexOf("/"));
                        NodeName = NodeName.Substring(NodeName.IndexOf("/") + 1);
                    }
                    else
                    {
                        tagname = NodeName;
                        NodeName = string.Empty;
                    }
                    //
                    if (!string.IsNullOrEmpty(tagname))
                    {
                        //タグで一個強制的に作るときはつくる
                        if (bForce && string.IsNullOrEmpty(NodeName))
                        {
                            resultnode = resultnode.AppendChild(doc.CreateElement(tagname));
                        }
                        else
                        {
                            if (resultnode.SelectSingleNode(tagname) == null)
                            {
                                resultnode = resultnode.AppendChild(doc.CreateElement(tagname));
                            }
                            else
                            {
                                resultnode = resultnode.SelectSingleNode(tagname);
                            }
                        }
                    }
                }
                resultnode.InnerText = sText;
            }
            else
            {
                //存在するだけ書き換えるだけ
                resultnode = node.SelectSingleNode(NodeName);
                // The element already exists here, so its text is replaced in place.
                resultnode.InnerText = sText;
            }
            //
            if (resultnode != null && attrsinfo != null)
            {
                // Each attribute updates one already present with the same name, or is appended if
                // none exists.
                foreach (NVPare attrinfo in attrsinfo)
                {
                    XmlAttribute attr = doc.CreateAttribute(attrinfo.Name);
                    attr.InnerText = attrinfo.Value;
                    //
                    bool bfound = false;
                    foreach (XmlAttribute item in resultnode.Attributes)
                    {
                        if (item.Name == attr.Name)
                        {
                            item.InnerText = attr.Value;
                            bfound = true;
                            break;
                        }
                    }
                    if (!bfound)
                    {
                        resultnode.Attributes.Append(attr);
                    }
                }
            }
        }

        /// <summary>
        /// 対象となる識別情報の消し込み処理
        /// </summary>
        /// <param name="item"></param>
        public void DeleteSikibetuDataXMLImpl(TSJTeikyouData item)
        {
            // Removes the first Sikibetu whose purpose, obligor name, property type, Syozai and
            // Tiban match the item under IsCompareStrInGaiji; real-estate number, reception
            // numbers and LglIdentify are not compared.
            XmlDocument sikibetudata = new XmlDocument();
            sikibetudata.XmlResolver = null;

            string datapath = Path.Combine(item.WorkPath, "SikibetuData.xml");


            try
            {
                if (File.Exists(datapath))
                    sikibetudata.Load(datapath);
                else
                    sikibetudata.CreateElement("SikibetuData");
            }
            catch
            {
            }
            if (sikibetudata == null)
            {
                return;
            }
            // 
            //比較の情報からルートが存在するか取得し、存在しなければ作る
            XmlNode root = sikibetudata.SelectSingleNode("SikibetuData");
            if (root == null)
            {
                root = sikibetudata.AppendChild(sikibetudata.CreateElement("SikibetuData"));
            }

            XmlNode sikibetu = root.FirstChild;

            for (; sikibetu != null; sikibetu = sikibetu.NextSibling)
            {
                if (SikibetuUtil.IsCompareStrInGaiji(item.Mokuteki, GetNodeValue(sikibetu, "Data/Mokuteki"))
                    && SikibetuUtil.IsCompareStrInGaiji(item.GimusyaSimei, GetNodeValue(sikibetu, "Data/Gimusya/Simei"))
                    && SikibetuUtil.IsCompareStrInGaiji(item.BukkenSyubetu, GetNodeValue(sikibetu, "Data/Bukken/Syubetu"))
                    && SikibetuUtil.IsCompareStrInGaiji(item.Syozai, GetNodeValue(sikibetu, "Data/Bukken/Syozai"))
                    && SikibetuUtil.IsCompareStrInGaiji(item.Tiban, GetNodeValue(sikibetu, "Data/Bukken/Tiban")))
                {
                    break;
                }
            }
            // With no match, including when the file is absent, the method returns without saving.
            if (sikibetu == null)
            {
                return;
            }
            root.RemoveChild(sikibetu);

            //保存
            sikibetudata.Save(datapath);
        }


    }
}
