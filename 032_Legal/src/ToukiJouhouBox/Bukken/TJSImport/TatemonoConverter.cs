/*
 * Copies a building register's hyoudaibu into the property hyoudaibu. It takes the house number,
 * then kind, structure and floor area from the current touki line, and then rebuilds the
 * attached-building list. The static DoTatemonoHyoudaibuImport is shared with KubunConverter,
 * which passes its kubun hyoudaibu to it.
 */
using Legal.ToukiJouhouService.DataModel.Toukibo;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    /// <summary>
    /// TkrBukkenTJSConverterCtx
    /// </summary>
    internal class TatemonoConverter : HyoudaibuConverterBase
    {
        public TatemonoConverter(TkrBukkenData bukkenData, TkbTatemonoToukibo tatemono)
            : base(bukkenData, tatemono)
        {
            this._tate = tatemono;
        }

        private TkbTatemonoToukibo _tate;
        public TkbTatemonoHyoudaibu TatemonoHyoudaibu { get { return this._tate.TatemonoHyoudaibu; } }

        protected override void OnImport()
        {
            DoTatemonoHyoudaibuImport(BukkenHyoudai, TatemonoHyoudaibu);
        }

        public static void DoTatemonoHyoudaibuImport(TkrBukkenHyoudaibu bukkenHyoudai, TkbTatemonoHyoudaibu tatemonoHdi)
        {
            bukkenHyoudai.KaokuBangou = tatemonoHdi.GetKaokuBangouPlainString();
            TkbTatemonoToukiLine tLine = tatemonoHdi.TatemonoToukiLines.GetCurrentToukiLine();
            bukkenHyoudai.Syurui = tLine.Syurui.GetPlainVarString();
            bukkenHyoudai.Kouzou = tLine.Kouzou.GetPlainVarString();
            bukkenHyoudai.Yukamenseki = tLine.Yukamenseki.GetPlainVarString();

            // 付属
            bukkenHyoudai.FuzokuTatemonoList.Clear();

            // The list is cleared before refilling. Only attached-building lines with a valid
            // Fugou cell are copied; the others are skipped.
            foreach(TkbFuzokuTatemonoToukiLine fuLin in tatemonoHdi.FuzokuTatemonoToukiLines)
            {
                if( fuLin.Fugou.IsYuukouCell() )
                {
                    TkrFuzokuTatemono f = new TkrFuzokuTatemono();
                    f.Fugou = fuLin.Fugou.GetPlainVarString();
                    f.Syurui = fuLin.Syurui.GetPlainVarString();
                    f.Kouzou = fuLin.Kouzou.GetPlainVarString();
                    f.Yukamenseki = fuLin.Yukamenseki.GetPlainVarString();
                    bukkenHyoudai.FuzokuTatemonoList.Add( f );
                }

            }
        }

    }
}
