/*
 * Property set with no items, whose shared definition serves entity kinds declared without
 * properties.
 */
namespace Legal.Guardian.Model.SDM
{
    public class EmptyPropertySet : SDMPropertySet
    {
        public static ISDMPropertySetDef EmptyPropertySetDef = new SDMPropertySetDef(typeof(EmptyPropertySet), new SDMPropertySetItemDef[0]);
        public EmptyPropertySet() : base(EmptyPropertySetDef) 
        { 
            
        }
    }
}
