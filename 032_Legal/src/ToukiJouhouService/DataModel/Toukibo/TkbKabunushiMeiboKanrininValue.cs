/*
 * Reads the shareholder-register administrator entry from the valid line of a register history
 * item into four strings. HasValidData is true only when a name was found.
 */
using System;
using System.Linq;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 株券発行会社で株主名簿管理人がいる場合、株主名簿管理人の情報を公開するクラスです。
    /// </summary>
    public class TkbKabunushiMeiboKanrininValue
    {
        /// <summary>
        /// インスタンスが有効なデータを保持しているかしらべます。
        /// </summary>
        public bool HasValidData
        {
            get
            {
                return !string.IsNullOrEmpty(this.Name);
            }
        }

        public string Address { get; set; }

        public string Name { get; set; }

        public string EigyousyoAddress { get; set; }

        public string EigyousyoName { get; set; }

        internal TkbKabunushiMeiboKanrininValue(TkbSyougyouBasicToukiboItem rireki)
        {
            Parse(rireki);
        }

        private void Parse(TkbSyougyouBasicToukiboItem rireki)
        {
            if (rireki == null)
                return;

            TkbSyougyouToukiLine toukiLine = rireki.ToukiLines.GetYuukouToukiLinie();
            if (toukiLine == null)
                return;

            // Any exception stops parsing and keeps whatever properties were already assigned. For
            // example, an address may be set with no name, and HasValidData still reports that as
            // invalid.
            try
            {
                TJSCharText txt = toukiLine.GetMultiLineValue();
                if (txt.IsEmptyContent() || txt.Lines.Count < 2)
                    return;

                string chk = txt.Lines[0].ToPlainFixLenString();
                if (chk.StartsWith("　　　"))//株主名簿管理人抹消
                    return;

                this.Address = txt.Lines[0].ToPlainVarLenString().Trim();
                this.Name = txt.Lines[1].ToPlainVarLenString().Trim();

                if (txt.Lines.Count > 2)
                {
                    this.EigyousyoAddress = txt.Lines[2].ToPlainVarLenString().Trim();
                    if (txt.Lines.Count > 3)
                        this.EigyousyoName = txt.Lines[3].ToPlainVarLenString().Trim();
                }
            }
            catch { }
        }
    }
}
