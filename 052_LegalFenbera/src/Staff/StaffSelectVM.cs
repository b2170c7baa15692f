/*
 * View model for the staff selection dialog. It keeps the list of Staff rows that pass the
 * not-deleted filter and the current qualification filter, plus the item the user picked. Changing
 * the qualification, directly or through ToggleQualificationCommand, reloads the list, and each
 * reload drops a selection that is not in the new list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Legal.Fenbera.Staff.Model;
using JalsaLia.Database;
using JalsaLia.UI.Core.Util;

namespace Legal.Fenbera.Staff
{
  public class StaffSelectVM : VMBase
  {
    #region プロパティ

    private IList<StaffEntity> _list = new List<StaffEntity>();

    RelayCommandSet _cmdSet = new RelayCommandSet();

    private StaffEntity _selectedItem;

    public Legal.Fenbera.Staff.Model.StaffEntity SelectedItem
    {
      get
      {
        return _selectedItem;
      }
      set
      {
        _selectedItem = value;
        OnPropertyChanged("SelectedItem");
        OnPropertyChanged("IsSelected");
      }
    }

    public IList<StaffEntity> List
    {
      get
      {
        return _list;
      }
    }

    private string _qualification = string.Empty;

    public string Qualification
    {
      get
      {
        return _qualification;
      }
      set
      {
        _qualification = value;
        OnPropertyChanged("Qualification");
        onRefresh(null);
      }
    }

    /// <summary>
    /// True only when an item is selected and that same object is in the current list, so a stale
    /// selection does not count.
    /// </summary>
    public bool IsSelected
    {
      get
      {
        if (_selectedItem == null) { return false; }

        if (_list.Contains(_selectedItem) == false) { return false; }

        return true;
      }
    }

    #endregion

    #region コマンド

    public ICommand RefreshCommand
    {
      get
      {
        return _cmdSet.GetCommand("Refresh", onRefresh);
      }
    }

    /// <summary>
    /// Builds the query fresh on each call from the not-deleted filter plus the qualification
    /// filter; exceptions from GetList are not caught here.
    /// </summary>
    private void onRefresh(object par)
    {
      var da = new StaffDA();

      var cond = new QueryCondition();
      cond.TableName = "Staff";

      foreach (var exp in da.GetNotDeletedOption())
      {
        cond.ExprList.Add(exp);
      }

      foreach (var exp in da.GetQualificationOption(_qualification))
      {
        cond.ExprList.Add(exp);
      }

      _list = da.GetList(cond);

      // リフレッシュ後は選択アイテムをリセット
      if (_list.Contains(_selectedItem) == false)
      {
        // Contains compares references, since neither StaffEntity nor EntityBase overrides Equals,
        // and GetList makes new objects, so any earlier non-null selection is cleared here.
        _selectedItem = null;
      }

      OnPropertyChanged("List");
      OnPropertyChanged("SelectedItem");
      OnPropertyChanged("IsSelected");
    }

    public ICommand ToggleQualificationCommand
    {
      get
      {
        return _cmdSet.GetCommand("ToggleQualification", onToggleQualification);
      }
    }

    private void onToggleQualification(object par)
    {
      var s = string.Empty;

      // A null parameter becomes an empty string, which GetQualificationOption treats as no
      // filter.
      if (par != null)
      {
        s = par.ToString();
      }

      Qualification = s;
    }
    
    #endregion
  }
}
