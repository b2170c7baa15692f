/*
 * Defines the header and data row types for service-center site information. SiteDataRecord stores
 * every field as text and turns the start and end date strings into dates each time they are read.
 * From those dates it decides whether a row is in effect today. MakeClone copies all eight text
 * fields into a new record.
 */
using System;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Xml.XPath;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer.Resources.FenrobexSC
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
        public string Yobi4 { get; set; }
        public string Yobi5 { get; set; }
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
                ServiceCenterCode = this.ServiceCenterCode,
                ToukisyoCode = this.ToukisyoCode,
                Prefecture = this.Prefecture,
                ServiceCenterName = this.ServiceCenterName,
                ToukisyoName = this.ToukisyoName,
                StartDate = this.StartDate,
                EndDate = this.EndDate,
            };
        }

        DateTime? ConvertDateTime(string value)
        {
            try
            {
                // Only strings of at least eight characters that do not start with 99 are parsed,
                // as a four-digit year, a two-digit month and a two-digit day; any characters
                // after the eighth are ignored. Empty, short or 99-prefixed values give null, as
                // does any value whose parsing or date construction throws, because the catch
                // swallows it.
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

            // An end date before today rules the row out, while a missing or unparsable end date
            // sets no end limit. After that, the row is in effect only if its start date parses
            // and is today or earlier, so a missing start date or a future one gives false.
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
