/*
 * Units of a date range span, from Year (0) down to Day (3).
 */
namespace JalsaLia.UI.Controls
{
    public enum DateRangeSpan 
    {
        Year  = 0,
        Month = 1,
        Week  = 2,
        Day   = 3
    }
}
