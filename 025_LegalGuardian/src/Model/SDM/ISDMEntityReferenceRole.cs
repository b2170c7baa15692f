namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// 他のエンティティを参照するロールのインターフェース
    /// </summary>
    public interface ISDMEntityReferenceRole : ISDMEntityRole
    {
        /// <summary>参照先エンティティのID</summary>
        string[] RelatedEntityIDs { get; }

        /// <summary>参照先エンティティ</summary>
        ISDMEntity[] RelatedEntities { get; }
    }
}
