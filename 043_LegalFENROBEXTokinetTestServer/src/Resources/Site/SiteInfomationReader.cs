/*
 * Reads the Shift_JIS office CSV: the header is parsed in the constructor, then Read advances
 * through the data lines, skipping blank ones. Split and Field are also used by
 * FenrobexSCInfomationReader.
 */
using System;
using System.IO;
using System.Text;

namespace Legal.FENROBEX.Tokinet.TestServer.Resources.Site
{
    /// <summary>
    /// 登記所情報CSV（site_information.csv, Shift_JIS）の読み込みです。
    /// 1行目がヘッダー（種別,版数,作成日,予備1..3）、以降が 通番,登記所コード,都道府県,登記所名,開始日,終了日 です。
    /// </summary>
    public class SiteInfomationReader : IDisposable
    {
        private readonly StreamReader _reader;
        private SiteDataRecord _current;

        public SiteInfomationReader(string csvFile)
        {
            _reader = new StreamReader(csvFile, Encoding.GetEncoding(932));
            // For an empty file ReadLine returns null, and Split turns that into one empty field,
            // so every header value becomes an empty string.
            string[] h = Split(_reader.ReadLine());
            Header = new SiteHeaderRecord
            {
                Syubetsu = Field(h, 0), VerNo = Field(h, 1), Created = Field(h, 2),
                Yobi1 = Field(h, 3), Yobi2 = Field(h, 4), Yobi3 = Field(h, 5),
            };
        }

        public SiteHeaderRecord Header { get; private set; }

        /// <summary>
        /// 次のレコードへ進みます（空行は飛ばします）。
        /// </summary>
        public bool Read()
        {
            string line;
            while ((line = _reader.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                string[] f = Split(line);
                _current = new SiteDataRecord
                {
                    Tsuuban = Field(f, 0), ToukisyoCode = Field(f, 1), Prefecture = Field(f, 2),
                    ToukisyoName = Field(f, 3), StartDate = Field(f, 4), EndDate = Field(f, 5),
                };
                return true;
            }
            _current = null;
            return false;
        }

        public SiteDataRecord GetCloneRecord()
        {
            return _current.MakeClone();
        }

        internal static string[] Split(string line)
        {
            // Splits on every comma, including any inside quotes; a null line gives an array with
            // one empty field.
            return (line ?? string.Empty).Split(',');
        }

        internal static string Field(string[] fields, int idx)
        {
            // Trims spaces first and then surrounding quotes, so ` "東京" ` becomes `東京`; an index
            // past the end, such as 5 on a four-column line, gives an empty string.
            return idx < fields.Length ? fields[idx].Trim().Trim('"') : string.Empty;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
