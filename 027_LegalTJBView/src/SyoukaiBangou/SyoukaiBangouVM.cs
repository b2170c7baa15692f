/*
 * Exposes one Syoukai XML element as display fields, deriving the start and end dates from its
 * text and reading or writing its Used flag in place.
 */
using System;
using System.Xml.Linq;
using System.Windows;

namespace Legal.TJBView.SyoukaiBangou
{
    public class SyoukaiBangouVM : BaseDataVM
    {
        private XElement _element = null;
        public SyoukaiBangouVM(XElement element)
        {
            _element = element;
        }

        public SyoukaiBangouCollectionVM Parent { set; get; }

        public string No
        {
            get
            {
                if (_element != null) return _element.Element("SyoukaiNo").Value;
                return string.Empty;
            }
        }

        public string Start
        {
            get
            {
                if (StartDate != null) return StartDate.Value.ToString("yyyy/MM/dd");
                return string.Empty;
            }
        }

        public DateTime? StartDate
        {
            get
            {
                try
                {
                    // The issue value is read as yyyyMMdd: characters 0 to 3 give the year, 4 to 5
                    // the month and 6 to 7 the day. A missing element, short or non-numeric text
                    // or an impossible date yields null, which makes Start and End empty.
                    string ymd = _element.Element("SyoukaiNoIssuedYMD").Value;
                    int year = int.Parse(ymd.Substring(0, 4));
                    int month = int.Parse(ymd.Substring(4, 2));
                    int day = int.Parse(ymd.Substring(6, 2));
                    var date = new DateTime(year, month, day);
                    return date;
                }
                catch
                {
                    return null;
                }
            }
        }

        public string End
        {
            get
            {
                if (StartDate != null)
                {
                    // End is the start date plus SyoukaiNoLimit days, so a limit of 30 gives the
                    // date 30 days after the start; a non-numeric limit gives an empty string.
                    string limit = _element.Element("SyoukaiNoLimit").Value;
                    int limitDays;
                    if (int.TryParse(limit, out limitDays))
                    {
                        var end = StartDate.Value.AddDays(limitDays);
                        return end.ToString("yyyy/MM/dd");
                    }
                }
                return string.Empty;
            }
        }

        public bool Used
        {
            get
            {
                try
                {
                    // Only the exact text 1 counts as used; any other value or a missing element
                    // reads as false.
                    if (_element.Element("Used").Value == "1") return true;
                } catch { }
                return false;
            }

            set
            {
                try
                {
                    // Writes 1 or 0 into the shared element and refreshes the parent view so the
                    // filter and sort see the new value; without a Parent the write still happens
                    // and the refresh failure is swallowed.
                    if (value)
                    {
                        _element.Element("Used").Value = "1";
                    }
                    else
                    {
                        _element.Element("Used").Value = "0";
                    }
                    Parent.CollectionView.Refresh();
                }
                catch { }
            }
        }

        public System.Windows.Media.Brush BackColorBrush
        {
            get
            {
                if (Used) return System.Windows.Media.Brushes.LightGray;
                return System.Windows.Media.Brushes.White;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return !IsReadOnly;
            }
        }

        public override bool IsReadOnly
        {
            get { return base.IsReadOnly; }
            set
            {
                // IsEnabled is derived from IsReadOnly, so its notice is raised only when the
                // value really changes.
                if (base.IsReadOnly != value)
                {
                    base.IsReadOnly = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

    }
}
