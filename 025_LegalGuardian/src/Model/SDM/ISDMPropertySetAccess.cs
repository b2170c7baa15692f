namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// Entity.Properties属性値操作一覧を指す。
    /// </summary>
    public interface ISDMPropertySetAccess
    {
        /// <summary>属性群の定義オブジェクトを返す。</summary>
        ISDMPropertySetDef PropertySetDef { get; }

        /// <summary>
        /// 指定した属性識別子に対応する属性値を返す。
        /// 属性識別子は所属エンティティの属性セットタイプに依拠する。
        /// </summary>
        /// <param name="key">属性識別子。</param>
        /// <returns>属性値オブジェクト。</returns>
        ISDMValue GetPropertyValue(ISDMPropertyDef key);


        /// <summary>
        /// 属性キーに対応する値をセットする。
        /// SDMの値オブジェクトの場合は、Setterが Value.Valueをフィールドの型にCastするように実装されていなければならない。
        /// または、Setterが略したり、ハンドリングしながら格納するかもしれない。
        /// </summary>
        /// <param name="key">属性キー。</param>
        /// <param name="value">新しい属性値。</param>
        void SetPropertyValue(ISDMPropertyDef key, ISDMValue value);

        /// <summary>
        /// 指定された属性キーがこの属性値を保持しているかどうかを返す。
        /// </summary>
        /// <param name="key">属性キー。</param>
        /// <returns>保持しているかどうか。</returns>
        bool Contains(ISDMPropertyDef key);

        /// <summary>
        /// 設定されている属性値を初期化(new)する。
        /// </summary>
        void Reset();
    }
}
