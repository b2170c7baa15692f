/*
 * View model for the password dialog. It holds the staff member being confirmed, the text the user
 * typed, and whether that text equals the member's stored password. The user can switch to another
 * member through the staff selection dialog, after which the name, ID and entity bindings are
 * re-announced.
 */
using System.Windows.Input;
using Legal.Fenbera.Staff.Model;
using JalsaLia.UI.Core.Util;

namespace Legal.Fenbera.Staff
{
  public class PasswordVM : VMBase
  {
    #region コンストラクタ
    public PasswordVM(StaffEntity entity)
    {
      _entity = entity;
    }

    private StaffEntity _entity;
    #endregion

    #region プロパティ
    public Legal.Fenbera.Staff.Model.StaffEntity Entity
    {
      get
      {
        return _entity;
      }
    }

    public string StaffName
    {
      get
      {
        if (_entity != null)
        {
          return _entity.Name;
        }

        return null;
      }
    }

    /// <summary>
    /// With no entity this gives -1, the same value Main and StaffManager use when no staff member
    /// is chosen.
    /// </summary>
    public int StaffID
    {
      get
      {
        if (_entity != null)
        {
          return _entity.ID;
        }

        return -1;
      }
    }

    private string _passwordText = string.Empty;

    public string PasswordText
    {
      get
      {
        return _passwordText;
      }
      // IsSamePassword depends on this text, so it is re-announced on every change.
      set
      {
        _passwordText = value;
        OnPropertyChanged("PasswordText");
        OnPropertyChanged("IsSamePassword");
      }
    }

    public bool IsSamePassword
    {
      get
      {
        if (_entity == null) { return false; }

        return (_entity.Password == _passwordText);
      }
    }
    #endregion

    #region コマンド
    private RelayCommandSet _cmdSet = new RelayCommandSet();

    public ICommand SelectStaffCommand
    {
      get
      {
        return _cmdSet.GetCommand("SelectStaff", onSelectStaff);
      }
    }

    /// <summary>
    /// A cancelled selection returns null and leaves the current member in place.
    /// </summary>
    private void onSelectStaff(object par)
    {
      var entity = StaffManager.SelectStaff();

      if (entity != null)
      {
        _entity = entity;

        NotifyPropertyChanged();
      }
    }
    #endregion

    #region メソッド

    private void NotifyPropertyChanged()
    {
      OnPropertyChanged("Entity");
      OnPropertyChanged("StaffID");
      OnPropertyChanged("StaffName");
      OnPropertyChanged("PasswordText");
    }
    #endregion
  }
}
