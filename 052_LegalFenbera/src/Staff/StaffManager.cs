/*
 * Runs the login flow. It finds the staff member remembered in the Login section of the login
 * profile, or lets the user pick one. It then asks for a password and, once that is confirmed,
 * saves the chosen member back to the profile. SelectStaff shows the selection dialog, and
 * EnterPassword chains it with the password dialog.
 */
using Legal.G2Bridge;
using G2ENV = Legal.G2Bridge.G2ENV;
using Legal.Fenbera.Staff.Model;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using System;

namespace Legal.Fenbera.Staff
{
  public class StaffManager
  {
    #region メンバ変数
    #region ログ
    private static ILog _log = Logger.GetLog(typeof(StaffManager));
    #endregion

    const string LOGIN_PROFILE_PATH = @"Module\Staff\Login.ini";
    #endregion

    /// <summary>
    /// Loads the list before showing the dialog, and returns the chosen item only when the dialog
    /// result is true; otherwise, or on any exception, it returns null.
    /// </summary>
    public static StaffEntity SelectStaff()
    {
      StaffEntity ret = null;

      try
      {
        var vm = new StaffSelectVM();
        vm.RefreshCommand.Execute(null);

        var ssv = new StaffSelectView();
        ssv.DataContext = vm;

        var result = ssv.ShowDialog();

        if (result == true)
        {
          ret = vm.SelectedItem;
        }
      }
      catch (Exception err)
      {
        _log.Write(err);
      }

      return ret;
    }

    public static int EnterPassword()
    {
      var ret = -1;

      IKVBag kvb = null;
      StaffEntity staff = null;

      try
      {
        // Any failure while reading the profile or the saved staff member is ignored, so the flow
        // falls back to the selection dialog.
        kvb = G2ENV.G2ProfileService.LoadProfile(LOGIN_PROFILE_PATH, "Login");

        if (kvb != null)
        {
          var staffID = CastUtility.ToInt(kvb["staffid"]);
          var da = new StaffDA();

          staff = da.Get(staffID);
        }
      }
      catch
      {
      }

      StaffEntity entity = null;

      entity = (staff == null) ? SelectStaff() : staff;

      if (entity == null) { return (-1); }

      var vm = new PasswordVM(entity);
      var pv = new PasswordView();
      pv.DataContext = vm;

      var result = pv.ShowDialog();

      if (result == true)
      {
        // The ID comes from the view model's entity, which may differ from the one passed in if
        // the user switched members in the dialog.
        ret = vm.Entity.ID;

        if (kvb == null)
        {
          kvb = new KVBag();
        }

        kvb.SetValue("StaffID", vm.Entity.ID.ToString());
        kvb.SetValue("氏名", vm.Entity.Name);

        G2ENV.G2ProfileService.SaveProfile(LOGIN_PROFILE_PATH, "Login", kvb);
      }

      return ret;
    }
  }
}
