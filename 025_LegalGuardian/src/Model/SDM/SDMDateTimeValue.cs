/*
 * Wraps a nullable DateTime as an SDM value that renders in the Japanese imperial calendar.
 * ToString gives the full era date, and the Nen, Tsuki, Hi, Gengou and GengouNengetsu properties
 * give its parts, which GetObjectItem exposes to bindings by Japanese key names. Value returns the
 * wrapper itself and accepts only null or a DateTime. Streaming writes the DateTime's default
 * string and reads it back with DateTime.TryParse. A missing date yields empty strings from every
 * display member.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ＳＤＭの日付情報を示す値オブジェクト
    /// </summary>
    public sealed class SDMDateTimeValue : ISDMValue, ICloneable, IEquatable<SDMDateTimeValue>
    {
        #region " 基本実装 "

        /// <summary>
        /// null or emptyであるかの判断を行います。
        /// </summary>
        /// <returns></returns>
        public static bool IsNullOrEmpty(SDMDateTimeValue value)
        {
            // Treats both a null reference and a wrapper with no date as empty, so callers such as
            // the period month count can test both cases with one call.
            if (value == null)
            {
                return true;
            }
            if (value.DateTimeValue.HasValue == false)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// 基本コンストラクタ
        /// </summary>
        public SDMDateTimeValue()
        {
        }

        /// <summary>
        /// 適切なコンストラクタ
        /// </summary>
        /// <param name="value"></param>
        public SDMDateTimeValue(DateTime? value)
        {
            this.val = value;
        }

        /// <summary>
        /// 適切な日付（型に依存しない日付）
        /// </summary>
        public DateTime? DateTimeValue
        {
            get { return this.val; }
            set { this.val = value; }
        }

        /// <summary>
        /// 和暦を取得を行う
        /// </summary>
        /// <returns></returns>
        private String GetWareki()
        {
            //和暦サポート
            CultureInfo ciJpJp = new CultureInfo("ja-JP", true);
            // Only this CultureInfo's calendar is replaced, so the "gg" and "y" specifiers below
            // produce the era name and the era year instead of Gregorian values.
            ciJpJp.DateTimeFormat.Calendar = new JapaneseCalendar();

            string result = string.Empty;
            if (this.val != null)
            {
                try
                {
                    DateTime dt = this.val.Value;
                    result = dt.ToString("ggy年M月d日", ciJpJp);
                }
                catch
                {
                    // Any exception while formatting with the Japanese calendar, such as for a
                    // date before the earliest era it supports, falls back to the Gregorian year
                    // in the same 年月日 pattern under the current culture.
                    result = this.val.Value.ToString("yyyy年M月d日");
                }
            }
            return result;
        }
        #endregion

        #region " 値 "

        /// <summary>
        /// Era numbers as returned by JapaneseCalendar.GetEra; Gengou maps only these five to
        /// names, and any other era number gives an empty string.
        /// </summary>
        private const int ReiwaEra = 5;
        private const int HeiseiEra = 4;
        private const int ShowaEra = 3;
        private const int TaishoEra = 2;
        private const int MeijiEra = 1;

        /// <summary>
        /// 年
        /// </summary>
        public String Nen
        {
            get
            {
                if (val != null && val.HasValue)
                {
                    JapaneseCalendar japanCal = new JapaneseCalendar();
                    // GetYear returns the year within the era, not the Gregorian year, so the
                    // first year of Reiwa is 1; the digits are then passed through
                    // HankakuToZenkaku.
                    return JalsaLia.Util.StringUtility.HankakuToZenkaku(japanCal.GetYear(val.Value).ToString());
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 月
        /// </summary>
        public String Tsuki
        {
            get
            {
                if (val != null && val.HasValue)
                {
                    JapaneseCalendar japanCal = new JapaneseCalendar();
                    return JalsaLia.Util.StringUtility.HankakuToZenkaku(japanCal.GetMonth(val.Value).ToString());
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 日
        /// </summary>
        public String Hi
        {
            get
            {
                if (val != null && val.HasValue)
                {
                    JapaneseCalendar japanCal = new JapaneseCalendar();
                    return JalsaLia.Util.StringUtility.HankakuToZenkaku(japanCal.GetDayOfMonth(val.Value).ToString());
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 元号
        /// </summary>
        public String Gengou
        {
            get
            {
                if (val != null && val.HasValue)
                {
                    JapaneseCalendar japanCal = new JapaneseCalendar();
                    switch (japanCal.GetEra(val.Value))
                    {
                        case ReiwaEra:
                            return "令和";
                        case HeiseiEra:
                            return "平成";
                        case ShowaEra:
                            return "昭和";
                        case TaishoEra:
                            return "大正";
                        case MeijiEra:
                            return "明治";
                        default:
                            break;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 元号年月
        /// </summary>
        public String GengouNengetsu
        {
            get
            {
                if (val != null && val.HasValue)
                {
                    // Composed from Gengou, Nen and Tsuki, so it follows their rules and has no
                    // day part; for an era outside the five mapped ones the name is empty, but the
                    // year and month still appear.
                    StringBuilder value = new StringBuilder();
                    value.Append(Gengou);
                    value.Append(Nen);
                    value.Append("年");
                    value.Append(Tsuki);
                    value.Append("月");
                    return value.ToString();
                }
                return string.Empty;
            }
        }

        #endregion

        #region " 基本実装 "

        /// <summary>
        /// 値
        /// </summary>
        public Object Value
        {
            get
            {
                // Returns the wrapper, not the DateTime, so consumers of Value see this object and
                // its ToString; read DateTimeValue for the raw date.
                return this;
            }
            set
            {
                if (value == null)
                {
                    this.val = null;
                }
                else
                {
                    // A boxed DateTime unboxes into DateTime? here; any other type, including
                    // strings and other SDM values, reaches the exception below.
                    DateTime? dt = value as DateTime?;
                    if (dt != null)
                    {
                        this.val = dt;
                    }
                    else
                    {
                        throw new System.NotImplementedException();
                    }
                }
            }
        }
        /// <summary>
        /// リセットします。
        /// </summary>
        public void Reset()
        {
            this.val = null;
        }
        /// <summary>
        /// クローンを行います。
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            // DateTime? is a value type, so the clone shares no state with this instance.
            return new SDMDateTimeValue(this.val);
        }
        /// <summary>
        /// 外部へ出力をします。
        /// </summary>

        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            // Nothing is written when there is no date, and the text comes from DateTime.ToString
            // under the current culture; InternalizeFrom also parses with the current culture, so
            // reading the value back relies on a compatible culture.
            if (val.HasValue)
            {
                string dtStr = val.ToString();
                target.WriteString(dtStr);
            }
        }
        /// <summary>
        /// 内部から読み込みを行います。
        /// </summary>

        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            string dtMessage = source.ReadString();

            DateTime dtVal;
            // Empty or unparseable input leaves val unchanged rather than clearing it, so
            // internalizing into an instance that already holds a date keeps that old date.
            if ((string.IsNullOrEmpty(dtMessage) == false) &&
                (DateTime.TryParse(dtMessage, out dtVal)))
            {
                this.val = dtVal;
            }
        }

        public object GetObjectItem(string name)
        {
            // The keys are exact, case-sensitive matches; null, empty or any other name returns
            // the wrapper itself.
            if (string.IsNullOrEmpty(name) == false)
            {
                if (name.Equals("年"))
                {
                    return this.Nen;
                }
                if (name.Equals("月"))
                {
                    return this.Tsuki;
                }
                if (name.Equals("日"))
                {
                    return this.Hi;
                }
                if (name.Equals("元号年月"))
                {
                    return this.GengouNengetsu;
                }
            }
            return this;
        }

        public bool Equals(SDMDateTimeValue other)
        {
            if (other == null)
            {
                return false;
            }
            // Uses Nullable equality, so two wrappers without a date compare equal.
            return this.val.Equals(other.val);
        }

        public override bool Equals(object obj)
        {
            // Matches only a boxed DateTime equal to the wrapped date; another SDMDateTimeValue
            // passed as object is not a DateTime? and gives false.
            DateTime? dtVal = obj as DateTime?;
            return (dtVal != null && this.val.Equals(dtVal.Value));
        }

        public override int GetHashCode()
        {
            // Every wrapper without a date hashes to 0, which is consistent with the typed Equals
            // treating such wrappers as equal.
            if (this.val == null)
            {
                return 0;
            }
            return this.val.GetHashCode();
        }

        /// <summary>
        /// 空値表現
        /// </summary>
        public static readonly SDMDateTimeValue NullDateTime = new SDMDateTimeValue();

        /// <summary>
        /// The only instance state; null means no date, which every display member turns into an
        /// empty string.
        /// </summary>
        private DateTime? val = null;

        /// <summary>
        /// 文字列表現
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return GetWareki();
        }
        #endregion
    }
}
