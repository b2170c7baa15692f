
/*
 * Base for section parsers: Reader and Format are read through the owning analyzer each time, so
 * they reflect its current reader during Analyze.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo {
  internal abstract class TkbRegionParser {
    private AnalyzerBase _analyzer;
    protected TkbRegionParser(AnalyzerBase analyzer) {
      _analyzer = analyzer;
    }
    public TkbTextReader Reader { get { return _analyzer.Reader; } }
    public TkbFormat Format { get { return _analyzer.Format; } }

    public abstract void Parse();
  }
}
