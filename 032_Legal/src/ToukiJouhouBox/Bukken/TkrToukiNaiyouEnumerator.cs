/*
 * Walks a tree of registration histories in order and yields the content of each history that
 * passes two filters. One filter checks the disable flag of the history, its entity and its
 * content; the other decides whether a 仮登記 or its 本登記 is yielded. The class is its own enumerator,
 * so it can be iterated once and Reset throws. With TraverseSubtree set, the walk descends into an
 * entity's 付記 before moving to the next sibling, then climbs back until it reaches the root
 * collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Legal.ToukiJouhouBox.Bukken
{
    internal class TkrToukiNaiyouEnumerator : IEnumerable<TkrToukiNaiyou>, IEnumerator<TkrToukiNaiyou>
    {
        public enum DisableFilterMode
        {
            EnableOnly = 0,
            DisableOnly,
            All,
        }

        public enum KaritoukiFilterMode
        {
            Normal = 0,     //仮登記は 本登記が無効になっている場合のみ
            Ignore,         //仮登記をスッキップする
            Alyways,        //仮登記は登記有効チェックしない
        }

        #region プロパティ

        /// <summary>
        /// _curTN doubles as the position. While it is null, FindNext starts from the root
        /// collection's first history.
        /// </summary>
        private TkrToukiNaiyou _curTN = null;
        public TkrToukiNaiyou Current { get { return _curTN; } }

        private TkrToukiRirekiCollection _rootCollection = null;

        public DisableFilterMode DisableFilter { get { return _disableFileter; } }
        public KaritoukiFilterMode KaritoukiFilter { get { return _kariFilter; } }

        private bool _traverseSubtree = true;
        public bool TraverseSubtree { get { return _traverseSubtree; } } 

        #endregion

        #region コンストラク・デストラク

        /// <summary>
        /// The filters and the traversal flag are fixed here and cannot be changed afterwards.
        /// </summary>
        public TkrToukiNaiyouEnumerator(TkrToukiRirekiCollection rootCollection, bool traverseSubtree, DisableFilterMode disableFilter, KaritoukiFilterMode karitoukiFilter)
        {
            _rootCollection = rootCollection;
            _traverseSubtree = traverseSubtree;
            _disableFileter = disableFilter;
            _kariFilter = karitoukiFilter;
        }

        #endregion

        #region publicメソッド

        public void Dispose()
        {
            return;
        }

        object System.Collections.IEnumerator.Current
        {
            get { return this.Current; }
        }

        /// <summary>
        /// Once FindNext returns null, bEnd latches, so later calls return false without searching
        /// again and Current stays null.
        /// </summary>
        public bool MoveNext()
        {
            if (bEnd) return false;

            _curTN = FindNext();
            if (_curTN == null)
            {
                bEnd = true;
                return false;
            }

            return true;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns this same instance, so two foreach loops over one object share a single
        /// position. After the first loop finishes, the second yields nothing.
        /// </summary>
        public IEnumerator<TkrToukiNaiyou> GetEnumerator()
        {
            return this;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region privateメソッド

        private TkrToukiNaiyou FindNext()
        {
            TkrToukiNaiyou tn = null;
            if (_curTN == null)
            {
                //先頭
                tn = SearchToukiRirekiSibling(_rootCollection.GetFirstToukiRireki());
            }
            else
            {
                //既に一件が存在しているので、同じ階層で存在する
                TkrToukiEntity curTE = _curTN.ToukiEntity;
                tn = FindNext(curTE);
            }
            return tn;
        }

        /// <summary>
        /// Depth first: the first match in the entity's 付記 list wins. Only when none matches does
        /// the walk move to the next sibling or climb up.
        /// </summary>
        private TkrToukiNaiyou FindNext(TkrToukiEntity tEntity)
        {
            if (tEntity != null)
            {
                if (TraverseSubtree && tEntity.FukiList.Count > 0)
                {
                    //for 同じ階層で存在する
                    TkrToukiNaiyou tn = SearchToukiRirekiSibling(tEntity.FukiList.GetFirstToukiRireki());
                    if (tn != null) return tn;
                }

                return FindNextSub(tEntity);
            }

            return null;
        }

        /// <summary>
        /// If the current entity is a 仮登記 whose history also has a 本登記 that passes the checks, that
        /// 本登記 is yielded next. For example, in Alyways mode a history with both enabled yields the
        /// 仮登記 first and the 本登記 on the following call.
        /// </summary>
        private TkrToukiNaiyou FindNextSub(TkrToukiEntity tEntity)
        {
            if (tEntity != null)
            {
                //HontoukiのCurTEを探す
                if (tEntity.IsKariTouki && tEntity.ToukiRireki.HasHonTouki)
                {
                    if (CheckToukiEntity(tEntity.ToukiRireki.HonTouki))
                    {
                        return tEntity.ToukiRireki.HonTouki.ToukiNaiyou;
                    }
                }

                TkrToukiRireki tRireki = tEntity.ToukiRireki;

                if (tRireki != null)
                {
                    TkrToukiRireki nextTkrRireki = tRireki.GetNextToukiRireki();

                    TkrToukiNaiyou tn = SearchToukiRirekiSibling(nextTkrRireki);
                    if (tn != null) return tn;
                }

                // When the siblings are exhausted outside the root collection, the walk resumes
                // after the entity that owns this 付記 collection.
                if ((object)tRireki.OwnerCollection != (object)_rootCollection)
                {
                    //親に出る
                    tEntity = tRireki.OwnerCollection.OwnerToukiEntity;
                    return FindNextSub(tEntity);
                }
            }

            return null;
        }

        /// <summary>
        /// Checks the given history first, then each following one, and returns the first match. A
        /// null start yields null.
        /// </summary>
        private TkrToukiNaiyou SearchToukiRirekiSibling(TkrToukiRireki rireki)
        {
            while (rireki != null)
            {
                TkrToukiNaiyou tn = GetMatchToukiNaiyou(rireki);
                if (tn != null) return tn;
                rireki = rireki.GetNextToukiRireki();
            }
            return null;
        }

        /// <summary>
        /// The history must first pass the disable filter. Alyways picks the 仮登記 whenever one
        /// exists; Normal picks it only when there is no 本登記 or the 本登記 is disabled; Ignore never
        /// picks it. For example, under Normal with EnableOnly, an enabled 仮登記 with a disabled 本登記
        /// is returned; if the 仮登記 is disabled too, the fallback 本登記 also fails and null results.
        /// </summary>
        private TkrToukiNaiyou GetMatchToukiNaiyou(TkrToukiRireki rireki)
        {
            if (CheckDisableFileter(rireki))
            {
                TkrToukiEntity tn = null;
                switch (KaritoukiFilter)
                {
                    case KaritoukiFilterMode.Alyways:
                        if (rireki.HasKariTouki) tn = rireki.KariTouki;
                        break;
                    case KaritoukiFilterMode.Normal:
                        if (rireki.HasKariTouki)
                        {
                            if (!rireki.HasHonTouki || rireki.HonTouki.IsDisable)
                            {
                                tn = rireki.KariTouki;
                            }
                        }
                        break;
                }

                if (tn != null && CheckToukiEntity(tn))
                {
                    return tn.ToukiNaiyou;
                }
                if (rireki.HasHonTouki && CheckToukiEntity(rireki.HonTouki))
                {
                    return rireki.HonTouki.ToukiNaiyou;
                }
            }

            return null;
        }

        /// <summary>
        /// Both the entity and its content must pass. Under EnableOnly, either one being disabled
        /// hides the entry.
        /// </summary>
        private bool CheckToukiEntity(TkrToukiEntity tEntity)
        {
            if (CheckDisableFileter(tEntity) && CheckDisableFileter(tEntity.ToukiNaiyou))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null value never passes, even in All mode.
        /// </summary>
        private bool CheckDisableFileter(ITkrCheckValue value)
        {
            if (value != null)
            {
                switch (this.DisableFilter)
                {
                    case DisableFilterMode.EnableOnly:
                        if (!value.IsDisable) return true;
                        break;
                    case DisableFilterMode.DisableOnly:
                        if (value.IsDisable) return true;
                        break;
                    default:
                        return true;
                }
            }
            return false;
        }

        #endregion

        #region メンバー変数

        /// <summary>
        /// These defaults are always overwritten by the constructor, the only place that sets them.
        /// </summary>
        private DisableFilterMode _disableFileter = DisableFilterMode.All;
        private KaritoukiFilterMode _kariFilter = KaritoukiFilterMode.Normal;

        private bool bEnd = false;

        #endregion

    }

    /// <summary>
    /// 有効な甲区登記内容の列挙子
    /// </summary>
    internal class TkrYuukouSyuToukiNaiyouEnumerator : TkrToukiNaiyouEnumerator
    {
        /// <summary>
        /// Top level only with no 付記, enabled entries only, and a 仮登記 appears only in place of a
        /// missing or disabled 本登記.
        /// </summary>
        public TkrYuukouSyuToukiNaiyouEnumerator(TkrRootToukiRirekiCollection rootCollection)
            : base(rootCollection, false, DisableFilterMode.EnableOnly, KaritoukiFilterMode.Normal)
        {
        }
    }

    /// <summary>
    /// 付記の有効な登記内容の列挙子
    /// </summary>
    internal class TkrYuukouFukiToukiNaiyouEnumerator : TkrToukiNaiyouEnumerator
    {
        /// <summary>
        /// Includes nested 付記 and enabled entries only, and never yields a 仮登記 entity.
        /// </summary>
        public TkrYuukouFukiToukiNaiyouEnumerator(TkrFukiToukiRirekiCollection fukiCollection)
            : base(fukiCollection, true, DisableFilterMode.EnableOnly, KaritoukiFilterMode.Ignore)
        {
        }
    }
}
