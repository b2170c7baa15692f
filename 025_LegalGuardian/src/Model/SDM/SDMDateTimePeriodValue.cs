/*
 * Models a date period as a property set with two mandatory SDMDateTimeValue items, Start and End,
 * whose definitions are static fields passed to the base constructor. Both ends are read and
 * written through the base property accessors. GetNumberOfMonth counts how many calendar months
 * the period touches, returning 0 when either end is missing or the end falls before the start.
 */
using System;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ＳＤＭの日付値（期間）定義クラス
    /// </summary>
    public class SDMDateTimePeriodValue : SDMPropertySet
    {
        /// <summary>
        /// Static, so every instance shares one definition; the Start and End accessors pass these
        /// same objects to the base get and set calls.
        /// </summary>
        private static ISDMPropertyDef StartPropertyDef = new SDMPropertyDef("Start", typeof(SDMDateTimeValue)){ AliasNames = new string[] { "開始" }};
        private static ISDMPropertyDef EndPropertyDef = new SDMPropertyDef("End", typeof(SDMDateTimeValue)) { AliasNames = new string[] { "終了" }};
        private static ISDMPropertySetDef SDMDateTimeRangeValuePropertySetDef =
            new SDMPropertySetDef(
                typeof(SDMDateTimePeriodValue),
                new SDMPropertySetItemDef(StartPropertyDef) { IsMandatory = true },
                new SDMPropertySetItemDef(EndPropertyDef) { IsMandatory = true });

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SDMDateTimePeriodValue()
            : base(SDMDateTimeRangeValuePropertySetDef)
        {
        }

        /// <summary>
        /// 開始日
        /// </summary>
        public SDMDateTimeValue Start
        {
            get { return (SDMDateTimeValue)GetPropertyValue(StartPropertyDef); }
            set { SetPropertyValue(StartPropertyDef, value); }
        }

        /// <summary>
        /// 終了日
        /// </summary>
        public SDMDateTimeValue End
        {
            get { return (SDMDateTimeValue)GetPropertyValue(EndPropertyDef); }
            set { SetPropertyValue(EndPropertyDef, value); }
        }

        /// <summary>
        /// 月数を取得する。
        /// </summary>
        public int GetNumberOfMonth()
        {
            if (SDMDateTimeValue.IsNullOrEmpty(this.Start) || SDMDateTimeValue.IsNullOrEmpty(this.End))
            {
                return 0;
            }

            return SDMDateTimePeriodValue.GetNumberOfMonth(Start.DateTimeValue.Value, End.DateTimeValue.Value);
        }

        /// <summary>
        /// 月数を取得する。
        /// </summary>
        private static int GetNumberOfMonth(DateTime startDt, DateTime endDt)
        {
            if (endDt < startDt)
            {
                return 0;
            }

            // Both dates are moved to the first of their month, so the day is ignored; the loop
            // steps e back one month at a time until it reaches s, and the final increment counts
            // the start month itself. For a start in mid-January and an end in early March of the
            // same year, e goes from March to February to January, ret becomes 2, and 3 is
            // returned; two dates in the same month give 1.
            var s = new DateTime(startDt.Year, startDt.Month, 1);
            var e = new DateTime(endDt.Year, endDt.Month, 1);

            var ret = 0;
            while (s < e)
            {
                e = e.AddMonths(-1);
                ret++;
            }
            ret++;
            return ret;
        }

    }
}
