/*
 * Names two directions for a date range, Backward (0) and Forward (1).
 */
namespace JalsaLia.UI.Controls
{
    public enum DateRangeDirection
    {
        Backward = 0,
        Forward  = 1,
    }
}
