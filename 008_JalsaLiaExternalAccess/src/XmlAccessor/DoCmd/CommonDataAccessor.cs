/*
 * Wraps the commonData element that holds a case's summary, property records, people, family units
 * and documents, and answers family-tree questions over them. People (KanyosyaAccessor) are tied
 * to family units (FamilyAccessor) only by ID: each family lists spouse and child links, and the
 * lookups resolve them through LinkItem, skipping links that do not resolve. GetChildren,
 * GetUnsettledChildren and GetSpouses read one generation, while GetFounders combines the private
 * GetParents, GetFounder and GetSiblings to climb to a topmost ancestor and return that ancestor's
 * generation. Every lookup rescans FamilyList, and the list accessors and summary wrapper are
 * cached in fields after first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 共通情報のXmlアクセッサです。
    /// </summary>
    public class CommonDataAccessor : ElementAccessor
    {
        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public const string Root_Element_Name = "commonData";

        /// <summary>
        /// 概要のアクセッサです。
        /// </summary>
        private SummaryAccessor _summary;

        /// <summary>
        /// 物件リストのアクセッサです。
        /// </summary>
        private ElementListAccessor<BukkenAccessor> _bukkenList;

        /// <summary>
        /// 家族情報リストのアクセッサです。
        /// </summary>
        private ElementListAccessor<KanyosyaAccessor> _kanyosyaList;

        /// <summary>
        /// 家族リストのアクセッサです。
        /// </summary>
        private ElementListAccessor<FamilyAccessor> _familyList;

        /// <summary>
        /// 書類リストのアクセッサです。
        /// </summary>
        private ElementListAccessor<SyoruiAccessor> _syoruiList;

        #region コンストラクタ

        /// <summary>
        /// 共通情報のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public CommonDataAccessor() { }

        /// <summary>
        /// 共通情報のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public CommonDataAccessor(XElement element) : base(element) { }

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
        /// 概要のアクセッサを取得または設定します。
        /// </summary>
        public SummaryAccessor Summary
        {
            get
            {
                // The wrapper is created only when a summary child already exists; otherwise null
                // is returned and not cached, so the lookup repeats on the next read.
                if (_summary == null)
                {
                    var el = GetElement("summary");
                    if (el != null)
                    {
                        _summary = new SummaryAccessor(el);
                    }
                }
                return _summary;
            }
            set
            {
                // Any old summary element is removed before the new one is added, keeping at most
                // one. A null value leaves none.
                var el = GetElement("summary");
                if (el != null)
                {
                    el.Remove();
                }
                if (value != null)
                {
                    XmlContent.Add(value.XmlContent);
                }

                // Replacing the cache, including with null, stops the getter from returning a
                // wrapper whose element was just removed.
                _summary = value;
            }
        }

        /// <summary>
        /// 物件リストのアクセッサを取得します。
        /// </summary>
        public ElementListAccessor<BukkenAccessor> BukkenList
        {
            get
            {
                if (_bukkenList == null)
                {
                    // Unlike the nested lists in BukkenAccessor, this list and the three below are
                    // built on the commonData element itself rather than on a named container
                    // child.
                    _bukkenList = new ElementListAccessor<BukkenAccessor>(XmlContent);
                }
                return _bukkenList;
            }
        }

        /// <summary>
        /// 家族情報リストのアクセッサを取得します。
        /// </summary>
        public ElementListAccessor<KanyosyaAccessor> KanyosyaList
        {
            get
            {
                if (_kanyosyaList == null)
                {
                    _kanyosyaList = new ElementListAccessor<KanyosyaAccessor>(XmlContent);
                }
                return _kanyosyaList;
            }
        }

        /// <summary>
        /// 家族リストのアクセッサを取得します。
        /// </summary>
        public ElementListAccessor<FamilyAccessor> FamilyList
        {
            get
            {
                if (_familyList == null)
                {
                    _familyList = new ElementListAccessor<FamilyAccessor>(XmlContent);
                }
                return _familyList;
            }
        }

        /// <summary>
        /// 書類リストのアクセッサを取得します。
        /// </summary>
        public ElementListAccessor<SyoruiAccessor> SyoruiList
        {
            get
            {
                if (_syoruiList == null)
                {
                    _syoruiList = new ElementListAccessor<SyoruiAccessor>(XmlContent);
                }
                return _syoruiList;
            }
        }

        /// <summary>
        /// 指定した家族情報が家族リストに含まれているか確認します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <returns>家族リストに含まれていたらtrue、含まれていなければfalseを返す</returns>
        public bool IsExistKanyosyaInFamily(KanyosyaAccessor kanyosya)
        {
            // Returns true when the person is a spouse or a child in any family unit, and stops at
            // the first match.
            foreach (var item in FamilyList)
            {
                if (item.CheckFamily(kanyosya))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定された家族情報の「子供リスト」から、家族情報を取得します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <param name="spouse">家族情報</param>
        /// <returns>家族情報のリスト</returns>
        public KanyosyaAccessor[] GetChildren(KanyosyaAccessor kanyosya, KanyosyaAccessor spouse)
        {
            var list = new List<KanyosyaAccessor>();
            foreach (var fam in FamilyList)
            {
                var flg = false;
                // A family matches only if the person is one of its spouses and either no partner
                // was given and the family is explicitly marked single, or the given partner is
                // also one of its spouses. With no partner and IsSingle missing or false, the
                // family is skipped.
                if (fam.CheckSpouse(kanyosya))
                {
                    if (spouse == null)
                    {
                        if (fam.IsSingle.HasValue)
                        {
                            if (fam.IsSingle.Value)
                            {
                                flg = true;
                            }
                        }
                    }
                    if (spouse != null && fam.CheckSpouse(spouse))
                    {
                        flg = true;
                    }
                }

                // Only the first matching family is used. Example: F1 has spouses A and B and
                // child C, and F2 has spouse A, isSingle true and child D. GetChildren(A, null)
                // returns [D], and GetChildren(A, B) returns [C].
                if (flg)
                {
                    foreach (var child in fam.ChildList)
                    {
                        var kanyositem = child.LinkItem;
                        if (kanyositem != null)
                        {
                            list.Add(kanyositem);
                        }
                    }
                    break;
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 未精算の「子供リスト」から、家族情報を取得します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <returns>家族情報のリスト</returns>
        public KanyosyaAccessor[] GetUnsettledChildren(KanyosyaAccessor kanyosya)
        {
            var list = new List<KanyosyaAccessor>();
            foreach (var fam in FamilyList)
            {
                var flg = false;
                if (fam.CheckSpouse(kanyosya))
                {
                    // Matches a family where the person is a spouse and the family is not marked
                    // single, with a missing flag counting as not single. The family must also
                    // have exactly one spouse entry, which is then the person, and at least one
                    // child entry.
                    if (!fam.IsSingle.HasValue || !fam.IsSingle.Value)
                    {
                        if (fam.SpouseList.Count == 1 && fam.ChildList.Count > 0)
                        {
                            flg = true;
                        }
                    }
                }

                if (flg)
                {
                    foreach (var child in fam.ChildList)
                    {
                        var kanyositem = child.LinkItem;
                        if (kanyositem != null)
                        {
                            list.Add(kanyositem);
                        }
                    }
                    // Only the first such family supplies children.
                    break;
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 指定された家族情報の「配偶者リスト」から、家族情報を取得します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <returns>家族情報のリスト</returns>
        public KanyosyaAccessor[] GetSpouses(KanyosyaAccessor kanyosya)
        {
            var list = new List<KanyosyaAccessor>();
            foreach (var fam in FamilyList)
            {
                // Every family where the person is a spouse is scanned with no early exit, so
                // partners from several families are all returned, and a partner listed in two
                // families appears twice.
                if (fam.CheckSpouse(kanyosya))
                {
                    foreach (var spouse in fam.SpouseList)
                    {
                        var kanyositem = spouse.LinkItem;
                        // The person's own spouse entry is left out by comparing ElementId values.
                        if (kanyositem != null && !kanyosya.ElementId.Equals(kanyositem.ElementId))
                        {
                            list.Add(kanyositem);
                        }
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 指定された家族情報の「創始家族リスト」から、家族情報を取得します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <returns>家族情報のリスト</returns>
        public KanyosyaAccessor[] GetFounders(KanyosyaAccessor kanyosya)
        {
            var list = new List<KanyosyaAccessor>();
            // GetFounder falls back to the person, so it never returns null for a non-null person.
            // A null person matches no parents or spouses, so GetFounder returns null and the
            // result is empty.
            var founder = GetFounder(kanyosya);
            if (founder != null)
            {
                // The founders are the siblings of that topmost ancestor, and this includes the
                // ancestor itself.
                var siblings = GetSiblings(founder);
                foreach (var item in siblings)
                {
                    list.Add(item);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 指定された家族情報の親リストを取得します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <returns>親リスト</returns>
        private KanyosyaAccessor[] GetParents(KanyosyaAccessor kanyosya)
        {
            var list = new List<KanyosyaAccessor>();
            foreach (var fam in FamilyList)
            {
                // Only the first family that lists the person as a child supplies parents; any
                // further families are ignored.
                if (fam.CheckChild(kanyosya))
                {
                    foreach (var spouse in fam.SpouseList)
                    {
                        var kanyositem = spouse.LinkItem;
                        if (kanyositem != null)
                        {
                            list.Add(kanyositem);
                        }
                    }
                    break;
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 指定された家族情報の所属する創始家族の大元を取得します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <returns>家族情報</returns>
        private KanyosyaAccessor GetFounder(KanyosyaAccessor kanyosya)
        {
            // Climbs through the first parent of each generation until it reaches someone with no
            // recorded parents.
            var parents = GetParents(kanyosya);
            if (parents == null || parents.Length == 0)
            {
                // With no parents, the person's partners are tried in turn. A partner with parents
                // continues the climb on that side, and a partner with more than one sibling
                // becomes the founder.
                var spouses = GetSpouses(kanyosya);
                foreach (var spouse in spouses)
                {
                    var grandparents = GetParents(spouse);
                    if (grandparents != null && grandparents.Length > 0)
                    {
                        return GetFounder(grandparents[0]);
                    }
                    
                    var parentSibilings = GetSiblings(spouse);
                    if (parentSibilings != null && parentSibilings.Length > 1)
                    {
                        return spouse;
                    }
                }
                // Example: A's parents are P and Q, neither has parents, and Q appears only as a
                // spouse, so GetSiblings(Q) returns [Q] of length 1. GetFounder(A) climbs to P,
                // finds nothing on Q's side, and returns P here.
                return kanyosya;
            }
            return GetFounder(parents[0]);
        }

        /// <summary>
        /// 指定された家族情報の兄弟リストを取得します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <returns>家族情報</returns>
        private KanyosyaAccessor[] GetSiblings(KanyosyaAccessor kanyosya)
        {
            var list = new List<KanyosyaAccessor>();
            foreach (var fam in FamilyList)
            {
                // Children are gathered from every family that lists the person as a child, with
                // no early exit. The result therefore includes the person, and it can hold
                // duplicates if the person is a child in more than one family.
                if (fam.CheckChild(kanyosya))
                {
                    foreach (var child in fam.ChildList)
                    {
                        var kanyositem = child.LinkItem;
                        if (kanyositem != null)
                        {
                            list.Add(kanyositem);
                        }
                    }
                }
            }

            if (list.Count == 0)
            {
                // 子リストに含まれない場合、配偶者として登録されていれば本人のみを返す
                foreach (var fam in FamilyList)
                {
                    if (fam.CheckSpouse(kanyosya))
                    {
                        list.Add(kanyosya);
                        break;
                    }
                }
            }

            // A person who is neither a child nor a spouse anywhere gets an empty array.
            return list.ToArray();
        }
    }
}
