using Legal.Guardian.Model.Externalization;


namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ＳＤＭのエンティティリンク値（エンティティへのＩＤ参照値）リスト定義クラス
    /// </summary>
    public class SDMEntityReferenceValueList : SDMValueList<SDMEntityReferenceValue>
    {
        /// <summary>
        /// SDMエンティティ定義定義
        /// </summary>
        private static ISDMValueListDef SDMEntityReferenceValueListDef =
            new SDMValueListDef(
                typeof(SDMEntityReferenceValueList),
                new SDMValueListItemDef("li", typeof(SDMEntityReferenceValue)));

        /// <summary>
        /// 標準コンストラクタ
        /// </summary>
        public SDMEntityReferenceValueList()
            : base(SDMEntityReferenceValueListDef)
        {
        }
    }
}
