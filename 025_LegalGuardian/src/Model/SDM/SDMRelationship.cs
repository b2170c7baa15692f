/*
 * Entity subtype implementing ISDMRelationship that only passes its definition to the SDMEntity
 * constructor.
 */
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
	public class SDMRelationship : SDMEntity, ISDMRelationship
	{
		protected SDMRelationship(ISDMEntityDef entityDef)
			: base(entityDef)
		{
		}
	}
}
