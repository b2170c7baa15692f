/*
 * Holds the regex strings used by a title-section record parser, and picks a pattern set by
 * format. Each set has a test pattern carrying the field's key words, a looser record pattern that
 * only captures the columns, and a delimiter pattern for the ruled row between records.
 * TkbFudousanRecordAltPattern pairs a new-format set with an old-format set and chooses between
 * them through TkbFormat.IsNewFormat.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 表題部記録のパターン。
    /// </summary>
    class TkbFudousanRecordPattern
    {
        string _matchTest;
        string _rec;
        string _delim;

        /// <summary>
        /// Builds a set with no delimiter pattern (string.Empty).
        /// </summary>
        public TkbFudousanRecordPattern(string matchTestPtn, string recptn)
            : this(matchTestPtn, recptn, string.Empty)
        {
        }

        public TkbFudousanRecordPattern(string matchTestPtn, string recptn, string delimptn)
        {
            _matchTest = matchTestPtn;
            _rec = recptn;
            _delim = delimptn;
        }

        public string MatchTestPattern
        {
            get
            {
                return _matchTest;
            }
        }

        public string RecordPattern
        {
            get
            {
                return _rec;
            }
        }
        public string DelimPattern
        {
            get
            {
                return _delim;
            }
        }
    }

    /// <summary>
    /// 表題部記録の代替パターン。
    /// </summary>
    class TkbFudousanRecordAltPattern
    {
        TkbFudousanRecordPattern _old;
        TkbFudousanRecordPattern _new;

        /// <summary>
        /// Takes the new-format set first and the old-format set second; swapping them would give
        /// each format the other's columns.
        /// </summary>
        public TkbFudousanRecordAltPattern(TkbFudousanRecordPattern newptn, TkbFudousanRecordPattern oldptn)
        {
            _new = newptn;
            _old = oldptn;
        }

        public TkbFudousanRecordPattern OldPattern
        {
            get
            {
                return _old;
            }
        }

        public TkbFudousanRecordPattern NewPattern
        {
            get
            {
                return _new;
            }
        }

        /// <summary>
        /// The set is chosen on each call from fmt.IsNewFormat, so one static instance serves both
        /// formats.
        /// </summary>
        public TkbFudousanRecordPattern GetRecordPattern(TkbFormat fmt)
        {
            if (fmt.IsNewFormat)
            {
                return NewPattern;
            }

            return OldPattern;
        }
    }
}
