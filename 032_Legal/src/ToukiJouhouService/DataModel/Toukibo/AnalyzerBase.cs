/*
 * Base of register-text analyzers. Analyze wraps the data's Text in a TkbTextReader, runs the
 * OnAnalyze line loop, and then drops the reader, so Reader is usable only while Analyze is
 * running. On each line the loop asks the subclass's GetParser for a region parser. If that parser
 * consumes nothing, the loop moves on one line itself, which ensures the loop makes progress even
 * when nothing matches.
 */
using System;

namespace Legal.ToukiJouhouService.DataModel.Toukibo {
  /// <summary>
  /// 登記簿分析処理の基底クラス。
  /// </summary>
  internal abstract class AnalyzerBase {
    private TkbFormat _fmt;
    private TkbTextReader _reader;

    public abstract TkbToukibo GetToukibo();

    protected AnalyzerBase(TkbFormat fmt) {
      _fmt = fmt;
    }

    public TkbFormat Format { get { return _fmt; } }

    /// <summary>
    /// 登記簿分析の実行。
    /// </summary>
    /// <param name="tjData"></param>
    public void Analyze(ToukiJouhouData tjData) {
      if (tjData == null) {
        throw new ArgumentNullException("tjData");
      }

      _reader = new TkbTextReader(tjData.Text);

      OnAnalyze();

      _reader = null;
    }

    public TkbTextReader Reader { get { return _reader; } }

    protected void OnAnalyze() {
      while (Reader.HasMoreLines()) {
        int curPos = Reader.CurrentIdx;
        TkbRegionParser parser = GetParser();
        if (parser != null) {
          parser.Parse();
        }
        // Without this step, a line that no parser recognizes, or a parser that reads nothing,
        // would make the loop spin forever on the same index.
        if (curPos == Reader.CurrentIdx) {
          Reader.MoveNextLine();
        }
      }
    }

    /// <summary>
    /// The default returns null, so an analyzer that does not override this only walks past every
    /// line.
    /// </summary>
    protected virtual TkbRegionParser GetParser() {
      return null;
    }
  }
}
