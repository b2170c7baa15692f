/*
 * Immutable code and pattern-data pair, checked in the constructor; DotPattern and BitData are
 * fixed slices of the data.
 */
using System;

namespace Legal.ToukiJouhouService.DataModel
{
    public class TJSUdcPattern
    {
        private string _code;
        private string _data;

        public TJSUdcPattern(string code, string data)
        {
            if ( string.IsNullOrEmpty(code) )
            {
                // An empty string throws ArgumentNullException too, not only null.
                throw new ArgumentNullException("code");
            }
            this._code = code;
            if ( string.IsNullOrEmpty(data) )
            {
                throw new ArgumentNullException("data");
            }
            // A length of at least 7 guarantees that characters 2-5 exist for DotPattern and that
            // BitData has at least one character; shorter data throws ArgumentException.
            if ( data.Length < 7 )
            {
                throw new ArgumentException("パターンデータが不正です");
            }
            this._data = data;
        }

        public string Code
        {
            get { return this._code; }
        }

        public string Data
        {
            get { return this._data; }
        }

        public string DotPattern
        {
            get
            {
                return _data.Substring(2, 4);
            }
        }

        public string BitData
        {
            get
            {
                return _data.Substring(6);
            }
        }
    }
}
