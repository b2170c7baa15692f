namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// エンティティ間の関係を表すエンティティのインターフェース
    /// </summary>
    public interface ISDMRelationship : ISDMEntity
    {
    }
}
