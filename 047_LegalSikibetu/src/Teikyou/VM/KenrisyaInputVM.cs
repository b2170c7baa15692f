using System;
using System.Windows;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using Legal.Sikibetu.Util.Private;
using System.IO;
using path = System.IO.Path;

namespace Legal.Sikibetu.Teikyou.VM {
  /// <summary>
  /// 権利者氏名入力画面のVM
  /// </summary>
  public class KenrisyaInputVM {

    /// <summary>
    /// 本画面の Window オブジェクトを保持しておく変数
    /// </summary>
    private Window _MyWindow;

    /// <summary>
    /// CloseWindow処理
    /// </summary>
    private RelayCommand _CloseWindowCommand;

    /// <summary>
    /// 氏名
    /// </summary>
    private string _Simei = string.Empty;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public KenrisyaInputVM(Window dlg , string simei) {
      this._MyWindow = dlg;
      this._Simei = simei;
    }

    /// <summary>
    /// 入力した値
    /// </summary>
    public string Simei {
      get { return this._Simei; }
      set { this._Simei = value; }
    }

    /// <summary>
    /// ウィンドウを閉じるコマンドを返すプロパティ
    /// </summary>
    public ICommand CloseWindowCommand {
      get {
        if ( this._CloseWindowCommand == null )
          this._CloseWindowCommand = new RelayCommand(CloseWindowExecuted);
        return this._CloseWindowCommand;
      }
    }
    /// <summary>
    /// ウィンドウを閉じるビジネスロジック (常時実行可能ロジック)
    /// </summary>
    /// <param name="sender"></param>
    private void CloseWindowExecuted(object sender) {
      _Simei = _Simei.Replace(" ", "");
      _Simei = _Simei.Replace("　", "");
      // Setting DialogResult closes a window shown with ShowDialog. Simei then returns the trimmed
      // name.
      this._MyWindow.DialogResult = true;
    }

  }
}
