/*
 * Holds a System.Version as a model value in the "major.minor[.build[.revision]]" form, with null
 * meaning unset. It can be set from a Version, a string or another instance, and it round-trips
 * through the XML streams. It also orders and equates by version number. Unset sorts below every
 * set version, and two unset values are equal.
 */
using System;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ＳＤＭのバージョン値定義クラス（"1.2.3.4"の形式）
    /// </summary>
    public sealed class SDMVersionValue : ISDMValue, ICloneable, IComparable<SDMVersionValue>, IEquatable<SDMVersionValue>
    {
        private Version val;

        /// <summary>
        /// 基本コンストラクタ
        /// </summary>
        public SDMVersionValue()
        {
        }

        /// <summary>
        /// 適切なコンストラクタ
        /// </summary>
        public SDMVersionValue(Version value)
        {
            this.val = value;
        }

        /// <summary>
        /// バージョン。未設定ならnull。
        /// </summary>
        public Version VersionValue
        {
            get { return this.val; }
            set { this.val = value; }
        }

        /// <summary>
        /// 値自体の参照。Version、文字列かバージョン値オブジェクトを設定できます。
        /// </summary>
        public Object Value
        {
            get { return this; }
            set
            {
                SDMVersionValue sdmValue = value as SDMVersionValue;
                if (sdmValue != null)
                {
                    this.val = sdmValue.val;
                }
                else if (value is string)
                {
                    // A string goes through the Version constructor, which needs two to four
                    // numeric parts. "1.2" parses, but "1" or "1.x" throws.
                    this.val = new Version((string)value);
                }
                else
                {
                    // A null value clears the version, and any other type throws
                    // InvalidCastException.
                    this.val = (Version)value;
                }
            }
        }

        public void Reset()
        {
            this.val = null;
        }

        public Object Clone()
        {
            // Sharing the reference is enough because System.Version is immutable.
            return new SDMVersionValue(this.val);
        }

        /// <summary>
        /// 未設定のバージョンは書き出しません。
        /// </summary>
        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            // When unset, no text is written, and InternalizeFrom reads an empty element back as
            // unset.
            if (this.val != null)
            {
                target.WriteString(this.val.ToString());
            }
        }

        /// <summary>
        /// 空の要素は未設定として読み込みます。
        /// </summary>
        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            string s = source.ReadString();
            // The value is trimmed before parsing, so " 1.2.3 " becomes 1.2.3.
            this.val = string.IsNullOrEmpty(s) ? null : new Version(s.Trim());
        }

        public object GetObjectItem(string name)
        {
            return this;
        }

        /// <summary>
        /// バージョンを比較します。未設定のバージョンはどのバージョンより古いものとします。
        /// </summary>
        public int CompareTo(SDMVersionValue other)
        {
            Version otherVal = (other == null) ? null : other.val;
            if (this.val == null)
            {
                // Unset against unset gives 0, and unset against any version gives -1. The other
                // way round, Version.CompareTo(null) returns 1. Versions compare part by part, so
                // 1.2 is below 1.10.
                return (otherVal == null) ? 0 : -1;
            }
            return this.val.CompareTo(otherVal);
        }

        public bool Equals(SDMVersionValue other)
        {
            // object.Equals makes two unset versions equal. A null argument is never equal.
            return other != null && object.Equals(this.val, other.val);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SDMVersionValue);
        }

        public override int GetHashCode()
        {
            // An unset version hashes to 0, which matches Equals treating two unset values as
            // equal.
            return (this.val == null) ? 0 : this.val.GetHashCode();
        }

        public override string ToString()
        {
            return (this.val == null) ? string.Empty : this.val.ToString();
        }
    }
}
