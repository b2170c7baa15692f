/*
 * Describes one kit resource as a property set that merges the inherited mandatory Version item
 * with a mandatory Path and an optional HashData string. The merged definition is passed to the
 * base constructor. Instances are collected in KitResourceValueList, which finds them by Path.
 */
using Legal.Guardian.Model.SDM;

namespace Legal.Guardian.AppUpdate
{
    /// <summary>
    /// キットリソースをあらわすプロパティセットの実装。
    /// </summary>
    /// <remarks>
    /// KitResoureValueListに詰めあって使う。
    /// </remarks>
    public class KitResourceValue : VersionableResourceValue, IKitResource {

        static ISDMPropertyDef PathPropertyDef = new SDMPropertyDef("Path", typeof(SDMStringValue));
        static ISDMPropertyDef HashDataPropertyDef = new SDMPropertyDef("HashData", typeof(SDMStringValue));

        /// <summary>
        /// HashData is not mandatory, so Reset leaves it unset and its getter returns null until a
        /// value is assigned or read from XML.
        /// </summary>
        public static ISDMPropertySetDef KitResourceValuePropertySetDef = new SDMPropertySetDef(
            typeof(KitResourceValue),
            SDMPropertySetItemDefUtil.MergeItemDefs(
                VersionableResourceValue.CreateVersionableResourceValueItemDefs(),
                new SDMPropertySetItemDef[] {
                    new SDMPropertySetItemDef(PathPropertyDef) { IsMandatory = true },
                    new SDMPropertySetItemDef(HashDataPropertyDef)
                }
                )
        );

        public KitResourceValue() : base(KitResourceValuePropertySetDef) { }

        public SDMStringValue Path {
            get { return (SDMStringValue)(GetPropertyValue(PathPropertyDef)); }
            set { SetPropertyValue(PathPropertyDef, value); }
        }

        /// <summary>
        /// Hash法基準で置きたいときはHastData。nullならハッシュ使わない。
        /// </summary>
        public SDMStringValue HashData {
            get { return (SDMStringValue)(GetPropertyValue(HashDataPropertyDef)); }
            set { SetPropertyValue(HashDataPropertyDef, value); }
        }
    }
}
