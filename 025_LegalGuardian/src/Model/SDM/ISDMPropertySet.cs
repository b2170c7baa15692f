namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// プロパティセット値のインターフェース
    /// </summary>
    public interface ISDMPropertySet : ISDMValue, ISDMPropertySetAccess
    {
    }
}
