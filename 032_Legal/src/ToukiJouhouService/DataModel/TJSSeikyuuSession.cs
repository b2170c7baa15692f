/*
 * Holds one request session, made up of its state, service kind, request and result collections
 * and application parameters, and round-trips it through XML. Save writes the five values as child
 * elements of a "SeikyuuSession" root, in the order ExternalizeTo lists them. Load creates an
 * empty session, and InternalizeFrom hands each child element to ParseFrom, which picks the member
 * by exact, case-sensitive element name. Requests always exists and is refilled in place, while
 * Results and AppParams stay null unless the file has their elements or a caller sets them.
 */
using Legal.Util.Externalization;

namespace Legal.ToukiJouhouService.DataModel {
	/// <summary>
  /// 請求モデル。請求一つ分からなるセッションファイルを表す。
  /// </summary>
  public class TJSSeikyuuSession: IXStreamable {
    public const string TN_SeikyuuSession = "SeikyuuSession";
    private const string TN_State = "State";
    private const string TN_ServiceKubun = "ServiceKubun";
    private const string TN_Requests = "Requests";
    private const string TN_Results = "Results";
    private const string TN_AppParams = "AppParams";

    private TJSSeikyuuCtxState _state;
    public TJSSeikyuuCtxState State {
      get { return _state; }
      set { _state = value; }
    }

    private TJSServiceKubun _srvKubun;
    public TJSServiceKubun ServiceKubun {
      get { return _srvKubun; }
      set { _srvKubun = value; }
    }

    /// <summary>
    /// 請求情報。
    /// </summary>
    private TJSSeikyuuCtxCollection _requests = new TJSSeikyuuCtxCollection();
    public TJSSeikyuuCtxCollection Requests {
      get { return _requests; }
    }

    /// <summary>
    /// 結果。
    /// </summary>
    private TJSSeikyuuCtxCollection _results;
    public TJSSeikyuuCtxCollection Results {
      get { return _results; }
      set { _results = value; }
    }

    public TJSAppParams AppParams { get; set; }
    
    public static TJSSeikyuuSession Load(string fileName) {
      TJSSeikyuuSession session = new TJSSeikyuuSession();
      ExternalizationUtil.InternalizeXmlFrom(fileName, session);
      return session;
    }

    public void Save(string fileName) {
      this.ExternalizeXmlTo(fileName, TJSSeikyuuSession.TN_SeikyuuSession, true);
    }

    public void ExternalizeTo(IXExternalizeStreamElement target) {
      target.ExternalizeElement(TN_State, State);
      target.ExternalizeElement(TN_ServiceKubun, ServiceKubun);
      
      target.ExternalizeElement(TN_Requests, _requests);
      target.ExternalizeElement(TN_Results, _results);
      target.ExternalizeElement(TN_AppParams, AppParams);
    }

    private void ParseFrom(IXInternalizeStreamElement es) {
      // Elements whose names match none of the cases below are ignored. A second element with the
      // same name replaces what the first one loaded.
      switch (es.ElementName) {
        case TN_State:
          // Miseikyuu is the fallback value handed to the enum reader.
          State = es.ReadFromEnumString<TJSSeikyuuCtxState>(TJSSeikyuuCtxState.Miseikyuu);
          break;
        case TN_ServiceKubun:
          ServiceKubun = es.ReadFromEnumString<TJSServiceKubun>(TJSServiceKubun.Unknown);
          break;
        case TN_Requests:
          // Clearing first makes the file's content replace, not add to, any requests already in
          // the collection.
          _requests.Clear();
          _requests.InternalizeFrom(es);
          break;
        case TN_Results:
          // A fresh collection is made each time, so a Results element always replaces the
          // previous one.
          _results = new TJSSeikyuuCtxCollection();
          _results.InternalizeFrom(es);
          break;
        case TN_AppParams:
          AppParams = new TJSAppParams();
          AppParams.InternalizeFrom(es);
          break;
      }
    }

    public void InternalizeFrom(IXInternalizeStreamElement source) {
      source.ParseFrom(ParseFrom);
    }
  }
}
