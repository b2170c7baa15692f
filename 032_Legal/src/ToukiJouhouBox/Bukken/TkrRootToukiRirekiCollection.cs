/*
 * Holds a registry history tree that is read from XML, written back to XML and turned into XML
 * commands. A root collection of history entries carries a section flag: true gives "乙区", false
 * gives "甲区". Each entry may hold a provisional entity, a main entity, or both, and each entity
 * holds its contents plus its own nested collection of annex entries, so the tree can nest to any
 * depth. The LoadFrom methods build this tree top-down from the matching elements, and
 * WriteBukkenXml rebuilds the same shape. AddWriteInCommands flattens the tree into "Command"
 * elements ("新規" and "無効") that point at each other through TNGID search expressions. Disable
 * flags set through SetCheck flow down through SetCheckRecurse into contents, person and other
 * lists, and nested annex entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    /// <summary>
    /// 登記インスタンス
    /// </summary>
    public class TkrRootToukiRirekiCollection : TkrToukiRirekiCollection
    {
        /// <summary>
        /// Section flag for the whole tree, fixed at construction. Nested annex collections read it
        /// through their owning entity, so it decides "乙区" or "甲区" in every pathinfo and whether a
        /// joint-collateral element may be written.
        /// </summary>
        private bool _isOtsuku = false;
        /// <summary>
        /// Property data shared by every entry below this root, including nested annex entries,
        /// which reach it by walking back up through their owning entities.
        /// </summary>
        private TkrBukkenData _bknData;
        //  -------------------------------------------------------------------
        public TkrRootToukiRirekiCollection(TkrBukkenData bknData, bool isOtsuku)
        {
            _bknData = bknData;
            _isOtsuku = isOtsuku;
        }
        #region TkrToukiRirekiCollectionの実装
        //  -------------------------------------------------------------------
        public override bool IsOtuku
        {
            get { return _isOtsuku; }
        }
        //  -------------------------------------------------------------------
        public override TkrBukkenData BukkenData
        {
            get { return _bknData; }
        }
        //  -------------------------------------------------------------------
        public override bool IsFuki
        {
            // A root collection is never an annex list, so CreateWriteInPathInfo takes its
            // provisional, main or "従来" branch for entries held here.
            get { return false; }
        }
        //  -------------------------------------------------------------------
        public override TkrToukiEntity OwnerToukiEntity
        {
            // Root entries have no owning entity. In the shown code this value is read only when
            // IsFuki is true, so the null is never dereferenced along that path.
            get { return null; }
        }
        #endregion
    }

    /// <summary>
    /// 登記
    /// </summary>
    public class TkrToukiRireki : ITkrEditableCheckValue
    {
        /// <summary>
        /// Owning collection that supplies the section flag, property data and annex status. Those
        /// properties dereference it without a check, while next and previous navigation return
        /// null when it is absent.
        /// </summary>
        private TkrToukiRirekiCollection _parent;
        /// <summary>
        /// Created lazily by OpenKariTouki. While it is null the entry has no provisional entity,
        /// and that null is what SetCheck and CreateWriteInPathInfo test to choose their cases.
        /// </summary>
        private TkrToukiEntity _kariTouki = null;
        /// <summary>
        /// Created lazily by OpenHonTouki. Whether it is null decides, together with the
        /// provisional entity, which entity SetCheck enables.
        /// </summary>
        private TkrToukiEntity _honTouki = null;

        /// <summary>
        /// Stays null until a non-empty number is read from a "変更順位" element. Callers see null as
        /// an empty array through GetJunniHenkouToukiBangou.
        /// </summary>
        private List<string> _junniHenkouToukiBangou = null;

        /// <summary>
        /// Set from the XML attribute on load or by SetCheck. Only the entry's own flag lives here;
        /// its entities keep their own flags.
        /// </summary>
        private bool _isDisable = false;

        public TkrToukiRireki(TkrToukiRirekiCollection parent)
        {
            _parent = parent;
        }
        //	-----------------------------------------------------------------------
        public bool IsOtuku { get { return _parent.IsOtuku; } }
        //	-----------------------------------------------------------------------
        public TkrBukkenData BukkenData { get { return _parent.BukkenData; } }
        //	-----------------------------------------------------------------------
        public TkrToukiRirekiCollection OwnerCollection
        {
            get { return _parent; }
        }
        //	-----------------------------------------------------------------------
        public bool IsFukiToukiRireki { get { return _parent.IsFuki; } }
        //	-----------------------------------------------------------------------
        public string JunniBangou { get;  set; }
        //	-----------------------------------------------------------------------
        public TkrToukiEntity KariTouki
        {
            get { return _kariTouki; }
        }
        //	-----------------------------------------------------------------------
        public bool HasKariTouki
        {
            get
            {
                if (_kariTouki != null)
                    return true;
                return false;
            }
        }
        //	-----------------------------------------------------------------------
        public TkrToukiEntity OpenKariTouki()
        {
            // Creates the entity only on first use, so later calls return the same instance. If
            // LoadFrom meets two "仮登記" elements, it loads both into one entity instead of
            // replacing the first.
            if (!HasKariTouki)
            {
                _kariTouki = new TkrToukiEntity(this, true);
            }
            return _kariTouki;
        }
        //	-----------------------------------------------------------------------
        public TkrToukiEntity HonTouki
        {
            get { return _honTouki; }
        }
        //	-----------------------------------------------------------------------
        public bool HasHonTouki
        {
            get
            {
                if (_honTouki != null)
                    return true;
                return false;
            }
        }
        //	-----------------------------------------------------------------------
        public TkrToukiEntity OpenHonTouki()
        {
            // Same lazy rule as OpenKariTouki. AddNewFukiToukiRirekiByFukiJunniBangou also calls
            // this when it walks into an entry that has neither entity.
            if (!HasHonTouki)
            {
                _honTouki = new TkrToukiEntity(this, false);
            }
            return _honTouki;
        }
        //	-----------------------------------------------------------------------
        public string[] GetJunniHenkouToukiBangou()
        {
            // Returns a new array every time, including an empty one when nothing was loaded, so
            // callers never get the internal list and never receive null.
            if (_junniHenkouToukiBangou == null)
                return new string[0];
            return _junniHenkouToukiBangou.ToArray(); 
        }

        //  -------------------------------------------------------------------
        public TkrToukiRireki GetNextToukiRireki()
        {
            if (_parent != null)
            {
                // Ordering is kept by the owning collection; this entry only passes itself in to
                // be located there.
                return _parent.GetNextToukiRireki(this);
            }
            return null;
        }

        //  -------------------------------------------------------------------
        public TkrToukiRireki GetPreviousToukiRireki()
        {
            if (_parent != null)
            {
                return _parent.GetPreviousToukiRireki(this);
            }

            return null;
        }
        //	-----------------------------------------------------------------------
        #region XMLデータからの読み込み
        //  -------------------------------------------------------------------
        public void LoadFrom(XElement xTouki)
        {
            // The disable flag is read from the entry element itself before its children are
            // walked.
            _isDisable = XmlUtil.GetDisableAttr(xTouki);

            foreach (XElement xnode in xTouki.Elements())
            {
                //	順位番号
                string val;
                // Children are matched by local name, and any element with an unlisted name is
                // skipped without error.
                switch (xnode.Name.LocalName)
                {
                    case "番号":
                        this.JunniBangou = xnode.Value;
                        break;
                    case "仮登記":
                        this.OpenKariTouki().LoadFrom(xnode);
                        break;
                    case "本登記":
                        this.OpenHonTouki().LoadFrom(xnode);
                        break;
                    case "変更順位":
                        {
                            // Reset on each "変更順位" element, so if there are several, only the last
                            // one counts. Empty numbers are dropped. For example, the children
                            // "3", "" and "5" give ["3","5"], and a list of only empty numbers
                            // leaves the field null.
                            _junniHenkouToukiBangou = null;
                            foreach (XElement xb in xnode.Elements("番号"))
                            {
                                val = xb.Value;
                                if (!string.IsNullOrEmpty(val))
                                {
                                    if (_junniHenkouToukiBangou == null)
                                    {
                                        _junniHenkouToukiBangou = new List<string>();
                                    }
                                    _junniHenkouToukiBangou.Add(val);
                                }
                            }

                        }
                        break;
                }
            }
        }
        #endregion

        #region XMLデータへの書き込み
        //  -------------------------------------------------------------------
        public void AddWriteInCommands(XElement rootElement)
        {
            // The provisional entity is emitted first. The main entity's command then searches for
            // the provisional entity's TNGID, which has already appeared earlier in the command
            // list.
            if (KariTouki != null)
            {
                KariTouki.AddWriteInCommands(rootElement);
            }
            if (HonTouki != null)
            {
                HonTouki.AddWriteInCommands(rootElement);
            }
        }
        //  -------------------------------------------------------------------
        public XElement WriteBukkenXml(XElement rootElement)
        {
            // The number element is always written, even when JunniBangou is null, in which case
            // the element is simply empty.
            var elm = new XElement("番号", this.JunniBangou);

            // A disabled entry marks both the container and its number element. The child entities
            // mark themselves in their own WriteBukkenXml.
            if (IsDisable)
            {
                XmlUtil.SetDisableTrue(rootElement);
                XmlUtil.SetDisableTrue(elm);
            }
            rootElement.Add(new object[]{
                elm
            });
            // Each entity is written only if it exists, under "仮登記" or "本登記", after the number
            // element.
            if (_kariTouki != null)
            {
                rootElement.Add(_kariTouki.WriteBukkenXml(new XElement("仮登記")));
            }
            if (_honTouki != null)
            {
                rootElement.Add(_honTouki.WriteBukkenXml(new XElement("本登記")));
            }
            return rootElement;
        }
        #endregion
        //  -------------------------------------------------------------------
        public void SetCheck(bool disable)
        {
            // The entry's own flag is set first. When disabling, every existing entity below it is
            // disabled recursively.
            this._isDisable = disable;
            if (disable)
            {
                //  無効にしたら、すべてのものを無効にする
                if (_kariTouki != null)
                    _kariTouki.SetCheckRecurse(disable);
                if (_honTouki != null)
                    _honTouki.SetCheckRecurse(disable); 
            }
            else
            {
                // Enabling does not simply clear all flags. It recomputes which entity is the
                // active one from which entities are present.
                if (_kariTouki == null && _honTouki == null)
                {
                    //  何もない場合は何もしない
                }
                else if (_kariTouki != null && _honTouki == null)
                {
                    //  仮登記だけあるなら、それを有効とし処理する
                    _kariTouki.SetCheckRecurse(false);
                }
                else if (_kariTouki == null && _honTouki != null)
                {
                    //  本登記だけあるなら、それを有効とし処理する
                    _honTouki.SetCheckRecurse(false); 
                }
                else if (_kariTouki != null && _honTouki != null)
                {
                    //  ともにあるなら、仮登記を無効、本登記を有効とする
                    _kariTouki.SetCheckRecurse(true);
                    // When both entities exist, enabling leaves the provisional entity disabled
                    // and only the main entity enabled. For example, SetCheck(false) on an entry
                    // with both sets kari=true and hon=false, along with everything beneath each
                    // of them.
                    _honTouki.SetCheckRecurse(false);
                }
            }
        }

        //	-----------------------------------------------------------------------
        #region プロパティ
        //  -------------------------------------------------------------------
        public bool IsDisable { get { return _isDisable; } }
        //  -------------------------------------------------------------------

        #endregion
    }

    /// <summary>
    /// 仮登記ないし本登記のインスタンス
    /// </summary>
    public class TkrToukiEntity : ITkrCheckValue
    {
        /// <summary>
        /// Back-reference to the entry holding this entity. Pathinfo building reads it to find the
        /// sibling provisional entity, the section flag and the annex status.
        /// </summary>
        private TkrToukiRireki _rireki;
        /// <summary>
        /// Fixed at construction. It picks the "仮登記" pathinfo branch for non-annex entries.
        /// </summary>
        private bool _isKariTouki;
        /// <summary>
        /// Created in the constructor and never replaced, so ToukiNaiyou is never null.
        /// </summary>
        private TkrToukiNaiyou _naiyou;
        /// <summary>
        /// Nested annex entries under this entity, also created eagerly. Their own entities can
        /// hold further annex lists, which gives the recursive tree.
        /// </summary>
        private TkrFukiToukiRirekiCollection _fukiList;

        /// <summary>
        /// This entity's own disable flag. It is set from XML on load or pushed down by
        /// SetCheckRecurse.
        /// </summary>
        private bool _isDisable = false;

        //  -------------------------------------------------------------------
        public TkrToukiEntity(TkrToukiRireki rireki, bool bKariTouki)
        {
            _rireki = rireki;
            _isKariTouki = bKariTouki;
            _naiyou = new TkrToukiNaiyou(this);
            _fukiList = new TkrFukiToukiRirekiCollection(this);
        }
        //  -------------------------------------------------------------------
        public TkrToukiRireki ToukiRireki
        {
            get { return _rireki; }
        }
        //  -------------------------------------------------------------------
        public bool IsKariTouki
        {
            get { return _isKariTouki; }
        }
        //  -------------------------------------------------------------------
        public TkrToukiNaiyou ToukiNaiyou
        {
            get{return _naiyou;}
        }
        //  -------------------------------------------------------------------
        public TkrFukiToukiRirekiCollection FukiList
        {
            get { return _fukiList; }
        }
        //	-----------------------------------------------------------------------
        /// <summary>
        /// 特定の付記登記情報を対象にして付記情報を追加する
        /// </summary>
        /// <param name="fukiJunni">順位番号（AのBのC、等、add指示する付記の順位番号）</param>
        /// <param name="bKariTouki">true仮登記エントリ　　false本登記エントリ</param>
        internal TkrToukiEntity AddNewFukiToukiEntityByFukiJunniBangou(string fukiJunni, bool bKariTouki)
        {
            // Walks or builds the annex path through AddNewFukiToukiRirekiByFukiJunniBangou, then
            // opens the requested kind of entity on the new final entry.
            var rireki = this.AddNewFukiToukiRirekiByFukiJunniBangou(fukiJunni);
            if (bKariTouki)
            {
                return rireki.OpenKariTouki();
            }
            return rireki.OpenHonTouki();
        }
        //	-----------------------------------------------------------------------
        internal TkrToukiRireki AddNewFukiToukiRirekiByFukiJunniBangou(string fukiJunni)
        {
           
            TkrToukiEntity tgtEntity = this;
            TkrToukiRireki tgtRireki;

            // The number is split on 'の'. Every segment except the last names an existing or new
            // intermediate annex entry, and the last segment names the new entry. For "1の2の3":
            // find or create "1" under this entity, step into its entity, find or create "2"
            // there, step in again, then add "3".
            string[] fukiJunnis = fukiJunni.Split('の');
            // With no 'の' in the number there is a single segment, so this loop is skipped and the
            // new entry goes straight into this entity's annex list.
            for (int index = 0; index < (fukiJunnis.Length - 1); index++)
            {
                string juIndex = fukiJunnis[index];

                // Intermediate entries are looked up by number and created only when missing, so
                // repeated calls with the same prefix share one branch.
                tgtRireki = tgtEntity.FukiList.FindToukiRirekiByJunniBangou(juIndex);
                if (tgtRireki == null)
                {
                    //  なければ作る
                    tgtRireki = tgtEntity.FukiList.AddNewToukiRireki();
                    tgtRireki.JunniBangou = juIndex;
                }
                //	次のエントリはない場合は本登記を開く
                if (tgtRireki.HasHonTouki)
                {
                    tgtEntity = tgtRireki.HonTouki; 
                }
                else if (tgtRireki.HasKariTouki)
                {
                    tgtEntity = tgtRireki.KariTouki;
                }
                else
                {
                    tgtEntity = tgtRireki.OpenHonTouki();
                }
            }
            // The final segment is always added as a new entry, without first looking for an
            // existing entry with the same number.
            var result = tgtEntity.FukiList.AddNewToukiRireki();
            result.JunniBangou = fukiJunnis[fukiJunnis.Length - 1];
            return result;
        }
        //	-----------------------------------------------------------------------
        /// <summary>
        /// pathinfo の base だけ作る
        /// </summary>
        private XElement CreatePathinfoBase()
        {
            XElement pathInfo = new XElement("pathinfo");
            // The section name comes from the entry's section flag, which traces back up to the
            // root collection.
            string kuPath = _rireki.IsOtuku ? "乙区" : "甲区";
            pathInfo.Add(new XElement("ku", kuPath));
            return pathInfo;
        }

        /// <summary>
        /// Builds a search holding one TNGID value test wrapped in an OR expression. This is the
        /// shape used by both the disable command and the write-in pathinfo to refer to another
        /// entity.
        /// </summary>
        private static XElement CreateSerarchByTNGID(string tngid)
        {
            XElement search = new XElement("sexpr");
            search.SetAttributeValue("op", "val");
            search.Add(new XElement("TNGID", tngid));

            XElement exprel = new XElement("sexpr");
            exprel.SetAttributeValue("op", "OR");
            exprel.Add(search);

            return new XElement("search", exprel);
        }

        /// <summary>
        /// pathinfo は 基本のみ作って無効操作のXMLを作る
        /// </summary>
        private XElement CreateDisableCmdBase()
        {
            // Produces a "無効" command whose search targets this entity's own TNGID. Callers add
            // "data" afterwards when the command should carry particular person or other items.
            XElement cmd = new XElement("Command", new XElement("action", new XElement("name", "無効")));
            var pathInfo = CreatePathinfoBase();
            pathInfo.Add(CreateSerarchByTNGID(this.ToukiNaiyou.TNGID));
            cmd.Add(pathInfo);
            return cmd;
        }

        /// <summary>
        /// 書き込み用 pathinfo を作る
        /// </summary>
        /// <returns></returns>
        private XElement CreateWriteInPathInfo()
        {
            // Chooses the touki kind and search target. An annex entity gives "付記" and searches
            // its owning entity. A non-annex provisional entity gives "仮登記" with no search. A main
            // entity with a provisional sibling gives "本登記" and searches that sibling. A lone main
            // entity gives "従来" with no search.
            XElement pathInfo = CreatePathinfoBase();
            string toukiPath = string.Empty;
            TkrToukiEntity tgtT = null;

            if (_rireki.OwnerCollection.IsFuki)
            {
                //  付記の登記
                toukiPath = "付記";
                tgtT = _rireki.OwnerCollection.OwnerToukiEntity;
            }
            else
            {
                if (IsKariTouki)
                {
                    toukiPath = "仮登記";
                }
                else
                {
                    if (_rireki.HasKariTouki)
                    {
                        toukiPath = "本登記";
                        tgtT = _rireki.KariTouki;
                    }
                    
                    // Reached only for a non-annex main entity. Without a provisional sibling,
                    // toukiPath is still empty here, so the entity is written as "従来".
                    if (string.IsNullOrEmpty(toukiPath) || tgtT == null)
                    {
                        toukiPath = "従来";
                    }
                }
            }
            pathInfo.Add(new XElement("touki", toukiPath));

            // The search element is added only for "付記" and "本登記". In those cases the referenced
            // TNGID belongs to an entity emitted earlier in the command list.
            if (tgtT != null)
            {
                pathInfo.Add(CreateSerarchByTNGID(tgtT.ToukiNaiyou.TNGID));
            }
            return pathInfo;
        }
        //	-----------------------------------------------------------------------
        #region XMLデータからの読み込み
        public void LoadFrom(XElement xTouki)
        {
            // The entity's flag comes from its "仮登記" or "本登記" element. Its contents element
            // carries a separate flag that TkrToukiNaiyou reads for itself.
            this._isDisable = XmlUtil.GetDisableAttr(xTouki);

            foreach (System.Xml.Linq.XElement xnode in xTouki.Elements())
            {
                // Only the contents and annex-list children are read; any other child element is
                // skipped.
                if ("登記内容".Equals(xnode.Name.LocalName))
                {
                    this.ToukiNaiyou.LoadFrom(xnode);
                }
                else if ("付記リスト".Equals(xnode.Name.LocalName))
                {
                    this.FukiList.LoadFrom(xnode);
                }
            }
        }
        #endregion

        #region XMLデータへの書き込み
        /// <summary>
        /// Emits commands in a fixed order: this entity's "新規", then one "無効" for its disabled
        /// persons and other items, then every annex entry recursively, and last a "無効" for the
        /// entity itself if it is disabled. Annex "付記" searches therefore refer to a TNGID that was
        /// already created.
        /// </summary>
        public void AddWriteInCommands(XElement rootElement)
        {
            //  新規データコマンドを作る
            rootElement.Add(new XElement("Command",
                new XElement("action", new XElement("name", "新規")),
                CreateWriteInPathInfo(),
                ToukiNaiyou.AddWriteInCommands(new XElement("data"))
                ));

            //  人情報、その他、無効を書き込み
            if (!IsDisable)
            {
                System.Xml.Linq.XElement win_hitoJoukyouList = new XElement("人情報リスト");
                // Only disabled persons are collected. Each goes into its own "人情報" with a
                // "search" child that the person value fills.
                foreach (var hitoValue in ToukiNaiyou.HitoList)
                {
                    if (hitoValue.IsDisable)
                    {
                        var hito = new XElement("人情報");
                        var search = new XElement("search");
                        hito.Add(search);
                        hitoValue.AddWriteInCommands(search);

                        win_hitoJoukyouList.Add(hito);
                    }
                }
                System.Xml.Linq.XElement win_sonotaList = new XElement("その他リスト");
                foreach (var sonota in ToukiNaiyou.SonotaList)
                {
                    if (sonota.IsDisable)
                    {
                        var wsonota = new XElement("その他");
                        sonota.AddWriteInCommands(wsonota);

                        win_sonotaList.Add(wsonota);
                    }
                }
                // A disable command is added only when at least one item was collected, and an
                // empty list is left out of its "data".
                if (win_hitoJoukyouList.Elements().Count() > 0 || win_sonotaList.Elements().Count() > 0)
                {
                    XElement cmd = CreateDisableCmdBase();
                    XElement edata = new XElement("data");
                    cmd.Add(edata);
                    if (win_hitoJoukyouList.Elements().Count() > 0)
                    {
                        edata.Add(win_hitoJoukyouList);
                    }
                    if (win_sonotaList.Elements().Count() > 0)
                    {
                        edata.Add(win_sonotaList);
                    }
                    rootElement.Add(cmd);
                }
            }

            //  付記
            foreach(var frk in FukiList)
            {
                // Each annex entry writes its provisional entity and then its main entity, and
                // recurses through their own annex lists.
                frk.AddWriteInCommands(rootElement);
            }

            //  自分が無効なら無効コマンドを書き込む
            {
                if (IsDisable)
                {
                    XElement cmd = CreateDisableCmdBase();
                    rootElement.Add(cmd);
                }
            }
        }

        public XElement WriteBukkenXml(XElement rootElement)
        {

            // Only the container is marked here. The contents element and annex entries are marked
            // by their own writers based on their own flags.
            if (IsDisable)
            {
                XmlUtil.SetDisableTrue(rootElement);
            }

            rootElement.Add(ToukiNaiyou.WriteBukkenXml(new XElement("登記内容")));
            // The annex list is always written, even when it has no entries.
            rootElement.Add(FukiList.WriteBukkenXml(new XElement("付記リスト")));
            return rootElement;
        }
        #endregion
        //  -------------------------------------------------------------------
        internal void SetCheckRecurse(bool disable)
        {
            // Sets this entity, its contents and every nested annex entry to the same flag. The
            // annex entries go through SetCheck, so enabling applies the provisional/main rule
            // again at each nested entry.
            this._isDisable = disable;
            this._naiyou.SetCheckRecurse(disable);
            this._fukiList.SetCheckRecurse(disable);
        }
        //  -------------------------------------------------------------------
        public bool IsDisable { get { return _isDisable; } }
        //  -------------------------------------------------------------------

    }

    /// <summary>
    /// 付記登記インスタンスコレクション
    /// </summary>
    public class TkrFukiToukiRirekiCollection : TkrToukiRirekiCollection
    {
        /// <summary>
        /// Entity that owns this list. It is also the target of the "付記" search written for entries
        /// held here.
        /// </summary>
        private TkrToukiEntity _tEntity;
        //  -------------------------------------------------------------------
        public TkrFukiToukiRirekiCollection(TkrToukiEntity tEntity)
        {
            _tEntity = tEntity;
        }

        #region TkrToukiRirekiCollectionの親
        //  -------------------------------------------------------------------
        public override bool IsOtuku
        {
            // Resolved through the owning entity's entry, so any depth of nesting ends at the root
            // collection's section flag.
            get { return _tEntity.ToukiRireki.IsOtuku; }
        }
        //  -------------------------------------------------------------------
        public override TkrBukkenData BukkenData
        {
            get { return _tEntity.ToukiRireki.BukkenData; }
        }
        //  -------------------------------------------------------------------
        public override bool IsFuki
        {
            // Marks entries in this collection as annex entries, which sends their pathinfo to the
            // "付記" branch.
            get { return true; }
        }
        //  -------------------------------------------------------------------
        public override TkrToukiEntity OwnerToukiEntity
        {
            get { return _tEntity; }
        }
        #endregion

        //  -------------------------------------------------------------------
        internal void SetCheckRecurse(bool disable)
        {
            // Uses each entry's SetCheck rather than a plain flag assignment, so re-enabling still
            // leaves a provisional entity disabled when a main entity exists beside it.
            foreach (var rireki in this)
            {
                rireki.SetCheck(disable);
            }
        }
    }

    /// <summary>
    /// 登記名前クラス
    /// </summary>
    public class TkrToukiNaiyou : ITkrCheckValue
    {
        /// <summary>
        /// Owning entity, used to read the entry's rank number and section flag while writing.
        /// </summary>
        private TkrToukiEntity _entity;
        private TkrHitoList _hitoList;
        private TkrSonotaNVList _sonotaList;
        private TkrJunniHenkouList _junniHenkouList;
        private bool _isDisable = false;
        /// <summary>
        /// A new GUID in "N" format (32 hex digits, no hyphens) is generated per instance and is
        /// not read from XML. The value is stable only for this object's lifetime, and every
        /// command that references this contents uses the same value.
        /// </summary>
        private string _tngid = System.Guid.NewGuid().ToString("N");

        /// <summary>
        /// Created up front, so ToukiType is never null and can be loaded into or written without a
        /// check.
        /// </summary>
        private TkrToukiType _tkType = new TkrToukiType();

        //  -------------------------------------------------------------------
        public TkrToukiNaiyou(TkrToukiEntity entity)
        {
            _entity = entity;
            _hitoList = new TkrHitoList(this);
            _sonotaList = new TkrSonotaNVList(this);
            
            _junniHenkouList = new TkrJunniHenkouList();
        }
        //	-----------------------------------------------------------------------
        public TkrToukiEntity ToukiEntity
        {
            get { return _entity; }
        }
        //  -------------------------------------------------------------------
        public string TNGID
        {
            get { return _tngid; }
        }
        //	-----------------------------------------------------------------------
        public string Mokuteki { get; set; }
        public string UketsukeDate { get; set; }
        public string UketsukeBangou { get; set; }
        public string Gennin { get; set; }

        //  -------------------------------------------------------------------
        public TkrHitoList HitoList
        {
            get { return _hitoList; }
        }
        //	-----------------------------------------------------------------------
        public TkrSonotaNVList SonotaList
        {
            get { return _sonotaList; }
        }
        //	-----------------------------------------------------------------------
        public TkrJunniHenkouList JunniHenkouList
        {
            get { return _junniHenkouList; }
        }
        //  -------------------------------------------------------------------
        public TkrToukiType ToukiType
        {
            get { return _tkType; }
        }


        #region XMLデータへの書き込み
        //  -------------------------------------------------------------------
        public XElement AddWriteInCommands(XElement rootElement)
        {
            
            // The rank number comes from the owning entry, not from this contents. Null property
            // values become empty elements.
            rootElement.Add(
                    new XElement("TNGID", this.TNGID),
                    ToukiType.AddWriteInCommands(new XElement("ToukiType")),
                    new XElement("順位番号",  _entity.ToukiRireki.JunniBangou),
                    new XElement("受付年月日", UketsukeDate),
                    new XElement("受付番号", UketsukeBangou),
                    new XElement("登記の目的", Mokuteki),
                    new XElement("原因", Gennin));

            XElement win_junniHenkou;
            // Any exception while writing the lists is swallowed, so the data element is still
            // returned with whatever was added before the failure.
            try
            {
                //  順位変更の場合は順位変更リストのみ書き込む
                if (this.ToukiType.IsJunniHenkou)
                {
                    win_junniHenkou = new XElement("順位変更リスト");
                    rootElement.Add(win_junniHenkou);
                    foreach(var jun in JunniHenkouList)
                    {
                        win_junniHenkou.Add(new XElement("順位変更", jun.JunniHenkou));
                    }
                }
                else
                {
                    //  人情報と、その他を記述する
                    rootElement.Add(new object[]{
                        HitoList.AddWriteInCommands(new XElement("人情報リスト")),
                        SonotaList.AddWriteInCommands(new XElement("その他リスト"))
                    });
                }
            }
            catch
            {
            }
            try
            {
                // The joint-collateral symbol is written only for the "乙区" section, and only when
                // a link exists with a non-empty symbol. Exceptions here are also swallowed.
                if (this.ToukiEntity.ToukiRireki.IsOtuku)
                {
                    //  共同担保目録の記号を出力する
                    //  ※この要素は必須ではない
                    if (this.KyoutanLink != null && !string.IsNullOrEmpty(this.KyoutanLink.Kigou))
                    {
                        rootElement.Add(new XElement("共同担保目録",
                            new XElement("kyoutan_kigou", this.KyoutanLink.Kigou)
                            ));
                    }
                }
            }
            catch
            {
            }
            return rootElement;
        }

        //  -------------------------------------------------------------------
        #region 共担リンク
        /// <summary>
        /// 共同担保目録リンク情報
        /// </summary>
        public TkrKyoutanLink KyoutanLink { get; set; }
        #endregion
        //  -------------------------------------------------------------------
        #endregion

        #region XMLデータからの読み込み
        public void LoadFrom(XElement xTouki)
        {
            // This contents' own disable flag is read from its "登記内容" element.
            this._isDisable = XmlUtil.GetDisableAttr(xTouki);

            //  受付年月日など
            this.UketsukeDate = XmlUtil.GetElementValue(xTouki, "受付年月日");
            this.UketsukeBangou = XmlUtil.GetElementValue(xTouki, "受付番号");
            this.Mokuteki = XmlUtil.GetElementValue(xTouki, "登記の目的");
            this.Gennin = XmlUtil.GetElementValue(xTouki, "原因");

            var torec = xTouki.Element("ToukiType");
            // The type is loaded only when "ToukiType" is present. Otherwise the existing type
            // object keeps its values.
            if (torec != null)
            {
                this.ToukiType.LoadFrom(torec);
            }

            var xHitoList = xTouki.Element("人情報リスト");
            if (xHitoList != null)
            {
                _hitoList.LoadFrom(xHitoList);
            }
            var xSonotaList = xTouki.Element("その他リスト");
            if (xSonotaList != null)
            {
                _sonotaList.LoadFrom(xSonotaList);
            }

            // An existing link object is reused and reloaded. A new one is created only when none
            // exists.
            var xKyoutanLink = xTouki.Element("共担リンク");
            if (xKyoutanLink != null)
            {
                if (this.KyoutanLink == null)
                {
                    this.KyoutanLink = new TkrKyoutanLink();
                }
                this.KyoutanLink.LoadFrom(xKyoutanLink);
            }

            //  順位変更
            var xJunni = xTouki.Element("順位変更リスト");
            if (xJunni != null)
            {
                // The rank-change list is cleared before filling, so reloading replaces it. When
                // the "順位変更リスト" element is absent, the existing list is left unchanged.
                this.JunniHenkouList.Clear();
                foreach (var jun in xJunni.Elements("順位変更"))
                {
                    var jh = new TkrJunniHenkou();
                    jh.JunniHenkou = jun.Value;
                    this.JunniHenkouList.Add(jh);
                }
            }
            
        }
        #endregion
        //  -------------------------------------------------------------------
        public XElement WriteBukkenXml(XElement rootElement)
        {
            // The output carries only these six children. TNGID, type, joint-collateral link and
            // rank-change data are not written here.
            var elmMokuteki = new XElement("登記の目的", Mokuteki);
            var elmUketsukeDate = new XElement("受付年月日", UketsukeDate);
            var elmUketsukeBangou = new XElement("受付番号", UketsukeBangou);
            var elmGennin = new XElement("原因", Gennin);

            var elmHitoList = HitoList.WriteBukkenXml(new XElement("人情報リスト"));
            var elmSonotaList = SonotaList.WriteBukkenXml(new XElement("その他リスト"));

            // A disabled contents marks the container and each of the six children.
            if (IsDisable)
            {
                XmlUtil.SetDisableTrue(rootElement);
                XmlUtil.SetDisableTrue(elmMokuteki);
                XmlUtil.SetDisableTrue(elmUketsukeDate);
                XmlUtil.SetDisableTrue(elmUketsukeBangou);
                XmlUtil.SetDisableTrue(elmGennin);
                XmlUtil.SetDisableTrue(elmHitoList);
                XmlUtil.SetDisableTrue(elmSonotaList);
            }
            rootElement.Add(new object[]{
                elmMokuteki,
                elmUketsukeDate,
                elmUketsukeBangou,
                elmGennin,
                elmHitoList,
                elmSonotaList
            });
            return rootElement;
        }
        //  -------------------------------------------------------------------
        internal void SetCheckRecurse(bool disable)
        {
            // Pushes the flag into the person and other lists through their own SetCheckRecurse.
            this._isDisable = disable;
            this._hitoList.SetCheckRecurse(disable);
            this._sonotaList.SetCheckRecurse(disable);
        }

        //  -------------------------------------------------------------------
        public bool IsDisable { get { return _isDisable; } }
        //  -------------------------------------------------------------------
    }

    /// <summary>
    /// 物件 - 登記 - 権利の詳細情報
    /// </summary>
    public class TkrToukiType
    {
        /// <summary>
        /// 所有権
        /// </summary>
        private const string TTN_Syoyuuken = "所有権";
        /// <summary>
        /// 買戻特約
        /// </summary>
        public const string TTN_KaimodoshiTokuyaku = "買戻特約";
        /// <summary>
        /// 名変
        /// </summary>
        public const string TTN_Meihen = "名変";
        /// <summary>
        /// 抹消
        /// </summary>
        public const string TTN_Massyou = "抹消";
        /// <summary>
        /// 移転
        /// </summary>
        public const string TTN_Iten = "移転";
        /// <summary>
        /// 順位変更
        /// </summary>
        public const string TTN_JunniHenkou = "順位変更";

        /// <summary>
        /// 権利
        /// </summary>
        public string Kenri { get; set; }
        /// <summary>
        /// 権利：所有権
        /// </summary>
        public bool IsSyoyuuken { get { return IsKenriValue(TTN_Syoyuuken); } }
        /// <summary>
        /// 権利：買戻特約
        /// </summary>
        public bool IsKaimodoshiTokuyaku { get { return IsKenriValue(TTN_KaimodoshiTokuyaku); } }

        private bool IsKenriValue(string name)
        {
            // Exact, case-sensitive match. A null or empty Kenri always gives false.
            return !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(this.Kenri) && this.Kenri.Equals(name);
        }

        /// <summary>
        /// 種別
        /// </summary>
        public string Kind { get; set; }
        /// <summary>
        /// 種別：名変
        /// </summary>
        public bool IsMeihen { get { return IsKindValue(TTN_Meihen); } }
        /// <summary>
        /// 種別：抹消
        /// </summary>
        public bool IsMassyou { get { return IsKindValue(TTN_Massyou); } }
        /// <summary>
        /// 種別：移転
        /// </summary>
        public bool IsIten { get { return IsKindValue(TTN_Iten); } }
        /// <summary>
        /// 種別：順位変更
        /// </summary>
        public bool IsJunniHenkou { get { return IsKindValue(TTN_JunniHenkou); } }

        /// <summary>
        /// 義務者（権利者）リスト
        /// </summary>
        public TkrHitoValueList GimusyaList { get { return _gimusyaList; } }
        /// <summary>
        /// Created with the object and only ever appended to, including by LoadFrom, which never
        /// clears it. Loading the same type twice therefore doubles the entries.
        /// </summary>
        private TkrHitoValueList _gimusyaList = new TkrHitoValueList();
        private bool IsKindValue(string name)
        {
            // Same exact-match rule as IsKenriValue, applied to Kind.
            return !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(this.Kind) && this.Kind.Equals(name);
        }

        #region XMLデータへの書き込み
        public System.Xml.Linq.XElement AddWriteInCommands(System.Xml.Linq.XElement rootElement)
        {
            rootElement.Add(
                new System.Xml.Linq.XElement("kenri", this.Kenri), 
                new System.Xml.Linq.XElement("kind", this.Kind));
            // The "info" wrapper is written only when there is at least one entry. Each "人情報"
            // always has a name, while empty address or holding values become null content, which
            // XElement drops.
            if(GimusyaList.Count > 0)
            {
                var elm = new XElement("義務者情報");
                foreach(var value in GimusyaList)
                {
                    elm.Add(new System.Xml.Linq.XElement("人情報",
                        new System.Xml.Linq.XElement("氏名", value.Name),
                        string.IsNullOrEmpty(value.Address) ?
                        null : new System.Xml.Linq.XElement("住所", value.Address),
                        string.IsNullOrEmpty(value.Mochibun) ?
                        null : new System.Xml.Linq.XElement("持分", value.Mochibun)
                        ));
                }
                rootElement.Add(new System.Xml.Linq.XElement("info", elm));
            }
            return rootElement;
        }
        #endregion

        #region XMLデータからの読み込み
        public void LoadFrom(System.Xml.Linq.XElement xTouki)
        {
            this.Kenri = XmlUtil.GetElementValue(xTouki, "kenri");
            this.Kind = XmlUtil.GetElementValue(xTouki, "kind");
            // A missing "info" element leaves the list as it was. Only "義務者情報" children inside it
            // are read.
            System.Xml.Linq.XElement infoElm = xTouki.Element("info");
            if (infoElm != null)
            {
                foreach (var elm in infoElm.Elements())
                {
                    if (elm.Name.LocalName.Equals("義務者情報"))
                    {
                        foreach (var value in elm.Elements("人情報"))
                        {
                            var hitoValue = new TkrHitoValue();
                            hitoValue.Name = XmlUtil.GetElementValue(value, "氏名");
                            hitoValue.Address = XmlUtil.GetElementValue(value, "住所");
                            hitoValue.Mochibun = XmlUtil.GetElementValue(value, "持分");

                            _gimusyaList.Add(hitoValue);
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 共同担保目録のリンク情報
    /// </summary>
    public class TkrKyoutanLink
    {
        /// <summary>
        /// 共同担保目録の記号
        /// </summary>
        public string Kigou { get; set; }
        /// <summary>
        /// 共同担保目録物件ID
        /// </summary>
        public string LinkId { get; set; }
        /// <summary>
        /// 共同担保目録物件内の分類名ID
        /// </summary>
        public string NameId { get; set; }

        #region XMLデータからの読み込み
        /// <summary>
        /// XMLから読み込む
        /// </summary>
        /// <param name="xTouki"></param>
        public void LoadFrom(XElement xTouki)
        {
            // Each of the three values is overwritten on every load with whatever
            // XmlUtil.GetElementValue returns for its element.
            this.LinkId = XmlUtil.GetElementValue(xTouki, "kyoutan_linkid");
            this.NameId = XmlUtil.GetElementValue(xTouki, "kyoutan_nameid");
            this.Kigou = XmlUtil.GetElementValue(xTouki, "kyoutan_kigou");
        }
        #endregion
    }

    /// <summary>
    /// 順位変更の番号
    /// </summary>
    public class TkrJunniHenkou
    {
        /// <summary>
        /// 変更されたあとの順位番号
        /// </summary>
        public string JunniHenkou { get; set; }
    }
    /// <summary>
    /// 順位変更のリスト
    /// </summary>
    public class TkrJunniHenkouList : System.Collections.Generic.List<TkrJunniHenkou>
    {
        /// <summary>
        /// 表示文字列を作る
        /// </summary>
        /// <returns></returns>
        public string GetDisplayString()
        {
            // Joins the numbers with line breaks and no trailing break. For example, ["2","3"]
            // gives "2", a newline, then "3", and an empty list gives an empty string.
            StringBuilder sb = new StringBuilder();
            for(int index = 0; index < this.Count; index++ )
            {
                if (index > 0)
                {
                    // The line break is placed before every item except the first, which is how
                    // the trailing break is avoided.
                    sb.AppendLine();
                }
                sb.Append(this[index].JunniHenkou);
            }
            return sb.ToString();
        }
    }
}
