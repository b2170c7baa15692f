/*
 * Defines the header and data row types for registry-office site information, with the same date
 * handling and availability rule as the service-center records. MakeClone copies the Tsuuban, the
 * registry-office code and name, the prefecture, and the start and end date strings into a new
 * record.
 */
using System;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Xml.XPath;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer.Resources.Site
{
    /// <summary>
    /// サービスセンターのヘッダー情報です。
    /// </summary>
    public class SiteHeaderRecord
    {
        public string Syubetsu { get; set; }
        public string VerNo { get; set; }
        public string Created { get; set; }
        public string Yobi1 { get; set; }
        public string Yobi2 { get; set; }
        public string Yobi3 { get; set; }
    }

    /// <summary>
    /// サービスセンター情報です。
    /// </summary>
    public class SiteDataRecord : ISiteDataRecord
    {
        public SiteDataRecord MakeClone()
        {
            return new SiteDataRecord()
            {
                Tsuuban = this.Tsuuban,
                ToukisyoCode = this.ToukisyoCode,
                Prefecture = this.Prefecture,
                ToukisyoName = this.ToukisyoName,
                StartDate = this.StartDate,
                EndDate = this.EndDate,
            };
        }

        DateTime? ConvertDateTime(string value)
        {
            try
            {
                // Parses the first eight characters as year, month and day. Empty values, values
                // under eight characters, values starting with 99, and any value whose parsing or
                // date construction throws all return null.
                if (!string.IsNullOrEmpty(value) &&
                    value.StartsWith("99") == false &&
                    value.Length >= 8)
                {
                    int year = int.Parse(value.Substring(0, 4));
                    int month = int.Parse(value.Substring(4, 2));
                    int day = int.Parse(value.Substring(6, 2));
                    return new DateTime(year, month, day);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Dates are kept as raw strings and converted only when StartDateTime or EndDateTime is
        /// read.
        /// </summary>
        public string Tsuuban { get; set; }
        public string ToukisyoCode { get; set; }
        public string Prefecture { get; set; }
        public string ToukisyoName { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string ServiceCenterName { get; set; }
        public string ServiceCenterCode { get; set; }

        public DateTime? StartDateTime
        {
            get { return ConvertDateTime(StartDate); }
        }

        public DateTime? EndDateTime
        {
            get { return ConvertDateTime(EndDate); }
        }

        public bool IsNowAvailable()
        {
            DateTime? v;

            // A parsed end date before today makes the row unavailable. Otherwise the row is
            // available only when a parsed start date is today or earlier, so a missing start date
            // means unavailable.
            v = this.EndDateTime;
            if (v.HasValue)
            {
                if (v.Value < DateTime.Today)
                {
                    return false;
                }
            }

            v = this.StartDateTime;
            if (v.HasValue)
            {
                if (v.Value <= DateTime.Today)
                {
                    return true;
                }
            }

            return false;
        }
    }




}
