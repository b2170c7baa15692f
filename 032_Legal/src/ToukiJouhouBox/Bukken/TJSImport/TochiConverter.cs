/*
 * Imports a land register's hyoudaibu by copying Chiban, Chimoku and Chiseki from its current
 * touki line into the property hyoudaibu. Unlike the building converters, it touches no list.
 */
using Legal.ToukiJouhouService.DataModel.Toukibo;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    /// <summary>
    /// TkrBukkenTJSConverterCtx
    /// </summary>
    internal class TochiConverter : HyoudaibuConverterBase
    {
        public TochiConverter(TkrBukkenData bukkenData, TkbTochiToukibo tochi)
            : base(bukkenData, tochi)
        {
            this._tochi = tochi;
        }

        private TkbTochiToukibo _tochi;
        public TkbTochiHyoudaibu TochiHyoudaibu { get { return this._tochi.TochiHyoudaibu; } }

        protected override void OnImport()
        {

            // Only the current line is read; earlier lines in the history are not copied.
            TkbTochiToukiLine tLin = TochiHyoudaibu.TochiToukiLines.GetCurrentToukiLine();
            this.BukkenHyoudai.Chiban = tLin.Chiban.GetPlainVarString();
            this.BukkenHyoudai.Chimoku = tLin.Chimoku.GetPlainVarString();
            this.BukkenHyoudai.Chiseki = tLin.Chiseki.GetPlainVarString();

        }
    }
}
