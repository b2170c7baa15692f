using System;

namespace JalsaLia.UI.Controls
{
    /// <summary>
    /// 開始日と終了日の組で表す期間
    /// </summary>
    public class DateRange
    {
        /// <summary>
        /// 期間の開始日
        /// </summary>
        public DateTime Start { get; set; }

        /// <summary>
        /// 期間の終了日
        /// </summary>
        public DateTime End { get; set; }
    }
}
