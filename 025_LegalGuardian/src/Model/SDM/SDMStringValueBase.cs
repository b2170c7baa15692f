/*
 * Base class for string model values. It holds one string that can be set directly, copied from
 * another string value, compared, reset to empty and moved through the XML streams. Subclasses
 * supply Clone, and Reset is virtual so they can change what empty means.
 */
using System;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ＳＤＭの文字列値の基底クラス
    /// </summary>
    public abstract class SDMStringValueBase : ISDMValue, ICloneable
    {
        /// <summary>
        /// Starts as empty, but the string constructor, StringValue, Value and InternalizeFrom can
        /// all store null. That is why the output members guard against null.
        /// </summary>
        private string val = string.Empty;

        /// <summary>
        /// 基本コンストラクタ
        /// </summary>
        protected SDMStringValueBase()
        {
        }

        /// <summary>
        /// 適切なコンストラクタ
        /// </summary>
        protected SDMStringValueBase(string value)
        {
            this.val = value;
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        protected SDMStringValueBase(SDMStringValueBase src)
        {
            // A null source leaves the initial empty string.
            if (src != null)
            {
                this.val = src.val;
            }
        }

        /// <summary>
        /// 文字列値
        /// </summary>
        public string StringValue
        {
            get { return this.val; }
            set { this.val = value; }
        }

        /// <summary>
        /// 値自体の参照。文字列か文字列値オブジェクトを設定できます。
        /// </summary>
        public Object Value
        {
            get { return this; }
            set
            {
                SDMStringValueBase sdmValue = value as SDMStringValueBase;
                if (sdmValue != null)
                {
                    this.val = sdmValue.val;
                }
                else
                {
                    // A null value stores null, and any object that is not a string throws
                    // InvalidCastException.
                    this.val = (string)value;
                }
            }
        }

        /// <summary>
        /// 空文字に初期化します。
        /// </summary>
        public virtual void Reset()
        {
            this.val = string.Empty;
        }

        /// <summary>
        /// 複製し新しいインスタンスを返却します。
        /// </summary>
        public abstract Object Clone();

        /// <summary>
        /// 文字列を比較します。
        /// </summary>
        public bool Equals(SDMStringValueBase other, StringComparison comparisonType)
        {
            if (other == null)
            {
                return false;
            }
            // string.Equals treats two null values as equal. For example, two instances both
            // holding null compare true here.
            return string.Equals(this.val, other.val, comparisonType);
        }

        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            // Null is written out as an empty string.
            target.WriteString(this.val ?? string.Empty);
        }

        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            // Whatever the reader returns is stored as is, including null, with no trimming.
            this.val = source.ReadString();
        }

        public object GetObjectItem(string name)
        {
            return this;
        }

        /// <summary>
        /// 文字列表現
        /// </summary>
        public override string ToString()
        {
            return this.val ?? string.Empty;
        }
    }
}
