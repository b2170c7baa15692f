/*
 * Stores a bool as a model value that can be cloned, written to and read from the XML streams, and
 * reset to false.
 */
using System;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ＳＤＭの真偽値定義クラス
    /// </summary>
    public sealed class SDMBoolValue : ISDMValue, ICloneable
    {
        /// <summary>
        /// Defaults to false, so the parameterless constructor and Reset give the same state.
        /// </summary>
        private bool val;

        /// <summary>
        /// 基本コンストラクタ
        /// </summary>
        public SDMBoolValue()
        {
        }

        /// <summary>
        /// 適切なコンストラクタ
        /// </summary>
        public SDMBoolValue(bool value)
        {
            this.val = value;
        }

        /// <summary>
        /// 真偽値
        /// </summary>
        public bool BoolValue
        {
            get { return this.val; }
            set { this.val = value; }
        }

        /// <summary>
        /// 値自体の参照。boolか真偽値オブジェクトを設定できます。
        /// </summary>
        public Object Value
        {
            get { return this; }
            set
            {
                SDMBoolValue sdmValue = value as SDMBoolValue;
                // Accepts another SDMBoolValue or a boxed bool. Anything else throws
                // InvalidCastException, and null throws on unboxing.
                this.val = (sdmValue != null) ? sdmValue.val : (bool)value;
            }
        }

        /// <summary>
        /// falseに初期化します。
        /// </summary>
        public void Reset()
        {
            this.val = false;
        }

        public Object Clone()
        {
            return new SDMBoolValue(this.val);
        }

        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            target.WriteBool(this.val);
        }

        /// <summary>
        /// 空の要素はfalseとして読み込みます。
        /// </summary>
        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            string s = (source.ReadString() ?? string.Empty).Trim();
            // Only "1" or "true" in any case counts as true after trimming; for example, " TRUE "
            // is true, and "yes", "0" or a missing value are false.
            this.val = s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public object GetObjectItem(string name)
        {
            // The name is ignored, and the value itself is returned for any name.
            return this;
        }

        public override string ToString()
        {
            return this.val.ToString();
        }
    }
}
