/*
 * A list of site-right land rows that can be looked up by the land symbol.
 */
using System;
using System.Collections.Generic;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 区分建物の表題部の最初の事項の地番及び建物の敷地権の表示にあたる行のコレクションです。
    /// </summary>
    public class TkbIttouShikichikenLineCollection : List<TkbIttouShikichikenLine>
    {
        /// <summary>
        /// 引数で与えられた符号と同じ符号を保持する敷地権の地番に対応するインスタンスを返します。
        /// ただし、パースに失敗したインスタンスは無視されます。
        /// </summary>
        public TkbIttouShikichikenLine GetShikichikenLine(string fugou)
        {
            // Returns null when fugou is null or empty, or when no row matches. Rows whose symbol
            // cell is null or fails IsYuukouCell are skipped. The comparison is an exact ordinal
            // match on the trimmed plain text. The loop never stops early, so when symbols repeat,
            // the last matching row wins.
            TkbIttouShikichikenLine rtnLine = null;

            if (!string.IsNullOrEmpty(fugou))
            {
                foreach (TkbIttouShikichikenLine l in this)
                {
                    if (l.TochiFugou != null && l.TochiFugou.IsYuukouCell())
                    {
                        string f = l.TochiFugou.GetPlainVarString();
                        if (!string.IsNullOrEmpty(f) && f.Equals(fugou))
                        {
                            rtnLine = l;
                        }
                    }
                }
            }
            return rtnLine;
        }
    }
}
