/*
 * Holds a kit's manifest as a property set: an app id and title, an optional feed URL, a
 * data-store version, startup settings and the list of kit resources, on top of the versionable
 * fields the base class supplies. Each typed property reads and writes the base's storage through
 * one of the static property definitions. That keeps the accessors, the XML element names and the
 * mandatory flags tied to the same objects. LoadFromFile fills a new instance from XML. SaveTo
 * writes it back under a "KitManifest" root, and GetPreferredDirName turns the version into a
 * folder name.
 */
using System.IO;
using Legal.Guardian.Model.SDM;
using Legal.Guardian.Model.Externalization;
using JalsaLia.Util.IO;

namespace Legal.Guardian.AppUpdate
{
    /// <summary>
    /// キットの構成定義（KitManifest.xml）
    /// </summary>
    public class KitManifestValue : VersionableResourceValue, IKitManifest {

        /// <summary>
        /// These fields are static but not readonly. Replacing one after the property set
        /// definition is built would make the accessors look up a definition the set does not
        /// contain.
        /// </summary>
        public static ISDMPropertyDef AppIdPropertyDef = new SDMPropertyDef("AppId", typeof(SDMStringValue));
        public static ISDMPropertyDef AppTitlePropertyDef = new SDMPropertyDef("AppTitle", typeof(SDMStringValue));
        public static ISDMPropertyDef WebAppFeedUrlPropertyDef = new SDMPropertyDef("WebAppFeedUrl", typeof(SDMStringValue));
        public static ISDMPropertyDef DataStoreVersionPropertyDef = new SDMPropertyDef("DataStoreVersion", typeof(SDMVersionValue));
        public static ISDMPropertyDef AppStartupPropertyDef = new SDMPropertyDef("AppStartup", typeof(AppStartupValue));
        /// <summary>
        /// The property set definition below uses these six fields. C# runs static initializers in
        /// the order they appear, so these must stay above it or it would capture nulls.
        /// </summary>
        public static ISDMPropertyDef KitResourcesPropertyDef = new SDMPropertyDef("KitResources", typeof(KitResourceValueList));

        /// <summary>
        /// WebAppFeedUrlは省略でき、そのときnullになります。
        /// </summary>
        public static ISDMPropertySetDef KitManifestValuePropertySetDef = new SDMPropertySetDef(
            typeof(KitManifestValue),
            SDMPropertySetItemDefUtil.MergeItemDefs(
                VersionableResourceValue.CreateVersionableResourceValueItemDefs(),
                new SDMPropertySetItemDef[] {
                    new SDMPropertySetItemDef(AppIdPropertyDef) { IsMandatory = true },
                    new SDMPropertySetItemDef(AppTitlePropertyDef) { IsMandatory = true },
                    new SDMPropertySetItemDef(WebAppFeedUrlPropertyDef),
                    new SDMPropertySetItemDef(DataStoreVersionPropertyDef) { IsMandatory = true },
                    new SDMPropertySetItemDef(AppStartupPropertyDef) { IsMandatory = true },
                    new SDMPropertySetItemDef(KitResourcesPropertyDef) { IsMandatory = true }
                }
                )
        );

        /// <summary>
        /// The merged property set definition goes to the base. That is how the base knows which
        /// properties exist, their value types and which are mandatory.
        /// </summary>
        public KitManifestValue() : base(KitManifestValuePropertySetDef) { }

        /// <summary>
        /// ファイルから読み込みます。
        /// </summary>
        public static KitManifestValue LoadFromFile(string path) {
            // An empty instance is created first and then filled in place by the XML reader. It is
            // not built from parsed values.
            var manifest = new KitManifestValue();
            using (Stream s = IOUtils.GetInputStream(path)) {
                // Properties present in the XML are set on the manifest. The using block closes
                // the input stream even if reading throws.
                ExternalizationUtil.InternalizeXmlFrom(s, manifest);
            }
            return manifest;
        }

        public SDMStringValue AppId {
            // The cast relies on the stored value having the type declared in the definition, here
            // SDMStringValue. Any other type would throw InvalidCastException.
            get { return (SDMStringValue)(GetPropertyValue(AppIdPropertyDef)); }
            set { SetPropertyValue(AppIdPropertyDef, value); }
        }
        public SDMStringValue AppTitle {
            get { return (SDMStringValue)(GetPropertyValue(AppTitlePropertyDef)); }
            set { SetPropertyValue(AppTitlePropertyDef, value); }
        }
        public SDMStringValue WebAppFeedUrl {
            // The feed URL is not mandatory, so a manifest loaded without it gives null here.
            // Callers must check before use.
            get { return (SDMStringValue)(GetPropertyValue(WebAppFeedUrlPropertyDef)); }
            set { SetPropertyValue(WebAppFeedUrlPropertyDef, value); }
        }
        public SDMVersionValue DataStoreVersion {
            get { return (SDMVersionValue)(GetPropertyValue(DataStoreVersionPropertyDef)); }
            set { SetPropertyValue(DataStoreVersionPropertyDef, value); }
        }
        public AppStartupValue AppStartup {
            get { return (AppStartupValue)(GetPropertyValue(AppStartupPropertyDef)); }
            set { SetPropertyValue(AppStartupPropertyDef, value); }
        }
        public KitResourceValueList KitResources {
            get { return (KitResourceValueList)(GetPropertyValue(KitResourcesPropertyDef)); }
            set { SetPropertyValue(KitResourcesPropertyDef, value); }
        }

        /// <summary>
        /// このキットを置くフォルダの名前（バージョン）
        /// </summary>
        public string GetPreferredDirName() {
            // The folder name comes only from the base's Version property and is converted to a
            // string. Two manifests with equal versions therefore map to the same folder.
            return SDMValueUtil.ConvertToString(this.Version);
        }

        /// <summary>
        /// KitManifestをルート要素としてXMLで書き出します。
        /// </summary>
        public void SaveTo(string path) {
            // Opens the output at the path and hands off to the stream overload. The using block
            // disposes the stream afterwards.
            using (Stream stream = IOUtils.GetOutputStream(path)) {
                this.SaveTo(stream);
            }
        }

        public void SaveTo(Stream oStream) {
            // The root element is always named "KitManifest". The content comes from the property
            // set, including the base's versionable fields.
            ExternalizationUtil.ExternalizeXmlTo(this, oStream, "KitManifest");
        }
    }
}
