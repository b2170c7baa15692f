/*
 * Reads a Shift_JIS service-center CSV one record at a time. The constructor opens the file and
 * parses the header line at once. After that, each Read call moves to the next non-blank line and
 * parses it into a fresh SiteDataRecord. Splitting and field cleanup are shared with
 * SiteInfomationReader, but the column order here differs, with the service-center code in column
 * 1 and the name in column 4.
 */
using System;
using System.IO;
using System.Text;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.TestServer.Resources.Site;

namespace Legal.FENROBEX.Tokinet.TestServer.Resources.FenrobexSC
{
    /// <summary>
    /// サービスセンター情報CSV（Shift_JIS）の読み込みです。
    /// 1行目がヘッダー（種別,版数,作成日,予備1..5）、以降が
    /// 通番,サービスセンターコード,登記所コード,都道府県,サービスセンター名,開始日,終了日 です。
    /// </summary>
    public class FenrobexSCInfomationReader : IDisposable
    {
        private readonly StreamReader _reader;
        private SiteDataRecord _current;

        public FenrobexSCInfomationReader(TokishoSiteSetKubun kubun, string csvFile)
        {
            // The kubun is only stored, for callers to read back; reading the file does not depend
            // on it.
            Kubun = kubun;
            _reader = new StreamReader(csvFile, Encoding.GetEncoding(932));
            // The header is consumed here, so the first Read call returns the first data line;
            // missing header columns become empty strings through Field.
            string[] h = SiteInfomationReader.Split(_reader.ReadLine());
            Header = new SiteHeaderRecord
            {
                Syubetsu = SiteInfomationReader.Field(h, 0), VerNo = SiteInfomationReader.Field(h, 1),
                Created = SiteInfomationReader.Field(h, 2), Yobi1 = SiteInfomationReader.Field(h, 3),
                Yobi2 = SiteInfomationReader.Field(h, 4), Yobi3 = SiteInfomationReader.Field(h, 5),
                Yobi4 = SiteInfomationReader.Field(h, 6), Yobi5 = SiteInfomationReader.Field(h, 7),
            };
        }

        public TokishoSiteSetKubun Kubun { get; private set; }

        public SiteHeaderRecord Header { get; private set; }

        public bool Read()
        {
            string line;
            while ((line = _reader.ReadLine()) != null)
            {
                // Blank or whitespace-only lines are skipped, so Read returns false only at end of
                // file.
                if (line.Trim().Length == 0)
                    continue;
                string[] f = SiteInfomationReader.Split(line);
                _current = new SiteDataRecord
                {
                    Tsuuban = SiteInfomationReader.Field(f, 0), ServiceCenterCode = SiteInfomationReader.Field(f, 1),
                    ToukisyoCode = SiteInfomationReader.Field(f, 2), Prefecture = SiteInfomationReader.Field(f, 3),
                    ServiceCenterName = SiteInfomationReader.Field(f, 4), StartDate = SiteInfomationReader.Field(f, 5),
                    EndDate = SiteInfomationReader.Field(f, 6),
                };
                return true;
            }
            // At end of file the current record is cleared, so GetCloneRecord may only be called
            // after Read has returned true.
            _current = null;
            return false;
        }

        public SiteDataRecord GetCloneRecord()
        {
            // Returns a copy, so a caller may keep it after the next Read replaces the current
            // record.
            return _current.MakeClone();
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
