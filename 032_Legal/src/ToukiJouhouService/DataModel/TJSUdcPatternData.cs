/*
 * Keeps UDC patterns in two collections chosen by each pattern's DotPattern; AddPattern validates
 * through TJSUdcPattern and routes the result, and Clear empties both.
 */
using System;

namespace Legal.ToukiJouhouService.DataModel
{
    public class TJSUdcPatternData
    {
        private TJSUdcPatternCollection _udc24 = new TJSUdcPatternCollection();
        private TJSUdcPatternCollection _udc12 = new TJSUdcPatternCollection();

        #region UDC24

        public TJSUdcPatternCollection Udc24
        {
            get { return this._udc24; }
        }

        #endregion
        #region UDC12

        public TJSUdcPatternCollection Udc12
        {
            get { return this._udc12; }
        }

        #endregion

        public void Clear()
        {
            this.Udc12.Clear();
            this.Udc24.Clear();
        }

        public void AddPattern(string code, string data)
        {
            // Invalid code or data throws here, before anything is stored.
            TJSUdcPattern p = new TJSUdcPattern(code,data);
            // Only a DotPattern of exactly "1212" goes to Udc12: data "ab1212xyz" lands there, and
            // any other slice goes to Udc24.
            if (p.DotPattern.Equals("1212"))
            {
                this.Udc12.SetPattern(p);
            }
            else
            {
                this.Udc24.SetPattern(p);
            }
        }
    }
}
