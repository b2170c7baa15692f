/*
 * Exercises the date range picker view model: a range is built from a key date, a span, an
 * interval and a direction, and the tests check where it starts and ends. Picker fixes the key
 * date first, and every expected range is traced from it. Move runs the previous, next and current
 * handlers directly, without their commands. The remaining tests round-trip the settings through a
 * KVBag, load an empty bag, and copy a clone's edits back into the original.
 */
using System;
using System.Reflection;
using JalsaLia.UI.Controls;
using JalsaLia.Util;
using Xunit;

namespace Legal.Tests.JalsaLiaUI
{
    public class DateRangePickerVMTests
    {
        /// <summary>
        /// Every expected range in these tests is worked out from this key date, which falls on a
        /// Wednesday.
        /// </summary>
        private static readonly DateTime Key = new DateTime(2020, 5, 20);

        /// <summary>A picker whose key date is 2020-05-20, as after the user sets Start.</summary>
        private static DateRangePickerVM Picker(DateRangeSpan span, int interval, DateRangeDirection direction)
        {
            var vm = new DateRangePickerVM();
            vm.Span = span;
            vm.Start = Key;
            vm.Direction = direction;
            vm.Interval = interval;
            return vm;
        }

        /// <summary>
        /// The move commands are UIRelayCommands, whose constructor subscribes to WPF's
        /// CommandManager, which Mono lacks; the test runs the handler that the command executes.
        /// </summary>
        private static void Move(DateRangePickerVM vm, string handler)
        {
            // The lookup is by exact name among non-public instance methods, so a renamed handler
            // gives null and the test fails with a NullReferenceException; null is passed as the
            // command parameter.
            typeof(DateRangePickerVM).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(vm, new object[] { null });
        }

        /// <summary>
        /// With an interval of two, each case expects the key's own period plus one more on the
        /// direction's side. A year backward covers the key's year and the one before, a month
        /// forward covers the key's month and the next, a week backward spans Sunday to Saturday
        /// across two weeks, and a day forward covers the key day and the next.
        /// </summary>
        [Theory]
        [InlineData(DateRangeSpan.Year, DateRangeDirection.Backward, "2019-01-01", "2020-12-31")]
        [InlineData(DateRangeSpan.Month, DateRangeDirection.Forward, "2020-05-01", "2020-06-30")]
        [InlineData(DateRangeSpan.Week, DateRangeDirection.Backward, "2020-05-10", "2020-05-23")]
        [InlineData(DateRangeSpan.Day, DateRangeDirection.Forward, "2020-05-20", "2020-05-21")]
        public void TwoSpansRunFromTheHeadToTheTailOnTheDirectionsSideOfTheKeyDate(DateRangeSpan span, DateRangeDirection direction, string start, string end)
        {
            var vm = Picker(span, 2, direction);

            Assert.Equal(DateTime.Parse(start), vm.Start.Date);
            Assert.Equal(DateTime.Parse(end), vm.End.Date);
        }

        [Fact]
        public void MovingBackAndForthStepsByTheWholeRange()
        {
            // Three months backward ends with the key's month, so the range starts at the head of
            // the month two months earlier.
            var vm = Picker(DateRangeSpan.Month, 3, DateRangeDirection.Backward);
            Assert.Equal(new DateTime(2020, 3, 1), vm.Start.Date);

            // One step back moves the whole range by three months, and its tail falls on the last
            // day of a leap-year February.
            Move(vm, "onMovePrevious");
            Assert.Equal(new DateTime(2019, 12, 1), vm.Start.Date);
            Assert.Equal(new DateTime(2020, 2, 29), vm.End.Date);

            // Two steps forward go from the earlier range, past the starting one, to the three
            // months after the key's month.
            Move(vm, "onMoveNext");
            Move(vm, "onMoveNext");
            Assert.Equal(new DateTime(2020, 6, 1), vm.Start.Date);
            Assert.Equal(new DateTime(2020, 8, 31), vm.End.Date);

            // Moving to current ignores the key date and ends the range at the tail of today's
            // month.
            Move(vm, "onMoveCurrent");
            Assert.Equal(DateUtility.GetMonthTail(DateTime.Today).Date, vm.End.Date);
        }

        [Fact]
        public void KVBagRoundTripKeepsTheSettings()
        {
            // Ranged is switched off after Picker so the round trip can show that a non-default
            // false survives.
            var vm = Picker(DateRangeSpan.Week, 4, DateRangeDirection.Forward);
            vm.Ranged = false;

            IKVBag kvb = vm.ToKVBag();
            var back = new DateRangePickerVM();
            back.FromKVBag(kvb);

            // The direction is stored under this key, spelled as it stands, as the enum's name.
            Assert.Equal(DateRangeDirection.Forward.ToString(), kvb[" direction"]);
            Assert.False(back.Ranged);
            Assert.Equal(DateRangeSpan.Week, back.Span);
            Assert.Equal(4, back.Interval);
            Assert.Equal(DateRangeDirection.Forward, back.Direction);
            Assert.Equal(vm.Start, back.Start);
            Assert.Equal(vm.End, back.End);
        }

        [Fact]
        public void AnEmptyBagGivesTheDefaults()
        {
            var vm = Picker(DateRangeSpan.Year, 5, DateRangeDirection.Forward);

            // An empty bag overwrites every setting that Picker made, restoring the defaults
            // rather than keeping the old values.
            vm.FromKVBag(new KVBag());

            Assert.False(vm.Ranged);
            Assert.Equal(DateRangeSpan.Month, vm.Span);
            Assert.Equal(1, vm.Interval);
            Assert.Equal(DateRangeDirection.Backward, vm.Direction);
            Assert.Equal(DateUtility.GetMonthHead(DateTime.Today), vm.Start);
        }

        [Fact]
        public void TheSettingDialogsCloneCarriesItsChangesBack()
        {
            var vm = Picker(DateRangeSpan.Month, 1, DateRangeDirection.Backward);
            // The clone is edited while the original stays on its own one-month range, as the next
            // assertion checks.
            var clone = vm.GetClone();
            clone.IsDaySpan = true;
            clone.Interval = 10;
            Assert.Equal(new DateTime(2020, 5, 1), vm.Start.Date);

            vm.CopyFrom(clone);

            Assert.Equal(DateRangeSpan.Day, vm.Span);
            // Ten days counted back with the key day included start nine days before it, and the
            // range ends on the key date.
            Assert.Equal(new DateTime(2020, 5, 11), vm.Start.Date);
            Assert.Equal(Key, vm.End.Date);
        }
    }
}
