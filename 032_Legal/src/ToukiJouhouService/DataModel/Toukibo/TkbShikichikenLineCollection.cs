using System.Collections.Generic;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 区分建物の表題部の 2 番目以降の事項の敷地権の表示の行にあたる行のコレクションです。
    /// </summary>
    public class TkbShikichikenLineCollection : List<TkbShikichikenLine>
    {
    }
}
