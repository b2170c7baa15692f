/*
 * Defines the common contract for SDM values: a Value reference, Reset and Clone, plus streaming
 * and named-item binding through the inherited interfaces. It also adds extension helpers that
 * read any ISDMValue as a string, a bool, a DateTime? or a typed clone. The helpers accept a null
 * receiver and return null or the caller's default instead of throwing. The bool and DateTime
 * conversions first try the matching concrete wrapper type and only then parse the value's
 * ToString text.
 */
using System;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// SDM用の基本的な値インターフェイス
    /// </summary>
    public interface ISDMValue : IXStreamable, IBindableObjectItemContainer
    {
        /// <summary>
        /// 値自体の参照。
        /// ※値の取得、設定を行う際に必ず使用すること。
        /// ※値が変わったかどうかを判定する際には、Cloneしたものを保持し、そちらとValue値とで判定を行う。
        /// </summary>
        Object Value { get; set; }
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        void Reset();
        /// <summary>
        /// 複製し新しいインスタンスを返却します。
        /// </summary>
        /// <returns></returns>
        Object Clone();
    }

    /// <summary>
    /// ISDMValueに関する拡張メソッド群
    /// SDMValueUtil.～と取り扱ってください。
    /// </summary>
    public static class SDMValueUtil
    {
        /// <summary>
        /// 値を文字列化して取得します。
        ///   値がnullである場合、nullを返却します。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ConvertToString(this ISDMValue value)
        {
            if (value != null)
            {
                // Goes through Value, so the text depends on what that implementation returns;
                // SDMDateTimeValue returns itself from Value, so this yields its Japanese-era
                // ToString text.
                return value.Value.ToString();
            }
            return null;
        }

        /// <summary>
        /// 値をboolへ変換して取得します。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool ConvertToBool(this ISDMValue value, bool defaultValue)
        {
            if (value != null)
            {
                SDMBoolValue boolVal = value as SDMBoolValue;
                if (boolVal != null)
                {
                    return boolVal.BoolValue;
                }
                // Parses the wrapper's own ToString, not Value; bool.TryParse accepts only "True"
                // or "False" in any letter case, with surrounding whitespace allowed, so any other
                // text falls through to defaultValue.
                string strVal = value.ToString();
                bool result;
                if (bool.TryParse(strVal, out result))
                {
                    return result;
                }
            }
            return defaultValue;
        }
      
        /// <summary>
        /// 値をDateTime?へ変換して取得を行います。
        /// </summary>
        /// <returns></returns>
        public static DateTime? ConvertToDateTime(this ISDMValue value)
        {
            if (value != null)
            {
                SDMDateTimeValue dtVal = value as SDMDateTimeValue;
                if (dtVal != null)
                {
                    return dtVal.DateTimeValue;
                }
                // An SDMDateTimeValue is handled above, so this parse serves other value types
                // whose text is a date in the current culture's formats; a failed parse yields
                // null.
                string strVal = value.ToString();
                DateTime dtVal2;
                if (DateTime.TryParse(strVal, out dtVal2))
                {
                    return dtVal2;
                }
            }
            return null;
        }

        /// <summary>
        /// 値を指定したデータ型としてクローンします。
        /// </summary>
        /// <typeparam name="TType"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TType MakeCloneValue<TType>(this ISDMValue value) where TType : class
        {
            if (value != null)
            {
                // Uses as, so a clone that is not a TType gives null rather than an exception.
                return value.Clone() as TType;
            }
            return null;
        }
    }
}
