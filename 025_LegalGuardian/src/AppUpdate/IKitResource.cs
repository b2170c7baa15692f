/*
 * Declares one versionable kit resource, identified by a path and carrying hash data. Like the
 * other kit values, it is cloneable, streamable and can be looked up by name.
 */
using Legal.Guardian.Model.SDM;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.AppUpdate 
{
    /// <summary>
    /// IKitResourceインタフェース
    /// </summary>
    public interface IKitResource : Legal.Guardian.Model.SDM.IVersionableResource, Legal.Guardian.Model.SDM.ISDMValue, System.ICloneable, Legal.Guardian.Model.Externalization.IXStreamable, Legal.Guardian.Model.SDM.IBindableObjectItemContainer {
        Legal.Guardian.Model.SDM.SDMStringValue Path { get; set; }
        Legal.Guardian.Model.SDM.SDMStringValue HashData { get; set; }
    }
}
