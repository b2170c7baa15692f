using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// Guardian.SDMエンティティに存在するロールオブジェクトの実装が持つべきインターフェース
    /// </summary>
    public interface ISDMEntityRole : IXStreamable
    {
        /// <summary>ロールの定義オブジェクト</summary>
        ISDMEntityRoleDef RoleDef { get; }

        /// <summary>このロールが所属するエンティティ</summary>
        ISDMEntity OwnerEntity { get; set; }

        /// <summary>エンティティロールで必要となる後処理のトリガ 退避前に呼ばれるので、むやみにショートサーキットして、カスタムロールクラスのデストラクタの肥大化を防げ</summary>
        void Destroy();
    }
}
