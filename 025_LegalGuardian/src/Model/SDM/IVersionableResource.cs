/*
 * Declares a value that carries a version and compares it with another resource for newer or
 * equal.
 */
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>IVersionableResourceインタフェース</summary>
    public interface IVersionableResource : ISDMValue, System.ICloneable, IXStreamable, IBindableObjectItemContainer
    {
        SDMVersionValue Version { get; set; }
        bool IsNewVersion(IVersionableResource other);
        bool IsEqualVersion(IVersionableResource other);
    }
}
