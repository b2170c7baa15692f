/*
 * Imports the hyoudaibu of a kubun register into the property data. Building fields come from
 * TatemonoConverter's shared routine, followed by the shikichiken lines and then the ittou
 * building values. Each usable shikichiken line is split into individual fugou, and each fugou
 * becomes one entry: in the fuzoku list, tagged with the fuzoku building fugou, or in the main
 * list. FillShikichikenValue then completes each entry by looking its fugou up in the ittou
 * hyoudaibu's shikichiken lines. Both lists are cleared first, so the import replaces earlier
 * data.
 */
using System;
using Legal.ToukiJouhouService.DataModel.Toukibo;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    /// <summary>
    /// TkrBukkenTJSConverterCtx
    /// </summary>
    internal class KubunConverter : HyoudaibuConverterBase
    {

        public KubunConverter(TkrBukkenData bukkenData, TkbKubunToukibo kubun)
            : base(bukkenData, kubun)
        {
            this._kubun = kubun;
        }


        private TkbKubunToukibo _kubun;
        /// <summary>
        /// This is read from _kubun on each access rather than stored.
        /// </summary>
        public TkbKubunHyoudaibu KubunHyoudaibu { get { return this._kubun.KubunHyoudaibu; } }

        public TkrIttouHyoudaibu BukkenIttou { get { return BukkenData.Ittou; } }

        protected override void OnImport()
        {
            // 建物表示の処理
            TatemonoConverter.DoTatemonoHyoudaibuImport(this.BukkenHyoudai, this.KubunHyoudaibu);

            #region 敷地、付属建物の敷地
            // 敷地
            BukkenHyoudai.ShikichikenList.Clear();
            // 付属建物の敷地
            BukkenHyoudai.FuzokuShikichikenList.Clear();

            // A line is used only if its TochiFugou cell is valid, Syurui is present and Syurui's
            // raw text has no underline character; any other line is skipped.
            foreach (TkbShikichikenLine shLin in KubunHyoudaibu.ShikichikenLines)
            {
                if (shLin.TochiFugou.IsYuukouCell() && shLin.Syurui != null && !shLin.Syurui.RawText.HasUnderlineChar())
                {   // あるよ
                    TkbShikichikenGennin gennin = shLin.GetShikichikenGennin();
                    if (gennin.IsFuzokuTatemonoShikichiken)
                    {// 付属建物の敷地
                        string fuugouArray = shLin.TochiFugou.GetPlainVarString();
                        // Example: "1・2、3" gives three entries with fugou "1", "2" and "3";
                        // RemoveEmptyEntries drops the blanks left by doubled separators.
                        string[] fugouArr = fuugouArray.Split(new char[] { '・', '、' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach(string fugou in fugouArr )
                        {
                            TkrFuzokuShikichiken f = new TkrFuzokuShikichiken();
                            f.FuzokuFugou = gennin.FuzokuTatemonoFugou;
                            FillShikichikenValue(f, shLin, fugou);
                            BukkenHyoudai.FuzokuShikichikenList.Add(f);
                        }
                    }
                    else
                    {
                        string fuugouArray = shLin.TochiFugou.GetPlainVarString();
                        string[] fugouArr = fuugouArray.Split(new char[] { '・', '、' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string fugou in fugouArr)
                        {
                            TkrShikichiken s = new TkrShikichiken();

                            FillShikichikenValue(s, shLin, fugou);
                            BukkenHyoudai.ShikichikenList.Add(s);
                        }

                    }
                }
            }
            #endregion

            // 一棟
            {// 一括用

                // The ittou values come from the current value of the building name, which is
                // stored in IttouTatemonoBangou, and from the current ittou touki line.
                this.BukkenIttou.IttouTatemonoBangou = this.KubunHyoudaibu.IttouHyoudaibu.IttouTatemonoMeisyou.GetCurrentValue().GetPlainVarString();
                TkbTatemonoToukiLine tLine = KubunHyoudaibu.IttouHyoudaibu.IttouTatemonoToukiLines.GetCurrentToukiLine();
                this.BukkenIttou.IttouKouzou = tLine.Kouzou.GetPlainVarString();
                this.BukkenIttou.IttouYukamenseki = tLine.Yukamenseki.GetPlainVarString();
            }

        }

        /// <summary>
        /// Fills the fields common to both shikichiken kinds. An empty fugouValue falls back to the
        /// line's whole TochiFugou text.
        /// </summary>
        private void FillShikichikenValue(TkrShikichikenBase shikichiken, TkbShikichikenLine sLine, string fugouValue)
        {

            if (string.IsNullOrEmpty(fugouValue))
            {
                shikichiken.Fugou = sLine.TochiFugou.GetPlainVarString();
            }
            else
            {
                shikichiken.Fugou = fugouValue;
            }
            shikichiken.Syurui = sLine.Syurui.GetPlainVarString();
            shikichiken.Wariai = sLine.Wariai.GetPlainVarString();

            // 一括表記のやつをえらぶ
            TkbIttouShikichikenLine isLine = KubunHyoudaibu.IttouHyoudaibu.IttouShikichikenLines.GetShikichikenLine(shikichiken.Fugou);
            // When no ittou line matches the fugou, SyozaiChiban, Chimoku and Chiseki are left
            // unset.
            if (isLine != null)
            {
                shikichiken.SyozaiChiban = isLine.SyozaiChiban.GetPlainVarString();
                shikichiken.Chimoku = isLine.Chimoku.GetPlainVarString();
                shikichiken.Chiseki = isLine.Chiseki.GetPlainVarString();

            }
        }
    }
}
