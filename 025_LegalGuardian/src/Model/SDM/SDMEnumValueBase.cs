/*
 * Base for enum-like SDM values that hold an ordinal and a display name; each subclass supplies
 * its valid instances through GetEnumValues and implements its own Reset and Clone. Value returns
 * the instance itself and, when set, copies the ordinal and name from another SDMEnumValueBase.
 * Streaming writes only the ordinal, and reading looks that ordinal up among GetEnumValues and
 * copies the match, falling back to Reset. Equality and hashing use the ordinal alone.
 */
using System;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// SDM用 Enum値基底クラス
    /// Enumのラップクラスとなるため、システムに応じたラップクラスを実装して使うこと。
    /// </summary>
    public abstract class SDMEnumValueBase : ISDMValue, ICloneable, IEquatable<SDMEnumValueBase>
    {
        #region ISDMValue メンバ

        /// <summary>
        /// 値自体の参照。
        /// ※値の取得、設定を行う際に必ず使用すること。
        /// ※値が変わったかどうかを判定する際には、Cloneしたものを保持し、そちらとValue値とで判定を行う。
        /// </summary>
        public virtual Object Value
        {
            get { return this; }
            set
            {
                // Null or a non-enum value throws; only the ordinal and name are copied, and the
                // source may be any SDMEnumValueBase subclass.
                SDMEnumValueBase sdmValue = value as SDMEnumValueBase;
                if (sdmValue != null)
                {
                    this.Ordinal = sdmValue.Ordinal;
                    this.Name = sdmValue.Name;
                }
                else
                {
                    throw new System.Exception("サポートしていないEnum値設定");
                }
            }
        }
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public abstract void Reset();
        /// <summary>
        /// 複製し新しいインスタンスを返却します。
        /// </summary>
        /// <returns></returns>
        public abstract Object Clone();

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="val"></param>
        protected SDMEnumValueBase(SDMEnumValueBase val)
            : this(val.Ordinal, val.Name)
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ordinal"></param>
        /// <param name="name"></param>
        protected SDMEnumValueBase(int ordinal, string name)
        {
            this.ordinal = ordinal;
            this.name = name;
        }
        /// <summary>
        /// Enum型の値を取得により配列で返却します。
        /// </summary>
        /// <returns></returns>
        protected abstract SDMEnumValueBase[] GetEnumValues();
        /// <summary>
        /// 文字列表現
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// 序数
        /// </summary>
        public int Ordinal 
        {
            get { return ordinal;}
            protected set { ordinal = value; } 
        }
        /// <summary>
        /// 表示名
        /// </summary>
        public string Name
        {
            get { return name;}
            protected set{ name = value;}
        }

       
        /// <summary>
        /// 序数に依り初期化を行います。
        /// </summary>
        /// <param name="ordinal"></param>
        protected void InitializeByOrdinal(int ordinal)
        {
            // Uses the first array entry whose ordinal matches and copies it through the Value
            // setter; when none matches, the subclass's Reset decides the fallback state. For a
            // stored "3", the entry with ordinal 3 supplies both the ordinal and the name.
            SDMEnumValueBase[] arrayEnum = GetEnumValues();
            foreach (SDMEnumValueBase val in arrayEnum)
            {
                if (val.Ordinal == ordinal)
                {
                    this.Value = val;
                    return;
                }
            }
            this.Reset();
        }

        private int ordinal;
        private String name;

        #region IXStreamable のメンバ
        /// <summary>
        /// エレメント生成メソッド
        /// </summary>
        /// <param name="target"></param>
        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            // The display name is not written; InternalizeFrom restores it from GetEnumValues.
            string val = ordinal.ToString();
            target.WriteString(val);
        }
        /// <summary>
        /// 内部から入力を行います。
        /// </summary>
        /// <param name="source"></param>
        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            const int UNKNWON_ORDINAL = -10;
            // This local shadows the field; the field changes only through InitializeByOrdinal.
            int ordinal = 0;
            string strOrdinal = source.ReadString();
            if (false == string.IsNullOrEmpty(strOrdinal))
            {
                if (false == Int32.TryParse(strOrdinal, out ordinal))
                {
                    // TryParse sets 0 on failure, and replacing it here keeps non-numeric text
                    // from selecting an entry with ordinal 0; unless some entry uses this ordinal,
                    // the value is reset.
                    ordinal = -11;
                }
                InitializeByOrdinal(ordinal);
            }
            else
            {
                // Empty input is looked up with this ordinal, so it also ends in Reset unless some
                // entry carries that ordinal.
                InitializeByOrdinal(UNKNWON_ORDINAL);
            }

        }
        #endregion
        #region IBindableObjectItemContainer メンバ

        public object GetObjectItem(string name)
        {
            // Every name, including null, returns the instance itself.
            return this;
        }

        #endregion



        #region IEquatable<SDMEnumValueBase> メンバ

        public bool Equals(SDMEnumValueBase other)
        {
            if (other == null)
            {
                return false;
            }
            // Two values with the same ordinal are equal even when their names or subclasses
            // differ.
            return (this.ordinal.Equals(other.ordinal));
        }

        public override bool Equals(object obj)
        {
            SDMEnumValueBase other = obj as SDMEnumValueBase;
            return (other != null && Equals(other));
        }

        public override int GetHashCode()
        {
            return ordinal.GetHashCode();
        }
        #endregion
    }
}
