/*
 * Wraps a family element, one family unit with an optional single flag and spouse and child lists
 * of link items that point at people by ID. Both lists are created lazily over named container
 * children and then cached. The Check methods answer membership by comparing a person's ElementId
 * with each link's LinkId, which is how CommonDataAccessor walks the family tree.
 */
using System;
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 家族のXmlアクセッサです。
    /// </summary>
    public class FamilyAccessor : ElementAccessor
    {
        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public const string Root_Element_Name = "family";

        /// <summary>
        /// 子要素の「独身」の名前です。
        /// </summary>
        private const string Child_Element_IsSingle = "isSingle";

        /// <summary>
        /// 子要素の「配偶者リスト」の名前です。
        /// </summary>
        private const string Child_Element_SpouseList = "spouseList";

        /// <summary>
        /// 子要素の「子リスト」の名前です。
        /// </summary>
        private const string Child_Element_ChildList = "childList";

        /// <summary>
        /// 配偶者リストのアクセッサです。
        /// </summary>
        private ElementListAccessor<LinkItemAccessor<KanyosyaAccessor>> _spouseList;

        /// <summary>
        /// 子リストのアクセッサです。
        /// </summary>
        private ElementListAccessor<LinkItemAccessor<KanyosyaAccessor>> _childList;

        #region コンストラクタ

        /// <summary>
        /// 家族のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public FamilyAccessor() { }

        /// <summary>
        /// 家族のXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public FamilyAccessor(XElement element) : base(element) { }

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
        /// 「独身かどうか」の値を取得または設定します。
        /// </summary>
        public bool? IsSingle
        {
            // Nullable: CommonDataAccessor treats only an explicit true as single, and a missing
            // or false value as not single.
            get { return GetElementBoolValue(Child_Element_IsSingle); }
            set { SetElementValue(Child_Element_IsSingle, value); }
        }

        /// <summary>
        /// 配偶者リストのアクセッサを取得します。
        /// </summary>
        public ElementListAccessor<LinkItemAccessor<KanyosyaAccessor>> SpouseList
        {
            get
            {
                if (_spouseList == null)
                {
                    // Built over the spouseList container that CreateElement returns, then cached
                    // so repeated enumerations reuse one accessor.
                    _spouseList =
                        new ElementListAccessor<LinkItemAccessor<KanyosyaAccessor>>(CreateElement(Child_Element_SpouseList));
                }
                return _spouseList;
            }
        }

        /// <summary>
        /// 子リストのアクセッサを取得します。
        /// </summary>
        public ElementListAccessor<LinkItemAccessor<KanyosyaAccessor>> ChildList
        {
            get
            {
                if (_childList == null)
                {
                    // Built and cached the same way as SpouseList, over the childList container.
                    _childList =
                        new ElementListAccessor<LinkItemAccessor<KanyosyaAccessor>>(CreateElement(Child_Element_ChildList));
                }
                return _childList;
            }
        }

        /// <summary>
        /// 指定した家族情報のIDが、「配偶者リスト」、「子リスト」のいずれかに含まれているか確認します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <returns>IDが、「配偶者リスト」、「子リスト」のいずれかに含まれていたらtrue、含まれていなければfalseを返す</returns>
        public bool CheckFamily(KanyosyaAccessor kanyosya)
        {
            // Spouse membership is checked first, and the child list is searched only when that
            // check fails.
            if (CheckSpouse(kanyosya))
            {
                return true;
            }
            return CheckChild(kanyosya);
        }

        /// <summary>
        ///  指定した家族情報のIDが、「配偶者リスト」に含まれているか確認します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <returns>IDが、「配偶者リスト」に含まれていたらtrue、含まれていなければfalseを返す</returns>
        public bool CheckSpouse(KanyosyaAccessor kanyosya)
        {
            // A null person, or one with a null or empty ElementId, never matches, so links with
            // an empty LinkId cannot be matched by accident.
            if (kanyosya == null || string.IsNullOrEmpty(kanyosya.ElementId))
            {
                return false;
            }

            foreach (var item in SpouseList)
            {
                // String.Equals compares ordinally and is case-sensitive; the first equal LinkId
                // ends the scan.
                if (kanyosya.ElementId.Equals(item.LinkId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定した家族情報のIDが、「子リスト」に含まれているか確認します。
        /// </summary>
        /// <param name="kanyosya">家族情報</param>
        /// <returns>IDが、「子リスト」に含まれていたらtrue、含まれていなければfalseを返す</returns>
        public bool CheckChild(KanyosyaAccessor kanyosya)
        {
            // Uses the same guard and ordinal comparison as CheckSpouse, over the child links.
            if (kanyosya == null || string.IsNullOrEmpty(kanyosya.ElementId))
            {
                return false;
            }

            foreach (var item in ChildList)
            {
                if (kanyosya.ElementId.Equals(item.LinkId))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
