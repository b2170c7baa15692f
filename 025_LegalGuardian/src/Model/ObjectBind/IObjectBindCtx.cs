/*
 * Declares name lookup of bound objects plus a way to list them all.
 */
namespace Legal.Guardian.Model.ObjectBind
{
    /// <summary>IObjectBindCtxインタフェース</summary>
    internal interface IObjectBindCtx
    {
        object FindByName(string name);
        object[] GetAllObject();
    }
}
