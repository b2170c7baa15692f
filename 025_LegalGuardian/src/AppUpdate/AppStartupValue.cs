/*
 * Defines the startup record for an updatable application, made of four mandatory string
 * properties and a mandatory list of kit resources, all stored through the SDMPropertySet base.
 * The static property definitions are gathered into one property-set definition, which the
 * constructor hands to the base. As a result every mandatory, non-calculated property already
 * holds a value created from its definition when construction returns. The typed accessors cast
 * whatever the base stores back to their declared types, and SaveTo writes the whole set as XML to
 * a file path.
 */
using Legal.Guardian.Model.SDM;
using System.IO;
using JalsaLia.Util.IO;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.AppUpdate
{
    /// <summary>
    /// スタートアップ定義値
    /// </summary>
    /// <remarks>
    /// <example>
    /// <code>
    /// AppStartupValue startup = new AppStartupValue();
    /// startup.AppFolderName.Value = "LTL";
    /// startup.AppExeName.Value = "LTL.exe";
    /// startup.ConfigFile.Value = "${Common}\Config\LTL.xml";
    /// startup.Launcher.Value = @""%ProgramFiles%\legalOS\LTL\LTL.exe""";
    /// 
    /// KitResourceValue resource;
    /// resource = new KitResourceValue();
    /// resource.Path.Value = "bin\ridefine.txt";
    /// startup.AppStartupResources.Add(resource);
    /// 
    /// startup.SaveTo(@"C:\文書databases\test\startup.xml");
    /// </code>
    /// </example>
    /// </remarks>
    public class AppStartupValue : SDMPropertySet, IAppStartup {

        /// <summary>
        /// Each definition pairs a property name with its value type. The base container rejects a
        /// value whose runtime type is neither that type nor a subclass of it.
        /// </summary>
        public static ISDMPropertyDef AppFolderNamePropertyDef = new SDMPropertyDef("AppFolderName", typeof(SDMStringValue));
        public static ISDMPropertyDef AppExeNamePropertyDef = new SDMPropertyDef("AppExeName", typeof(SDMStringValue));
        public static ISDMPropertyDef ConfigFilePropertyDef = new SDMPropertyDef("ConfigFile", typeof(SDMStringValue));
        public static ISDMPropertyDef LauncherPropertyDef = new SDMPropertyDef("Launcher", typeof(SDMStringValue));
        public static ISDMPropertyDef AppStartupResourcesPropertyDef = new SDMPropertyDef("AppStartupResources", typeof(KitResourceValueList));

        /// <summary>
        /// Marking all five items mandatory makes Reset fill each one with a newly created value.
        /// That is why the example in the remarks can set AppFolderName.Value directly without
        /// assigning an object first.
        /// </summary>
        public static ISDMPropertySetDef AppStartupValuePropertySetDef = new SDMPropertySetDef(
            typeof(AppStartupValue),
            new SDMPropertySetItemDef[] {
                new SDMPropertySetItemDef(AppFolderNamePropertyDef) { IsMandatory = true },
                new SDMPropertySetItemDef(AppExeNamePropertyDef) { IsMandatory = true },
                new SDMPropertySetItemDef(ConfigFilePropertyDef) { IsMandatory = true },
                new SDMPropertySetItemDef(LauncherPropertyDef) { IsMandatory = true },
                new SDMPropertySetItemDef(AppStartupResourcesPropertyDef) { IsMandatory = true }
            }
        );
		
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public AppStartupValue() : base(AppStartupValuePropertySetDef){
        }

        public SDMStringValue AppFolderName {
            get { return (SDMStringValue)(GetPropertyValue(AppFolderNamePropertyDef)); }
            set { SetPropertyValue(AppFolderNamePropertyDef, value); }
        }
        public SDMStringValue AppExeName {
            get { return (SDMStringValue)(GetPropertyValue(AppExeNamePropertyDef)); }
            set { SetPropertyValue(AppExeNamePropertyDef, value); }
        }
        public SDMStringValue ConfigFile {
            get { return (SDMStringValue)(GetPropertyValue(ConfigFilePropertyDef)); }
            set { SetPropertyValue(ConfigFilePropertyDef, value); }
        }
        public SDMStringValue Launcher {
            get { return (SDMStringValue)(GetPropertyValue(LauncherPropertyDef)); }
            set { SetPropertyValue(LauncherPropertyDef, value); }
        }
        public KitResourceValueList AppStartupResources {
            get { return (KitResourceValueList)(GetPropertyValue(AppStartupResourcesPropertyDef)); }
            set { SetPropertyValue(AppStartupResourcesPropertyDef, value); }
        }

        /// <summary>
        /// Opens an output stream for the path and externalizes this set into it, passing
        /// AppStartup as the element name. The using block disposes the stream even if
        /// externalizing throws.
        /// </summary>
        public void SaveTo(string path) {
            using (Stream stream = IOUtils.GetOutputStream(path)) {
                ExternalizationUtil.ExternalizeXmlTo(this, stream, "AppStartup");
            }
        }

    }
}
