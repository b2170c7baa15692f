using System;

namespace JalsaLia.Util
{
    /// <summary>
    /// 開始日から終了日までの期間
    /// </summary>
    public class DateRange
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }
    }
}
