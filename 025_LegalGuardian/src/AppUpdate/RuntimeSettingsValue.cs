/*
 * Holds runtime settings as an SDM property set with three entries, a data store path and two
 * disable flags, and reads or writes them as XML. Static definitions declare each entry's name and
 * value type. The set definition groups the three entries and marks all of them mandatory, and the
 * constructor binds every instance to that set definition. The typed properties store and fetch
 * values through those definitions, and LoadFromFile and SaveToFile pass the work to
 * ExternalizationUtil.
 */
using System;
using System.IO;
using Legal.Guardian.Model.SDM;
using Legal.Guardian.Model.ObjectBind;
using Legal.Guardian.Model.Externalization;
using JalsaLia.Util.IO;

namespace Legal.Guardian.AppUpdate {
    /// <summary>
    /// 実行時設定SDMモデルのフレームワーク
    /// </summary>
    public class RuntimeSettingsValue : SDMPropertySet, IRuntimeSettings {

        //
        // プロパティ定義であり型検査のための定義である。
        // コンパイル時に型査定される目的をもつ。
        //   
        #region static SDMPropertyDef定義    
        public static ISDMPropertyDef DataStorePathPropertyDef = new SDMPropertyDef("DataStorePath", typeof(SDMStringValue));
        public static ISDMPropertyDef BackupDisablePropertyDef = new SDMPropertyDef("BackupDisable", typeof(SDMBoolValue));
        public static ISDMPropertyDef VUPCheckDisablePropertyDef = new SDMPropertyDef("VUPCheckDisable", typeof(SDMBoolValue));

        /// <summary>
        /// このSDMの構成定義。
        /// </summary>
        public static ISDMPropertySetDef RuntimeSettingsValuePropertySetDef =
            new SDMPropertySetDef(
                    typeof(RuntimeSettingsValue),
                    new SDMPropertySetItemDef[]{
                        new SDMPropertySetItemDef(DataStorePathPropertyDef)
                            { IsMandatory=true },
                        new SDMPropertySetItemDef(BackupDisablePropertyDef)
                            { IsMandatory=true },
                        new SDMPropertySetItemDef(VUPCheckDisablePropertyDef)
                            { IsMandatory=true }
                    }
                );
        #endregion

        public RuntimeSettingsValue()
            : base(RuntimeSettingsValue.RuntimeSettingsValuePropertySetDef) {
        }

        public SDMStringValue DataStorePath {
            // The cast assumes the value stored under this definition is an SDMStringValue, the
            // type DataStorePathPropertyDef declares.
            get { return (SDMStringValue)this.GetPropertyValue(DataStorePathPropertyDef); }
            set { this.SetPropertyValue(DataStorePathPropertyDef, value); }
        }

        public SDMBoolValue BackupDisable {
            get { return (SDMBoolValue)this.GetPropertyValue(BackupDisablePropertyDef); }
            set { this.SetPropertyValue(BackupDisablePropertyDef, value); }
        }

        public SDMBoolValue VUPCheckDisable {
            get { return (SDMBoolValue)this.GetPropertyValue(VUPCheckDisablePropertyDef); }
            set { this.SetPropertyValue(VUPCheckDisablePropertyDef, value); }
        }


        public void LoadFromFile(String path) {
            using (Stream s = IOUtils.GetInputStream(path)) {
                // Values read from the file are filled into this same instance rather than into a
                // new object.
                ExternalizationUtil.InternalizeXmlFrom(s, this);
            }
        }

        public void SaveToFile(String path) {
            using (Stream s = IOUtils.GetOutputStream(path)) {
                // Files written here have DataStoreSetting as the root element, and the using
                // block closes the stream once writing ends.
                ExternalizationUtil.ExternalizeXmlTo(this, s, "DataStoreSetting");
            }
        }
    }
}
