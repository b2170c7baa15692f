using System;
using JalsaLia.Model.Calendar;
using JalsaLia.Util;
using Xunit;

namespace Legal.Tests.JalsaLia
{
    /// <summary>
    /// A schedule read back from its database record (ScheduleDA reads the view into a key-value bag).
    /// </summary>
    public class ScheduleRecordTests
    {
        [Fact]
        public void TimedRecord_StaysTimedWhenItsStatusIsReadAfterTheAllDayFlag()
        {
            var bag = new KVBag();
            bag.SetValue("schedule_id", Guid.NewGuid().ToString("N"));
            bag.SetValue("all_day", "0");
            bag.SetValue("status", "confirmed");

            var schedule = new Schedule();
            schedule.FromKVBag(bag);

            Assert.Equal(ScheduleStatus.Confirmed, schedule.Status);
            Assert.False(schedule.XAllday);
        }
    }
}
