/*
 * Wraps one property definition in a property set together with a mandatory flag that defaults to
 * false. The definition is stored without a null check.
 */
namespace Legal.Guardian.Model.SDM
{
	public class SDMPropertySetItemDef : ISDMPropertySetItemDef
	{
		private ISDMPropertyDef propDef;
		private bool mandatory = false;
		//
		public SDMPropertySetItemDef(ISDMPropertyDef propDef)
		{
			this.propDef = propDef;
		}
		//
		public ISDMPropertyDef PropertyDef
		{
			get
			{
				return this.propDef;
			}
		}
		//
		public bool IsMandatory
		{
			get
			{
				return this.mandatory;
			}
			set
			{
				this.mandatory = value;
			}
		}
	}
}
