/*
 * Implements a typed list value whose allowed element types come from a value-list definition
 * supplied by the subclass constructor. Items are exposed through IList<T> and through index-based
 * accessors. Add, Insert and the indexer setter all check that an item is non-null and that its
 * runtime type has an item definition. Copying clears the list and adds a clone of each source
 * item. Externalizing writes one child element per item, named by its item definition, and
 * internalizing builds items back from those element names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    ///  SDMリスト値
    /// </summary>
    /// <remarks>
    /// 継承クラスで、インスタンス化するときは、必ずvalueListDefを引数にしてコンストラクタを呼び出してください。
    /// </remarks>
    public abstract class SDMValueList<T> : ISDMValueList, IBindableObjectCollection, IList<T>  where T : class{

        /// <summary>
        /// SDMValueListを継承したクラスのコンストラクタから呼ばれるベースクラスコンストラクタ
        /// </summary>
        /// <param name="valueListDef"></param>
        protected SDMValueList(ISDMValueListDef valueListDef) {
            if (valueListDef == null) {
                throw new ArgumentNullException("valueListDef");
            }
            this.valueListDef = valueListDef;
            Init();
        }

        private void Init() {
            if (!this.valueListDef.ValueListType.IsInstanceOfType(this)) {
                string msg = string.Format("型違反：インスタンス化された{0}は{1}として定義されています",
                    this.GetType().FullName, this.valueListDef.ValueListType.FullName);
                throw new System.Exception(msg);
            }
        }

        /// <summary>
        /// The check runs before the inner list is touched, so a refused Add, Insert or indexer set
        /// leaves the list unchanged.
        /// </summary>
        private void CheckSetValueType(T item) {
            if (item == null) {
                throw new ArgumentNullException("SDMValueListにはNull値を設定できません");
            }
            //ItemDefに定義されているかで判定
            if (this.ValueListDef.FindItem(item.GetType()) == null) {
                string msg = string.Format("{0}に{1}型の値は設定できません",
                    this.GetType().FullName, item.GetType().FullName);
                throw new System.Exception(msg);
            }
        }

        /// <summary>
        /// Both lists must share an equal definition. The list is cleared, then each source item is
        /// cloned and re-added through Add, so every clone passes the same type check.
        /// </summary>
        private void CopyValueFrom(SDMValueList<T> fromVals) {
            if (fromVals == null) {
                throw new ArgumentNullException("fromVals");
            }
            if(!this.ValueListDef.Equals(fromVals.ValueListDef)){
                throw new ArgumentException("ValueListDefが違うものはコピーできません");
            }

            Reset();
			ISDMValue val;
			foreach (T item in fromVals.valList) {
                val = (ISDMValue)item;
                this.Add(val.Clone() as T);
            }
		}

        //-----ISDMValue, ISDMValueList実装部-------

        ISDMValueListDef valueListDef;
        public ISDMValueListDef ValueListDef {
            get { return this.valueListDef; }
        }
        /// <summary>
        /// ISDMValue実装
        /// </summary>
		public object Value {
			get {
				return this;
			}
			set {
				CopyValueFrom((SDMValueList<T>)value);
			}
		}

		/// <summary>
		/// ISDMValue実装
		/// </summary>
		public void Reset() {
			Clear();
		}

        /// <summary>
        /// ISDMValue実装
        /// </summary>
        /// <returns>自分と同じ型のインスタンスを生成して自分の値をセットして返す</returns>
		public object Clone() {
			// Builds a new list from the definition and assigns this list to its Value, which
			// clones every item into the new list.
			ISDMValueList clone = SDMImplUtil.CreateValueListObject(ValueListDef);
			clone.Value = this;  //自分の値をセットした新しいインスタンスが生成される
			return clone;
		}

        public void ExternalizeTo(IXExternalizeStreamElement target) {
            ISDMValue val;
            ISDMValueListItemDef itemdef;
            // Each element's name comes from the item definition for the item's runtime type. An
            // item without a definition throws, leaving the elements written so far in place.
            foreach (T item in valList) {
                val = (ISDMValue)item;

                itemdef = this.ValueListDef.FindItem(val.GetType());
                if (itemdef == null) {
                    throw new System.Exception("ValueListの要素に不正な型のがある");
                }

                using (IXExternalizeStreamElement elem = target.CreateElement(itemdef.Name)) {
                    val.ExternalizeTo(elem);
                }
            }
        }

        public void InternalizeFrom(IXInternalizeStreamElement source) {
            // Reads child elements until ReadElement returns null, and an element name with no
            // item definition throws. Nothing clears the list here, so new items are appended
            // after any already present.
            while (true) {
                using (IXInternalizeStreamElement elem = source.ReadElement()) {
                    if (elem == null) {
                        break;
                    }

                    ISDMValueListItemDef item;
                    item = ValueListDef.FindItem(elem.ElementName);
                    if (item == null) {
                        throw new System.Exception("XMLエレメントに対応するListItem定義がない");
                    }

                    ISDMValue val = SDMImplUtil.CreateListValueObject(item);
                    val.InternalizeFrom(elem);

                    this.Add(val as T);
                }
            }
        }

        /// <summary>
        /// Lists expose no named items; positional access goes through GetObjectItemByIndex.
        /// </summary>
        public object GetObjectItem(string name) {
            return null;
        }

        // --------IList実装

        public int IndexOf(T item) {
            return valList.IndexOf(item);
        }

		public void Insert(int index, T item) {
			CheckSetValueType(item);
			valList.Insert(index, item);
		}

		public void RemoveAt(int index) {
			valList.RemoveAt(index);
		}

        public T this[int index] {
			get {
				return valList[index];
			}
			set {
				CheckSetValueType(value);
				valList[index] = value;
			}
		}
    
        public void Add(T item) {
			CheckSetValueType(item);
			valList.Add(item);
		}

		public void Clear() {
			valList.Clear();
		}

        public bool Contains(T item) {
            return valList.Contains(item);
        }
        
        
        public void CopyTo(T[] array, int arrayIndex) {
            valList.CopyTo(array, arrayIndex);
        }
        
        public int Count {
            get { return valList.Count; }
        }


		public bool IsReadOnly {
			get { return false; }
		}

        public bool Remove(T item) {
            return valList.Remove(item);
        }
        
        
        public IEnumerator<T> GetEnumerator() {
            return valList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

		private List<T> valList = new List<T>();

        /// <summary>
        /// オブジェクトアイテム取得
        /// </summary>
        public object GetObjectItemByIndex(int index) {
            // An index at or past Count returns null instead of throwing; for example, index 3 on
            // a three-item list returns null.
            if (index < Count) {
                return this[index];
            } else {
                return null;
            }
        }

        /// <summary>
        /// オブジェクトアイテム数
        /// </summary>
        /// <returns></returns>
        public int GetObjectItemCount() {
            return Count;
        }
    }
}
