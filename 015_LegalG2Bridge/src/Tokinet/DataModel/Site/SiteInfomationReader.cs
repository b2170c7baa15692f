/*
 * Reads a site_information.csv stream row by row. The constructor consumes the header line into
 * Header. Each Read call then advances to the next non-blank row and stores it as the current
 * record, which ToukisyoCode, ToukisyoName, Prefecture and GetCloneRecord read. Every line goes
 * through Split, so a short row gives empty strings instead of failing.
 */
using System;
using System.IO;
using System.Text;
using Legal.G2Bridge.Tokinet.DataModel.Site;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// 登記所情報CSV（site_information.csv）を一行ずつ読む。
    /// 1行目はヘッダ（種別,版番号,作成日,予備1,予備2,予備3）、2行目以降は
    /// 通番,登記所コード,都道府県,登記所名,開始日,終了日,サービスセンター名,サービスセンターコード。
    /// </summary>
    public class SiteInfomationReader : IDisposable
    {
        private TextReader _reader;
        private SiteDataRecord _current;

        /// <summary>
        /// The reader owns the file stream opened here and closes it when Dispose disposes the
        /// StreamReader.
        /// </summary>
        public SiteInfomationReader(string csvFile)
            : this(File.OpenRead(csvFile))
        {
        }

        public SiteInfomationReader(Stream stream)
        {
            // BOMがあればそれに従い、無ければShift_JISで読む
            _reader = new StreamReader(stream, Encoding.GetEncoding(932), true);
            // An empty stream gives a null line, which Split turns into empty strings, so every
            // Header field is empty.
            var fields = Split(_reader.ReadLine());
            Header = new SiteHeaderRecord()
            {
                Syubetsu = fields[0],
                VerNo = fields[1],
                Created = fields[2],
                Yobi1 = fields[3],
                Yobi2 = fields[4],
                Yobi3 = fields[5],
            };
        }

        public SiteHeaderRecord Header { get; private set; }

        /// <summary>
        /// 次のレコードに進む。空行は読み飛ばし、終わりならfalse
        /// </summary>
        public bool Read()
        {
            string line;
            while ((line = _reader.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                var f = Split(line);
                _current = new SiteDataRecord()
                {
                    Tsuuban = f[0],
                    ToukisyoCode = f[1],
                    Prefecture = f[2],
                    ToukisyoName = f[3],
                    StartDate = f[4],
                    EndDate = f[5],
                    ServiceCenterName = f[6],
                    ServiceCenterCode = f[7],
                };
                return true;
            }
            // After Read returns false the current record is null. The accessors and
            // GetCloneRecord may only be used after Read has returned true.
            _current = null;
            return false;
        }

        public string ToukisyoCode
        {
            get { return _current.ToukisyoCode; }
        }

        public string ToukisyoName
        {
            get { return _current.ToukisyoName; }
        }

        public string Prefecture
        {
            get { return _current.Prefecture; }
        }

        public SiteDataRecord GetCloneRecord()
        {
            return _current.MakeClone();
        }

        /// <summary>
        /// カンマで区切り、足りない列は空文字にする
        /// </summary>
        private static string[] Split(string line)
        {
            // There are always eight slots, the width of a data row. Columns past the eighth are
            // dropped and missing ones become empty; for example, "1, A01 ,X" gives 1, A01, X
            // followed by five empty strings.
            var result = new string[8];
            var values = (line ?? string.Empty).Split(',');
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = i < values.Length ? values[i].Trim() : string.Empty;
            }
            return result;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
