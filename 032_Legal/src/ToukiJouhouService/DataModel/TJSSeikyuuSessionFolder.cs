/*
 * Locates a session's XML file at RootDirectory joined with SessionFileName, and loads or saves
 * the TJSSeikyuuSession stored there. The SeikyuuSession getter loads the file on first use and
 * caches it; the setter replaces the cached object. The parameterless save writes only that cached
 * object. RootDirectory must be set before any load or save, because Path.Combine throws
 * ArgumentNullException when an argument is null.
 */
using System.IO;
using Legal.Util.Externalization;

namespace Legal.ToukiJouhouService.DataModel {
	/// <summary>
	/// 請求セッションフォルダを表現する。
	/// </summary>
  public class TJSSeikyuuSessionFolder {
    /// <summary>
    /// 請求セッションフォルダのルートディレクトリ。
    /// </summary>
    public string RootDirectory { get; set; }

    private string _sessionFileName = "SeikyuuSession.xml";
    /// <summary>
    /// 請求セッションファイルの名称。
    /// </summary>
    public string SessionFileName {
      get { return _sessionFileName; }
      set {
        // Null or empty names are ignored, so the previous name, "SeikyuuSession.xml" by default,
        // stays in use.
        if (!string.IsNullOrEmpty(value)) {
          _sessionFileName = value;
        }
      }
    }

    private string MakeSeikyuuSessionFileName() {
      string fileName = Path.Combine(RootDirectory, SessionFileName);
      return fileName;
    }

    private TJSSeikyuuSession _session = null;
    public TJSSeikyuuSession SeikyuuSession {
      get { 
        if (_session == null) {
          _session = LoadSeikyuuSession();
        }
        return _session; 
      }
      set { _session = value; }
    }

    /// <summary>
    /// Reads the file anew on each call and does not touch the cached session.
    /// </summary>
    public TJSSeikyuuSession LoadSeikyuuSession() {
      string fileName = MakeSeikyuuSessionFileName();
      TJSSeikyuuSession session = TJSSeikyuuSession.Load(fileName);
      return session;
    }

    public void SaveSeikyuuSession(TJSSeikyuuSession session) {
      string fileName = MakeSeikyuuSessionFileName();
      session.Save(fileName);
    }

    public void SaveSeikyuuSession() {
      // Writes nothing if the session was never read through the getter or assigned.
      if (_session != null) {
        SaveSeikyuuSession(_session);
      }
    }
  }
}
