/*
 * Parses tabular register records that span several text lines, each record made of consecutive
 * lines that match RecordPattern, with records divided by one line that matches DelimPattern.
 * Parse calls OnNewRecord at the start of each record and OnMatch once per matching line. It stops
 * at the first line that neither matches nor is a delimiter, then sets IsParsed, after which
 * IsMatch always returns false. The alternative-pattern subclass leaves the choice of pattern to
 * the format, which it supplies on the first access to Pattern.
 */
using System;
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo {
  /// <summary>
  /// 登記簿は、同じ形式のレコードをパースするルーチンを多用する。
  /// このクラスは、登記簿のレコードをパースするためのクラス。
  /// レコードのふるまいを詳細に指定する場合は、このクラスから派生して
  /// 拡張するとよい。
  /// </summary>
  internal class TkbFudousanRecordParser {
    bool isParsed;
    private OnMatchCallback _onMatch;

    public TkbFudousanRecordParser() { }
    public delegate void OnMatchCallback(TkbTextReader reader, Match mc);
    public TkbFudousanRecordParser(TkbFudousanRecordPattern pattern) {
      _pattern = pattern;
    }

    public bool IsParsed {
      get { return isParsed; }
      set { isParsed = value; }
    }

    TkbFudousanRecordPattern _pattern;
    public TkbFudousanRecordPattern Pattern {
      get {
        // The pattern comes lazily from the subclass hook and is cached, so the hook runs at most
        // once while it returns non-null.
        if (_pattern == null) {
          _pattern = OnGetRecordPattern();
        }
        // Throws when neither the constructor, the setter nor the hook supplied a pattern.
        if (_pattern == null) {
          throw new ArgumentNullException("pattern");
        }
        return _pattern;
      }
      set { _pattern = value; }
    }

    protected virtual TkbFudousanRecordPattern OnGetRecordPattern() {
      // OnGetRecordPatternもしくはPatternプロパティで
      // パターンを設定してください。
      return null;
    }

    public bool IsMatch(TkbTextReader reader) {
      // Once Parse has run, this instance reports no further matches, so each instance is meant
      // for one parse.
      if (isParsed) { return false; }

      bool isMatch = reader.IsRegexMatch(Pattern.MatchTestPattern);
      return isMatch;
    }

    protected virtual void OnMatch(TkbTextReader reader, Match mc) {
    }

    protected virtual void OnNewRecord() {
    }
    protected virtual void OnBeforeParse(TkbTextReader reader) { }

    public void Parse(TkbTextReader reader) {
      if (reader == null) {
        throw new ArgumentNullException("reader");
      }
      if (Pattern == null) {
        throw new ArgumentNullException("pattern");
      }
      OnBeforeParse(reader);

      bool isNewRecord = false;
      // Trace for the lines R1, R2, D, R3, X, where the Rs match, D is a delimiter and X is
      // neither. R1 gives OnNewRecord and OnMatch, and R2 gives OnMatch on the same record. At D
      // there is no match, so the flag resets, D is consumed and R3 matches, giving OnNewRecord
      // and OnMatch. At X the loop ends with the reader left on X.
      Match mc = reader.RegexMatch(Pattern.RecordPattern);
      while (mc.Success) {
        if (!isNewRecord) {
          OnNewRecord();
          isNewRecord = true;
        }
        if (this._onMatch != null) {
          this._onMatch(reader, mc);
        } else {
          OnMatch(reader, mc);
        }
        reader.MoveNextLine();
        // Stops if the end of the text is reached after the line just consumed.
        if (!reader.HasMoreLines()) {
          break;
        }
        mc = reader.RegexMatch(Pattern.RecordPattern);
        if (!mc.Success) {
          // Resetting the flag makes the next matching line start a new record through
          // OnNewRecord.
          isNewRecord = false;
          if (!string.IsNullOrEmpty(Pattern.DelimPattern)) {
            if (reader.IsRegexMatch(Pattern.DelimPattern)) {
              if (reader.HasMoreLines()) {
                reader.MoveNextLine();  // 区切り行を消化
                mc = reader.RegexMatch(Pattern.RecordPattern);
              }
            }
          }
        }
      } // while(mc.Success)
      // Set even when not a single line matched, so a failed attempt also blocks later IsMatch
      // calls.
      isParsed = true;
    }
  }


  /// <summary>
  /// 登記簿の権利部（列未確定）のパース処理。
  /// </summary>
  internal class TkbFudousanAltRecordParserBase : TkbFudousanRecordParser {
    private TkbFormat _fmt;
    private TkbFudousanRecordAltPattern _altPtn;

    protected TkbFudousanAltRecordParserBase(TkbFormat fmt, TkbFudousanRecordAltPattern altPtn) {
      _fmt = fmt;
      _altPtn = altPtn;
    }

    public TkbFormat Format { get { return _fmt; } }

    /// <summary>
    /// Resolved once, on the first access to Pattern, from the format given at construction.
    /// </summary>
    protected override TkbFudousanRecordPattern OnGetRecordPattern() {
      return _altPtn.GetRecordPattern(_fmt);
    }
  }
}
