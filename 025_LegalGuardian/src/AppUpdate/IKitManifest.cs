/*
 * Declares a kit manifest as a versionable, cloneable, streamable, name-bindable value. It holds
 * the kit's resource list, its startup description, the web feed URL, the application title and
 * id, and the data store version. It can return a preferred directory name and can be saved either
 * to a file path or to an open stream.
 */
using Legal.Guardian.Model.SDM;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.AppUpdate 
{
    /// <summary>
    /// IKitManifestインタフェース
    /// </summary>
    public interface IKitManifest : Legal.Guardian.Model.SDM.IVersionableResource, Legal.Guardian.Model.SDM.ISDMValue, System.ICloneable, Legal.Guardian.Model.Externalization.IXStreamable, Legal.Guardian.Model.SDM.IBindableObjectItemContainer {
        Legal.Guardian.AppUpdate.KitResourceValueList KitResources { get; set; }
        Legal.Guardian.AppUpdate.AppStartupValue AppStartup { get; set; }
        Legal.Guardian.Model.SDM.SDMStringValue WebAppFeedUrl { get; set; }
        Legal.Guardian.Model.SDM.SDMStringValue AppTitle { get; set; }
        Legal.Guardian.Model.SDM.SDMStringValue AppId { get; set; }
        Legal.Guardian.Model.SDM.SDMVersionValue DataStoreVersion { get; set; }
        string GetPreferredDirName();
        void SaveTo(string path);
        void SaveTo(System.IO.Stream oStream);
    }
}
