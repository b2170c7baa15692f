/*
 * Holds one linked file as a key, a path and an extension in SDMPropertySet storage. Key and path
 * are marked mandatory and the extension is optional. The parameterless constructor serves
 * internalization, and the three-value constructor stores its arguments as given, without wrapping
 * or checking them.
 */
namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	/// リンクされたファイル情報値
	/// </summary>
	public class LinkFileInfoValue : SDMPropertySet
	{
		static ISDMPropertyDef KeyPropertyDef = new SDMPropertyDef("Key", typeof(SDMStringValue));
		static ISDMPropertyDef PathPropertyDef = new SDMPropertyDef("Path", typeof(SDMStringValue));
		static ISDMPropertyDef ExtPropertyDef = new SDMPropertyDef("Ext", typeof(SDMStringValue));
		static ISDMPropertySetDef LinkFileInfoValuePropertySetDef = new SDMPropertySetDef(typeof(LinkFileInfoValue), new SDMPropertySetItemDef[]
		{
			new SDMPropertySetItemDef(KeyPropertyDef) { IsMandatory = true }
			,
			new SDMPropertySetItemDef(PathPropertyDef) { IsMandatory = true }
			,
			new SDMPropertySetItemDef(ExtPropertyDef)
		});
		//
		public LinkFileInfoValue()
			: base(LinkFileInfoValuePropertySetDef)
		{
		}
		//
		public LinkFileInfoValue(SDMStringValue key, SDMStringValue path, SDMStringValue ext)
			:this()
		{
			// Values are assigned through the setters. SDMLinkFileRole later overwrites Path and
			// Ext on an existing instance when the same key is set again.
			this.Key = key;
			this.Path = path;
			this.Ext = ext;
		}
		//
		public SDMStringValue Key
		{
			get { return (SDMStringValue)this.GetPropertyValue(KeyPropertyDef); }
			set { this.SetPropertyValue(KeyPropertyDef, value); }
		}
		//
		public SDMStringValue Path
		{
			get { return (SDMStringValue)this.GetPropertyValue(PathPropertyDef); }
			set { this.SetPropertyValue(PathPropertyDef, value); }
		}
		//
		public SDMStringValue Ext
		{
			get { return (SDMStringValue)this.GetPropertyValue(ExtPropertyDef); }
			set { this.SetPropertyValue(ExtPropertyDef, value); }
		}
	}
}
