/*
 * Declares the runtime settings: a data store path plus flags that switch off backups and the
 * version-update check. The settings are loaded from and saved to a file, and can also be
 * streamed, cloned or looked up by name.
 */
using Legal.Guardian.Model.SDM;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.AppUpdate 
{
    /// <summary>
    /// IRuntimeSettingsインタフェース
    /// </summary>
    public interface IRuntimeSettings : Legal.Guardian.Model.SDM.ISDMValue, System.ICloneable, Legal.Guardian.Model.Externalization.IXStreamable, Legal.Guardian.Model.SDM.IBindableObjectItemContainer {
        Legal.Guardian.Model.SDM.SDMStringValue DataStorePath { get; set; }
        Legal.Guardian.Model.SDM.SDMBoolValue BackupDisable { get; set; }
        Legal.Guardian.Model.SDM.SDMBoolValue VUPCheckDisable { get; set; }
        void LoadFromFile(string path);
        void SaveToFile(string path);
    }
}
