/*
 * States a schedule can carry; Confirmed is 0, so it is the enum's default value.
 */
namespace JalsaLia.Model.Calendar
{
    public enum ScheduleStatus
    {
        Confirmed,
        Tentative,
        Cancelled
    }
}
