/*
 * Holds the date range that the parent selection view model uses to filter records by a date
 * column. It turns the range into query expressions and shows each bound as an era-based Japanese
 * date. Setting either bound through its property, or stepping a whole month with the two
 * commands, makes the parent drop its cached list so that the next read runs the query again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using JalsaLia.Database;
using JalsaLia.UI.Core.Util;
using JalsaLia.UI.Core.Controls;
using System.Globalization;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;

namespace JalsaLia.QUABEVIK.ToukiJoho.Select
{
    public class ToukiJohoSelectDateTime : VMBase
    {
        /// <summary>
        /// Parent view model whose cached record list is cleared after every change to the range.
        /// </summary>
        private ToukiJohoSelectVM parent;
        private DateTime? startDate = null;
        private DateTime? endDate = null;

        public ToukiJohoSelectDateTime(ToukiJohoSelectVM parent)
        {
            this.parent = parent;
        }

        private void UpdateToukiboCollection()
        {
            this.parent.UpdateToukiboCollection();
        }

        public DateTime? StartDate
        {
            get
            {
                return this.startDate;
            }
            set
            {
                // Store, notify, then clear the parent's cache, so that the rebuilt list reads the
                // new value.
                this.startDate = value;
                OnPropertyChanged("StartDate");
                this.UpdateToukiboCollection();
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return this.endDate;
            }
            set
            {
                this.endDate = value;
                OnPropertyChanged("EndDate");
                this.UpdateToukiboCollection();
            }
        }

        public string StartDateWareki
        {
            get
            {
                // With the Japanese calendar applied, "gg" is the era name and "y" is the year
                // within that era, not the Gregorian year.
                return this.ToWareki(this.StartDate, "ggy年M月d日");
            }
        }

        public string EndDateWareki
        {
            get
            {
                return this.ToWareki(this.EndDate, "ggy年M月d日");
            }
        }

        /// <summary>
        /// Returns an empty string when the date is null. Otherwise it builds a new ja-JP culture
        /// on each call.
        /// </summary>
        private string ToWareki(DateTime? date, string format)
        {
            if (date.HasValue == true)
            {
                CultureInfo culture = new CultureInfo("ja-JP");
                JapaneseCalendar jc = new JapaneseCalendar();
                // The culture must carry the JapaneseCalendar before formatting, or the era and
                // era-year specifiers would be formatted against the culture's default Gregorian
                // calendar.
                culture.DateTimeFormat.Calendar = jc;
                return date.Value.ToString(format, culture);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns zero, one or two expressions on the column given by name, one for each bound
        /// that is set. Both use string comparison of the text from ToDateTimeStr, so the range
        /// only works if that text sorts in time order.
        /// </summary>
        public List<QueryExpression> GetExpressions(string name)
        {
            List<QueryExpression> exprs = new List<QueryExpression>();
            
            if (this.StartDate != null)
            {
                // The time of day is dropped, so the lower bound is midnight at the start of the
                // chosen day.
                DateTime sd = new DateTime(this.StartDate.Value.Year, this.StartDate.Value.Month, this.StartDate.Value.Day, 0, 0, 0);
                string sdStr = ToukiJohoFudousan.ToDateTimeStr(sd);
                // The date text is compared as a string; the operator quotes it as a string
                // literal.
                exprs.Add(new QueryExpression() { TargetProp = name, Operator = QueryOperator.StringLargerThan, Literal = sdStr, Not = false });
            }
            if (this.EndDate != null)
            {
                DateTime ed = new DateTime(this.EndDate.Value.Year, this.EndDate.Value.Month, this.EndDate.Value.Day, 0, 0, 0);
                // The upper bound is midnight of the next day, so records from any time on the end
                // day fall below it. For example, an EndDate of the 31st at 15:00 becomes 00:00 on
                // the 1st of the next month.
                ed = ed.AddDays(1);
                string edStr = ToukiJohoFudousan.ToDateTimeStr(ed);
                exprs.Add(new QueryExpression() { TargetProp = name, Operator = QueryOperator.StringSmaller, Literal = edStr, Not = false });
            }

            return exprs;
        }

        /// <summary>
        /// Raises change notifications without clearing the parent's cache. The month commands need
        /// this because they write the backing fields directly.
        /// </summary>
        public void Refresh()
        {
            OnPropertyChanged("StartDate");
            OnPropertyChanged("EndDate");
        }

        /// <summary>
        /// A new command is returned on each read. It moves the range to the whole month before the
        /// current start. For example, a start in March becomes 1 February, and the end becomes 1
        /// March minus one day, which is 28 or 29 February.
        /// </summary>
        public ICommand MovePrevCommand
        {
            get
            {
                return new RelayCommand((parameter) =>
                {
                    try
                    {
                        // Does nothing while no start date is set. Any end date is overwritten and
                        // not used to pick the month.
                        if (this.startDate != null)
                        {
                            DateTime fwd = this.startDate.Value;
                            fwd = fwd.AddMonths(-1);
                            // The fields are written directly rather than through the setters, so
                            // the parent's cache is cleared only once, after both bounds are in
                            // place.
                            this.startDate = new DateTime(fwd.Year, fwd.Month, 1, 0, 0, 0);
                            // Reads the new start back through the property. The end is always the
                            // last day of the start's month.
                            this.endDate = this.StartDate.Value.AddMonths(1).AddDays(-1);
                            Refresh();
                            UpdateToukiboCollection();
                        }
                    }
                    catch { }
                });
            }
        }

        /// <summary>
        /// Same as the previous-month command, one month forward. A start of 31 January first
        /// becomes 28 or 29 February through AddMonths clamping, then the day is reset to 1, so the
        /// range becomes all of February.
        /// </summary>
        public ICommand MoveNextCommand
        {
            get
            {
                return new RelayCommand((parameter) =>
                {
                    try
                    {
                        if (this.startDate != null)
                        {
                            DateTime fwd = this.startDate.Value;
                            fwd = fwd.AddMonths(1);
                            this.startDate = new DateTime(fwd.Year, fwd.Month, 1, 0, 0, 0);
                            this.endDate = this.StartDate.Value.AddMonths(1).AddDays(-1);
                            Refresh();
                            UpdateToukiboCollection();
                        }
                    }
                    catch { }
                });
            }
        }

    }
}
