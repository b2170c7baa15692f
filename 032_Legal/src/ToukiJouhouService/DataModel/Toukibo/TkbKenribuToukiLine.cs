/*
 * Represents one row of a rights-section (権利部) record, holding the rank number, purpose,
 * reception, cause and rights-holder cells. It keeps a link to its enclosing TkbKenribuToukiWaku,
 * through which IsOtsuku is read. Its constructor is internal and is called by
 * TkbKenribuToukiWaku.AddNewToukiLine. IsNoiseLine and IsMukouToukiLine classify the row from its
 * cell texts: it is noise when both purpose and reception carry a 余白 mark, and it is treated as 抹消
 * when none of its cells holds a valid value.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部の記録項目行。
    /// </summary>
    public class TkbKenribuToukiLine
    {
        private TkbKenribuToukiWaku _waku;
        private TkbKenribuMokutekiCell _mokuteki;
        private TkbKenrisyaSonotaCell _kenrisyaSonota;

        /// <summary>
        /// コンストラクター。
        /// </summary>
        /// <param name="waku">親の記録の枠。</param>
        internal TkbKenribuToukiLine(TkbKenribuToukiWaku waku)
        {
            // Gennin is not created here and stays null until a caller sets it; IsMukouToukiLine
            // allows for that.
            _waku = waku;
            JunniBangou = new TkbKenribuJunniBangouCell();
            _mokuteki = new TkbKenribuMokutekiCell();
            Uketsuke = new TkbKenribuUketsukeCell();
            _kenrisyaSonota = new TkbKenrisyaSonotaCell();
        }

        /// <summary>
        /// 記録項目の枠。
        /// </summary>
        public TkbKenribuToukiWaku ToukiWaku
        {
            get
            {
                return _waku;
            }
        }

        /// <summary>
        /// 順位番号のセル。
        /// </summary>
        public TkbKenribuJunniBangouCell JunniBangou
        {
            get;
            set;
        }

        /// <summary>
        /// 目的のセル。
        /// </summary>
        public TkbKenribuMokutekiCell Mokuteki
        {
            get
            {
                return _mokuteki;
            }
        }

        /// <summary>
        /// 受付年月日のセル。
        /// </summary>
        public TkbKenribuUketsukeCell Uketsuke
        {
            get;
            set;
        }

        /// <summary>
        /// 権利者他の事項の原因のセル。
        /// </summary>
        public TkbSingleLineToukiItemCell Gennin
        {
            get;
            set;
        }

        /// <summary>
        /// 権利者他の事項のセル。
        /// </summary>
        public TkbKenrisyaSonotaCell KenrisyaSonota
        {
            get
            {
                return _kenrisyaSonota;
            }
        }

        /// <summary>
        /// 記録項目の枠は乙区であるかどうか。
        /// </summary>
        public bool IsOtsuku
        {
            // Read through the record and its section, so it follows the 区 the record was created
            // in.
            get
            {
                return _waku.IsOtsuku;
            }
        }

        /// <summary>
        /// 余白行のようなノイズ行であるかどうかを判断する。
        /// </summary>
        /// <returns>ノイズ行であるかどうか</returns>
        public bool IsNoiseLine()
        {
            // Both the purpose cell and the reception cell must carry the 余白 mark; one of them
            // alone does not make the row noise.
            if (Mokuteki.RawText.HasYohakuMark() && Uketsuke.RawText.HasYohakuMark())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 抹消登記記録項目行であるかどうかを判断する。
        /// </summary>
        /// <returns>抹消登記行であるかどうか</returns>
        public bool IsMukouToukiLine()
        {
            // 順位番号のセル
            if (EvalYuukouCell(JunniBangou.RawText))
            {
                return false;
            }

            // 目的のセル
            if (EvalYuukouCell(Mokuteki.RawText))
            {
                return false;
            }

            // 受付年月日のセル
            if (EvalYuukouCell(Uketsuke.RawText))
            {
                return false;
            }

            // 権利者その他の事項の「原因」のセル
            if (Gennin != null && EvalYuukouCell(Gennin.RawText))
            {
                return false;
            }

            // 権利者その他の事項の中の登記事項
            foreach (TkbKenribuToukiJikouItem item in KenrisyaSonota.GetToukiJikouItems())
            {
                if (EvalYuukouCell(item.RawText))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A cell counts as valid when its text exists, has no 余白 mark, is not empty and has no
        /// underline character. This is the same test as TkbToukiItemCell.IsYuukouCell, except that
        /// a null text is also accepted here and counts as not valid.
        /// </summary>
        private bool EvalYuukouCell(TJSCharText cellText)
        {
            if (cellText != null &&
                !cellText.HasYohakuMark() && !cellText.IsEmptyContent() && !cellText.HasUnderlineChar())
            {
                return true;
            }

            return false;
        }
    }
}
