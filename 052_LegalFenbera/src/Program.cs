using Legal.Fenbera.Staff;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using System;

namespace Legal.Fenbera
{
  public class Program
  {
    #region ログ
    private static ILog _log = Logger.GetLog(typeof(Program));
    #endregion

    /// <summary>
    /// この機能を使用するモジュールで、スタッフID が必要な場合に実行するプログラムです。
    /// メインウインドウにモーダルで表示します。
    /// 戻り値をスタッフID とします。-1 の場合、キャンセル等、スタッフID が選択できていない事を意味します。
    /// このプログラムをExec で実行した場合は、終了コード（exitcode）として返します。
    /// このプログラムをTrigger で実行した場合は、g2env.dll のGetLastExitCode() で取得することが出来ます。
    /// </summary>
    [STAThread]
    public static int Main(string[] args)
    {
      // Stays -1 when EnterPassword throws, so a failure reads the same as a cancel.
      var ret = -1;

      try
      {
        ret = StaffManager.EnterPassword();
      }
      catch (Exception err)
      {
        _log.Write(err);
      }

      // 終了コードもさせておく。.Net 実装と、スクリプトではExec 使用
      Environment.ExitCode = ret;

      // Returning the value and also setting ExitCode gives both kinds of caller the same staff
      // ID.
      return ret;
    }
  }
}
