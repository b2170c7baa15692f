/*
 * Holds KitResourceValue items in an SDM list whose single item definition maps the element name
 * KitResource to that type.
 */
using System;
using Legal.Guardian.Model.SDM;

namespace Legal.Guardian.AppUpdate
{
    public class KitResourceValueList : SDMValueList<KitResourceValue>{

        static ISDMValueListDef KitResourceValueListDef = new SDMValueListDef(
            typeof(KitResourceValueList),
            new SDMValueListItemDef[] { new SDMValueListItemDef("KitResource", typeof(KitResourceValue)) }
        );

        public KitResourceValueList(): base(KitResourceValueListDef){ }

        /// <summary>
        /// Returns the first item whose Path matches the argument's Path ignoring case; for
        /// example, bin\ridefine.txt matches BIN\Ridefine.TXT. A null argument or no match returns
        /// null.
        /// </summary>
        public KitResourceValue FindKitResource(IKitResource value) {
            if (value != null) {
                foreach (KitResourceValue item in this) {
                    if (item.Path.Equals((SDMStringValueBase)value.Path, StringComparison.OrdinalIgnoreCase)) {
                        return item;
                    }
                }
            }
            return null;
        }
    }

}
