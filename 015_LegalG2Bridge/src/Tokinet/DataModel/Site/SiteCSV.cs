/*
 * Models a site CSV as a header record plus data records, each holding an office code, name,
 * prefecture and start and end dates as text. TokishoSiteSet loads all records of one file through
 * SiteInfomationReader when constructed, then serves lookups by code and enumeration over that
 * list. Dates become DateTime values only when StartDateTime or EndDateTime is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Legal.FENROBEX.Tokinet;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.Tokinet.DataModel.Site {
    public class SiteHeaderRecord {
        public string Syubetsu { get; set; }
        public string VerNo { get; set; }
        public string Created { get; set; }
        public string Yobi1 { get; set; }
        public string Yobi2 { get; set; }
        public string Yobi3 { get; set; }
    }

    public class SiteDataRecord : ISiteDataRecord {

        /// <summary>
        /// ServiceCenterName and ServiceCenterCode are not copied and stay null in the clone.
        /// </summary>
        public SiteDataRecord MakeClone() {
            return new SiteDataRecord() {
                Tsuuban = this.Tsuuban,
                ToukisyoCode = this.ToukisyoCode,
                Prefecture = this.Prefecture,
                ToukisyoName = this.ToukisyoName,
                StartDate = this.StartDate,
                EndDate = this.EndDate
            };
        }

        /// <summary>
        /// Reads the first eight characters as yyyyMMdd and ignores the rest. Returns null for null
        /// or empty text, for text shorter than eight characters, for text starting with "99" such
        /// as 99999999, and, through the catch, for digits that form no valid date.
        /// </summary>
        private DateTime? ConvertDateTime(string value) {
            try {
                if (!string.IsNullOrEmpty(value)) {
                    if(!value.StartsWith("99") && (value.Length >= 8)) {
                        var year = int.Parse(value.Substring(0, 4));
                        var mon = int.Parse(value.Substring(4, 2));
                        var dat = int.Parse(value.Substring(6, 2));
                        return new DateTime(year, mon, dat);
                    }
                }
            } catch { }
            return null;
        }

        public string Tsuuban { get; set; }
        public string ToukisyoCode {get; set;}
        public string Prefecture {get; set;}
        public string ToukisyoName {get; set;}
        public string StartDate {get; set;}
        public string EndDate { get; set; }
        public string ServiceCenterName { get; set; }
        public string ServiceCenterCode { get; set; }

        public DateTime? StartDateTime {
            get { return this.ConvertDateTime(StartDate); }
        }

        public DateTime? EndDateTime {
            get { return this.ConvertDateTime(EndDate); }
        }

        /// <summary>
        /// Available means the start date is on or before today and the end date is absent or not
        /// before today, so a record ending today still counts. A missing or unparsable start date
        /// makes it unavailable; a missing end date means no end.
        /// </summary>
        public bool IsNowAvailable() {
            if (EndDateTime.HasValue && EndDateTime.Value < DateTime.Today) return false;
            if (StartDateTime.HasValue && StartDateTime.Value <= DateTime.Today) return true;
            return false;
        }

    }

    internal class TokishoSiteSet : ITokishoSiteSet {

        private TokishoSiteSetKubun _kubun;
        private string _csvFile;
        private SiteHeaderRecord _header;

        private List<ISiteDataRecord> _records = new List<ISiteDataRecord>();

        /// <summary>
        /// The file must exist and is loaded at once, so all reading happens during construction.
        /// </summary>
        public TokishoSiteSet(TokishoSiteSetKubun kubun, string csvFile) {
            if (string.IsNullOrEmpty(csvFile)) throw new ArgumentNullException("CSVファイルが指定されていません");
            if (!System.IO.File.Exists(csvFile)) throw new FileNotFoundException(csvFile + "は存在しません");
            this._kubun = kubun;
            this._csvFile = csvFile;

            this.Load();
        }

        private string CSVFilePath {
            get { return _csvFile; }
        }

        private void Load() {
            using (var reader = new SiteInfomationReader(this.CSVFilePath)) {
                _header = reader.Header;
                while (reader.Read()) {
                    _records.Add(reader.GetCloneRecord());
                }
            }
        }

        public TokishoSiteSetKubun Kubun {
            get { return _kubun; }
        }

        /// <summary>
        /// Linear scan returning the first record whose code matches under ordinal case-insensitive
        /// comparison; null when none matches.
        /// </summary>
        public ISiteDataRecord GetDataByCode(string tcode) {
            foreach (var rec in _records) {
                if (rec.ToukisyoCode.Equals(tcode, StringComparison.OrdinalIgnoreCase)) {
                    return rec;
                }
            }
            return null;
        }
        public string GetTokishoName(string tcode) {
            var data = GetDataByCode(tcode);
            if (data != null) return data.ToukisyoName;
            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string for every code; this set does no service-center lookup.
        /// </summary>
        public string GetFenrobexSCName(string sccode) {
            return string.Empty;
        }        

        public IEnumerator<ISiteDataRecord> GetEnumerator() {
            return this._records.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
}
