/*
 * Implements a property set whose values live in a private container keyed by property
 * definitions; each subclass supplies a definition listing the allowed properties. The constructor
 * checks that the definition fits this instance's type, then resets the container, which seeds
 * every mandatory non-calculated property. Calculated properties bypass the container and go
 * through callbacks on their definitions. The container also handles copying through the Value
 * setter and Clone, writes stored properties to XML, and reads them back while skipping unknown
 * elements with a warning.
 */
using System;
using System.Collections.Generic;
using Legal.Guardian.Model.SDM;
using Legal.Guardian.Model.Externalization;
using JalsaLia.Util.Logging;

namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	///  SDMプロパティセット
	/// </summary>
	/// <remarks>
	///   インスタンス化するときは、必ずPropertySetDefを引数にしてコンストラクタを呼び出してください。
	/// </remarks>
	public abstract class SDMPropertySet : ISDMPropertySet, ISDMPropertySetAccess {

        /// <summary>
        ///  SDMPropertySetを継承したクラスのコンストラクタから呼ばれるベースクラスコンストラクタ
        /// </summary>
        /// <param name="propSetDef">プロパティセット定義</param>
        protected SDMPropertySet(ISDMPropertySetDef propSetDef) {
            // Init dereferences the definition, so a null definition is rejected before Init is
            // called.
            if (propSetDef == null) {
                throw new ArgumentNullException("propSetDef");
            }
            this.propSetDef = propSetDef;
            Init();
        }

        private void Init() {
            // The defined type must be this object's type or one of its bases, so a subclass
            // constructed with another class's definition fails here.
            if (!this.PropertySetDef.PropertySetType.IsInstanceOfType(this)) {
                string msg = string.Format("型違反：インスタンス化された{0}は{1}として定義されています",
                    this.GetType().FullName, this.PropertySetDef.PropertySetType.FullName);
                throw new System.Exception(msg);
            }
            // PropertyHolder creates the container lazily, so this first access builds it and then
            // seeds the mandatory values.
            PropertyHolder.Reset();
        }

        //--------clone対応----------

        /// <summary>
        /// 自分と同じ型のインスタンスを生成し、自分の値をセットして返す
        /// </summary>
        public object Clone() {
            // Creates an instance from the definition and assigns this set to its Value. That
            // setter copies each stored non-calculated property into the new instance, cloning
            // each value first.
            SDMPropertySet clone = SDMImplUtil.CreatePropertySetObject(this.PropertySetDef);
            clone.Value = this;  //自分の値をセットした新しいインスタンスが生成される
            return clone;
        }

        public void ExternalizeTo(IXExternalizeStreamElement target) {
            PropertyHolder.ExternalizeTo(target);
        }
        public void InternalizeFrom(IXInternalizeStreamElement source) {
            PropertyHolder.InternalizeFrom(source);
        }

        public ISDMPropertySetDef PropertySetDef {
            get { return this.propSetDef; }
        }

        /// <summary>
        /// A calculated property is never stored; its value comes from the definition's getter
        /// callback, and a calculated definition without a callback throws ArgumentException. A
        /// stored property that is absent returns null.
        /// </summary>
        public ISDMValue GetPropertyValue(ISDMPropertyDef key) {
            if (key == null) { 
                throw new System.ArgumentNullException("key"); 
            }
            if (key.IsCalculation) {
                if (key.GetterCallback != null) {
                    return key.GetterCallback(this, key);
                } else {
                    throw new System.ArgumentException("GetterCallbackが定義されていません");
                }
            } else {
                return PropertyHolder.GetPropertyValue(key);
            }
        }
        /// <summary>
        /// Mirrors GetPropertyValue. Calculated definitions go to the setter callback; all others
        /// go to the container, which type-checks the value and replaces any existing entry.
        /// </summary>
        public void SetPropertyValue(ISDMPropertyDef key, ISDMValue value) {
            if (key == null) { 
                throw new System.ArgumentNullException("key"); 
            }
            if (key.IsCalculation) {
                if (key.SetterCallback != null) {
                    key.SetterCallback(this, key, value);
                } else {
                    throw new System.ArgumentException("SetterCallbackが定義されていません");
                }
            } else {
                PropertyHolder.SetPropertyValue(key, value);
            }
        }

        public bool Contains(ISDMPropertyDef key) {
            return PropertyHolder.Contains(key);
        }

        /// <summary>
        /// Clears the container and re-seeds it, so afterwards every mandatory property is present
        /// and every optional one is gone.
        /// </summary>
        public void Reset() {
            PropertyHolder.Reset();
        }

        /// <summary>
        /// SDMValue実装
        /// </summary>
        public object Value {
            get {
                return this;
            }
            // Assigning another property set copies its properties into this one. The value must
            // be an ISDMPropertySet with an equal definition; otherwise the cast or the container
            // throws.
            set {
                PropertyHolder.CopyPropetiesFrom(PropertySetDef, (ISDMPropertySet)value);
            }
        }

        /// <summary>
        /// ISDMValue実装
        /// </summary>
        public virtual object GetObjectItem(string name) {
            // A null or empty name returns the set itself. An unknown name, or any exception
            // raised during lookup or a getter callback, yields null instead of throwing.
            if (string.IsNullOrEmpty(name)) {
                return this;
            }
            try {
                ISDMPropertySetItemDef psitemDef = this.PropertySetDef.FindPropertySetItem(name, true);
                if (psitemDef == null) {
                    return null;
                }
                return GetPropertyValue(psitemDef.PropertyDef);
            } catch {
                return null;
            }
        }

        //------内部実装-------

        private ISDMPropertySetDef propSetDef;

        private PropertyContainer _propHolder;
        private PropertyContainer PropertyHolder {
            get {
                if (_propHolder == null) {
                    _propHolder = new PropertyContainer(this);
                }
                return _propHolder;
            }
        }



        //----------プロパティコンテナクラス
        private class PropertyContainer {
            private static ILog Log = Logger.GetLog(typeof(PropertyContainer));
            private SDMPropertySet ownerPSet;
            public PropertyContainer(SDMPropertySet ownerPSet) {
                this.ownerPSet = ownerPSet;
            }

            /// <summary>
            /// Entries are found by a linear search on definition equality. Every add goes through
            /// SetPropertyValue, which removes any existing entry first, so each definition appears
            /// at most once.
            /// </summary>
            private List<SDMProperty> propList = new List<SDMProperty>();
            public void Reset() {
                propList.Clear();

                //マンダトリ値を初期化
                foreach (ISDMPropertySetItemDef psitem in ownerPSet.PropertySetDef.PropertySetItems) {
                    // Calculated properties are skipped because their values come from callbacks,
                    // not from the list.
                    if (psitem.IsMandatory && !psitem.PropertyDef.IsCalculation) {
                        SetPropertyValue(psitem.PropertyDef, SDMImplUtil.CreatePropertyValueObject(psitem.PropertyDef));
                    }
                }
            }

            public ISDMValue GetPropertyValue(ISDMPropertyDef key) {
                SDMProperty prop = FindProperty(key);
                if (prop != null) {
                    return prop.Value;
                }
                return null;
            }

            public void SetPropertyValue(ISDMPropertyDef key, ISDMValue value) {
                if (key == null) {
                    throw new ArgumentNullException("key");
                }
                //値の型比較
                if (value != null) {
                    Type valType = value.GetType();
                    // The value's type must match exactly or be a subclass. For example, an
                    // SDMStringValue assigned to a definition declared with KitResourceValueList
                    // throws. A null value skips this check and is stored as an entry, which still
                    // counts for Contains.
                    if (key.ValueType != valType && !valType.IsSubclassOf(key.ValueType)) {
                        string msg = string.Format(
                            "値型が不正:Property={0}:{1}の値型は,{2}を指定していますが,{3}の型が代入されようとしました",
                                ownerPSet.PropertySetDef.PropertySetType.Name,
                                key.Name,
                                key.ValueType.Name,
                                valType.Name);
                        throw new System.Exception(msg);
                    }
                }

                 //あれば削除
                SDMProperty f = FindProperty(key);
                if (f != null) {
                    propList.Remove(f);
                }

                //追加
                propList.Add(new SDMProperty(key, value));
            }

            public bool Contains(ISDMPropertyDef key) {
                if (FindProperty(key) != null) {
                    return true;
                } else {
                    return false;
                }
            }


            /// <summary>
            /// プロパティ要素リストを外部化XMLサブストリームにして出力する
            /// </summary>
            public void ExternalizeTo(IXExternalizeStreamElement target) {

                // Each stored non-calculated property becomes a child element named after the
                // property. A null value produces an element with nothing written into it.
                foreach (SDMProperty prop in propList) {
                    //演算プロパティは出力しない
                    if (!prop.PropertyDef.IsCalculation) {
                        using (IXExternalizeStreamElement elem = target.CreateElement(prop.PropertyDef.Name)) {
                            if (prop.Value != null) {
                                prop.Value.ExternalizeTo(elem);
                            }
                        }
                    }
                }

            }

            public void InternalizeFrom(IXInternalizeStreamElement source) {
                // Reads child elements until ReadElement returns null. Each known element gets a
                // new value object, which internalizes itself and replaces the current entry.
                // Properties absent from the XML keep whatever Reset or earlier calls left.
                while (true) {
                    using (IXInternalizeStreamElement elem = source.ReadElement()) {
                        if (elem == null) {
                            break;
                        }

                        ISDMPropertySetItemDef psetItemDef;

                        //プロパティ定義検索(なかったらスキップ
                        psetItemDef = ownerPSet.PropertySetDef.FindPropertySetItem(elem.ElementName, false);
                        if (psetItemDef == null) {
                            // Any failure while logging is swallowed, so an unknown element is
                            // skipped rather than stopping the read.
                            try {
                                string msg = string.Format(
                                    "PropertySet[{0}]はXMLエレメント[{1}]に対応するプロパティが定義されていません",
                                    ownerPSet.GetType().Name,
                                    elem.ElementName);
                                Log.Write(LogSeverity.Warn, msg);
                            } catch {
                                ;
                            }
                            continue;
                        }

                        ISDMValue val;
                        val = SDMImplUtil.CreatePropertyValueObject(psetItemDef.PropertyDef);
                        val.InternalizeFrom(elem);
                        //プロパティセット
                        SetPropertyValue(psetItemDef.PropertyDef, val);
                    }
                }
            }

            /// <summary>
            /// プロパティをコピー。
            /// </summary>
            public void CopyPropetiesFrom(ISDMPropertySetDef thisPSetDef, ISDMPropertySet fromPSet) {
                // Reset runs first. Optional properties missing from the source end up absent, and
                // a mandatory property keeps its freshly seeded value when the source lacks it or
                // holds null.
                if (fromPSet == null) {
                    throw new ArgumentNullException("fromPropertySet");
                }
                if (!(thisPSetDef.Equals(fromPSet.PropertySetDef))) {
                    throw new ArgumentException("PropertySetDefが違うものはコピーできません");
                }

                //自分をクリア
                Reset();

                //自分が構成する全部のプロパティ定義を検査（ロジック的に多いは自分|ｘ|相手は無視
                foreach (ISDMPropertySetItemDef itemdef in thisPSetDef.PropertySetItems) {
                    // Only the properties listed in this set's definition are copied, and each
                    // value is cloned before it is stored.
                    if (!itemdef.PropertyDef.IsCalculation && fromPSet.Contains(itemdef.PropertyDef)) {
                        ISDMValue val = fromPSet.GetPropertyValue(itemdef.PropertyDef);
                        if (val != null) {
                            val = (ISDMValue)val.Clone();  //クローン
                            SetPropertyValue(itemdef.PropertyDef, val);
                        }
                    }
                }
            }

            //プロパティの検索
            private SDMProperty FindProperty(ISDMPropertyDef key) {
                foreach (SDMProperty prop in this.propList) {
                    if (prop.PropertyDef.Equals(key)) {
                        return prop;
                    }
                }
                return null;
            }

            /// <summary>
            /// Pairs a definition with its value; these pairs are the list's entries.
            /// </summary>
            private class SDMProperty {
                public SDMProperty(ISDMPropertyDef def, ISDMValue value) {
                    propDef = def;
                    val = value;
                }
                private ISDMPropertyDef propDef;
                public ISDMPropertyDef PropertyDef {
                    get { return propDef; }
                }
                private ISDMValue val;
                public ISDMValue Value {
                    get { return val; }
                    set { val = value; }
                }
            }
        }

    }
}
