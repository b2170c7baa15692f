/*
 * Holds a pair made of a location text and a tiban code, both empty by default. The pair streams
 * as the elements "SyozaiText" and "TibanCode" and can be copied with MakeClone. When reading,
 * ParseFrom matches these names case-sensitively and skips any other element, so a missing element
 * leaves its field empty.
 */
using Legal.Util.Externalization;

namespace Legal.ToukiJouhouService.DataModel {
  public class TJSSyozaiCtx : IXStreamable {
    private const string TN_SyozaiText = "SyozaiText";
    private const string TN_TibanCode = "TibanCode";

    private string _syozaiTxt = string.Empty;
    private string _tibancode = string.Empty;

    /// <summary>
    /// Strings are immutable, so copying both fields gives a clone that changes independently of
    /// the source.
    /// </summary>
    public TJSSyozaiCtx MakeClone() {
      TJSSyozaiCtx clone = new TJSSyozaiCtx();
      clone._syozaiTxt = this._syozaiTxt;
      clone._tibancode = this._tibancode;
      return clone;
    }

    public string SyozaiText {
      get { return _syozaiTxt; }
      set { _syozaiTxt = value; }
    }

    public string TibanCode {
      get { return _tibancode; }
      set { _tibancode = value; }
    }

    public void ExternalizeTo(IXExternalizeStreamElement target) {
      target.ExternalizeElement(TN_SyozaiText, _syozaiTxt);
      target.ExternalizeElement(TN_TibanCode, _tibancode);
    }

    private void ParseFrom(IXInternalizeStreamElement es) {
      switch (es.ElementName) {
        case TN_SyozaiText:
          _syozaiTxt = es.ReadString();
          break;
        case TN_TibanCode:
          _tibancode = es.ReadString();
          break;
      }
    }

    public void InternalizeFrom(IXInternalizeStreamElement source) {
      source.ParseFrom(ParseFrom);
    }
  }
}
