/*
 * Declares an application startup description as a cloneable, streamable, name-bindable value. It
 * holds the application folder name, executable name, config file, launcher and a list of startup
 * resources, and it can be saved to a path.
 */
using Legal.Guardian.Model.SDM;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.AppUpdate 
{
    /// <summary>
    /// IAppStartupインタフェース
    /// </summary>
    public interface IAppStartup : Legal.Guardian.Model.SDM.ISDMValue, System.ICloneable, Legal.Guardian.Model.Externalization.IXStreamable, Legal.Guardian.Model.SDM.IBindableObjectItemContainer {
        Legal.Guardian.Model.SDM.SDMStringValue AppFolderName { get; set; }
        Legal.Guardian.Model.SDM.SDMStringValue AppExeName { get; set; }
        Legal.Guardian.Model.SDM.SDMStringValue ConfigFile { get; set; }
        Legal.Guardian.Model.SDM.SDMStringValue Launcher { get; set; }
        Legal.Guardian.AppUpdate.KitResourceValueList AppStartupResources { get; set; }
        void SaveTo(string path);
    }
}
