using System.Collections.Generic;
using Legal.Util.Externalization;

namespace Legal.ToukiJouhouService.DataModel {
  /// <summary>
  /// Name/value bag of strings. Each entry is stored as one element named after its key.
  /// </summary>
  public class TJSNVBag : IXStreamable {
    private Dictionary<string, string> _values = new Dictionary<string, string>();

    /// <summary>
    /// An unset key gives null.
    /// </summary>
    public string GetValue(string key) {
      string value;
      return _values.TryGetValue(key, out value) ? value : null;
    }

    public void SetValue(string key, string value) {
      _values[key] = value;
    }

    /// <summary>
    /// Copies every entry into the other bag, replacing entries with the same key there.
    /// </summary>
    public void CopyTo(TJSNVBag bag) {
      foreach (KeyValuePair<string, string> kv in _values) {
        bag._values[kv.Key] = kv.Value;
      }
    }

    public void ExternalizeTo(IXExternalizeStreamElement target) {
      foreach (KeyValuePair<string, string> kv in _values) {
        target.ExternalizeElement(kv.Key, kv.Value);
      }
    }

    private void ParseFrom(IXInternalizeStreamElement es) {
      _values[es.ElementName] = es.ReadString();
    }

    public void InternalizeFrom(IXInternalizeStreamElement source) {
      source.ParseFrom(ParseFrom);
    }
  }
}
