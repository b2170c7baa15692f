/*
 * Holds an account type, a user ID and a password, which can be copied with MakeClone and streamed
 * as three elements. Writing uses the exact element names, while reading accepts them in any
 * letter case through ordinal, case-insensitive comparison. Elements that match none of the names
 * are skipped. A new account starts as Houjin with empty strings, and the value given to the enum
 * reader as its fallback when reading the type is Kojin.
 */
using System;

using Legal.Util.Externalization;

namespace Legal.ToukiJouhouService.DataModel {
	public class TJSUserAccount : IXStreamable {
    private const string TN_UserAccountType = "UserAccountType";
    private const string TN_UserID = "UserID";
    private const string TN_Password = "Password";

    private TJSUserAccountType _atyp = TJSUserAccountType.Houjin;
    private string _usrId = string.Empty;
    private string _pwd = string.Empty;

    public TJSUserAccountType UserAccountType {
      get { return _atyp; }
      set { _atyp = value; }
    }

    public string UserID {
      get { return _usrId; }
      set { _usrId = value; }
    }

    public string Password {
      get { return _pwd; }
      set { _pwd = value; }
    }

    /// <summary>
    /// All three fields are value types or immutable strings, so the clone shares no mutable state
    /// with this object.
    /// </summary>
    public TJSUserAccount MakeClone() {
      TJSUserAccount clone = new TJSUserAccount();
      clone._atyp = this._atyp;
      clone._usrId = this._usrId;
      clone._pwd = this._pwd;

      return clone;
    }

    public void ExternalizeTo(IXExternalizeStreamElement target) {
      target.ExternalizeElement(TN_UserAccountType, _atyp);
      target.ExternalizeElement(TN_UserID, UserID);
      target.ExternalizeElement(TN_Password, Password);
    }

    private void ParseFrom(IXInternalizeStreamElement es) {
      // Because the comparison ignores case, "userid" or "USERID" in the input reach the same
      // branch as "UserID".
      if (es.ElementName.Equals(TN_UserAccountType, StringComparison.OrdinalIgnoreCase)) {
        _atyp = es.ReadFromEnumString<TJSUserAccountType>(TJSUserAccountType.Kojin);
      } else if (es.ElementName.Equals(TN_UserID, StringComparison.OrdinalIgnoreCase)) {
        UserID = es.ReadString();
      } else if (es.ElementName.Equals(TN_Password, StringComparison.OrdinalIgnoreCase)) {
        Password = es.ReadString();
      }
    }

    public void InternalizeFrom(IXInternalizeStreamElement source) {
      source.ParseFrom(ParseFrom);
    }
  }
}
