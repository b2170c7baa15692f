/*
 * Describes one property: its name, the ISDMValue-derived type of its value, alias names, a
 * calculation flag and optional getter and setter callbacks. Everything except the value type can
 * be changed after construction. The constructor rejects an empty name, a null type and a type
 * that does not implement ISDMValue.
 */
using System;

namespace Legal.Guardian.Model.SDM
{
	public class SDMPropertyDef : ISDMPropertyDef
	{
		#region
		/// <summary>
		/// アトリビュート名
		/// </summary>
		string name;
		//
		/// <summary>
		/// アトリビュート値の型
		/// </summary>
		System.Type valType;
		//
		/// <summary>
		/// 計算属性か
		/// </summary>
		bool calculation = false;
		//
		/// <summary>
		/// ゲッタコールバック
		/// </summary>
		Func<SDMPropertySet, ISDMPropertyDef, ISDMValue> getterCB;
		//
		/// <summary>
		/// セッタコールバック
		/// </summary>
		Action<SDMPropertySet, ISDMPropertyDef, ISDMValue> setterCB;
		//
		//
		/// <summary>
		/// エイリアスネーム
		///  エイリアスネームを利用した取得SDMPropertySetから呼ばれる
		/// </summary>
		string[] aliasNames = nullStringArray;
		/// <summary>
		/// Shared empty array that keeps AliasNames from being null. Static fields are initialized
		/// before any instance field initializer runs, so the instance default already points at
		/// it.
		/// </summary>
		static string[] nullStringArray = new string[0];
		#endregion
		//
		public SDMPropertyDef(string name, System.Type valType)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			this.name = name;
			if (valType == null)
			{
				throw new ArgumentNullException("valueType");
			}
			// The interface is looked up on the type by the simple name of ISDMValue.
			if (valType.GetInterface(typeof(ISDMValue).Name) == null)
			{
				throw new ArgumentException("ISDMValue派生値ではない");
			}
			this.valType = valType;
		}
		//
		//
		//
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("Name");
				}
				this.name = value;
			}
		}
		//
		public string[] AliasNames
		{
			get
			{
				return this.aliasNames;
			}
			set
			{
				// Assigning null stores the shared empty array instead, so alias searches can
				// iterate without a null check.
				if (value == null)
				{
					this.aliasNames = nullStringArray;
				}
				else
				{
					this.aliasNames = value;
				}
			}
		}
		//
		public System.Type ValueType
		{
			get
			{
				return valType;
			}
		}
		//
		public bool IsCalculation
		{
			get
			{
				return this.calculation;
			}
			set
			{
				this.calculation = value;
			}
		}
		//
		public Func<SDMPropertySet, ISDMPropertyDef, ISDMValue> GetterCallback
		{
			get
			{
				return this.getterCB;
			}
			set
			{
				this.getterCB = value;
			}
		}

		public Action<SDMPropertySet, ISDMPropertyDef, ISDMValue> SetterCallback
		{
			get
			{
				return this.setterCB;
			}
			set
			{
				this.setterCB = value;
			}
		}
	}
}
