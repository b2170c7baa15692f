/*
 * Builds one value for a dialog from button presses or typed text, and returns it to the caller
 * when the window closes. The constructor seeds the value, ButtonClickExecuted edits it according
 * to each button's Tag, and DeleteCommandExecuted clears it. All three share _InputType,
 * _InputValue and _InputKakko, and each change raises InputValue so the view rereads the getter,
 * which adds the brackets.
 */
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
  /// 同順入力メイン画面のVM
  /// </summary>
  public class DoujuniVM : VMBase {

    /// <summary>
    /// 本画面の Window オブジェクトを保持しておく変数
    /// </summary>
    private Window _appWindow;

    /// <summary>
    /// CloseWindow処理
    /// </summary>
    private RelayCommand _CloseWindowCommand;

    private RelayCommand _ButtonClickCommand;
    private RelayCommand _DeleteCommand;

    /// <summary>
    /// 最後にボタンクリックされた結果
    /// </summary>
    private string _InputType = string.Empty;
    /// <summary>
    /// Text without its brackets; the bracket pair lives in _InputKakko and is added only when
    /// InputValue is read.
    /// </summary>
    private string _InputValue = string.Empty;

    /// <summary>
    /// 入力値にかっこがつく種別の場合
    /// </summary>
    private string _InputKakko = string.Empty;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DoujuniVM(Window dlg , string moto) {
      this._appWindow = dlg;
      this._InputValue = moto;
      // Marks the seeded value as typed text, so the first tag button pressed afterwards discards
      // it instead of extending it.
      this._InputType = "user";
    }

    /// <summary>
    /// 入力した値
    /// </summary>
    public string InputValue {
      get {
        if (!string.IsNullOrEmpty(this._InputKakko)) {
          // Wraps the value in the first and second characters of the pair: pair （） and value あ
          // give （あ）. Every pair set in this class has exactly two characters.
          return this._InputKakko.Substring(0, 1) + this._InputValue + this._InputKakko.Substring(1, 1);
        }
        return this._InputValue;
      }
      set {
        // Typed text drops the brackets and resets the type, so a later button press starts over.
        this._InputType = "user";
        this._InputValue = value;
        this._InputKakko = string.Empty;
      }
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
      if ( this._appWindow == null )
        return;
      this._appWindow.DialogResult = true;
      this._appWindow.Close();
    }

    public ICommand ButtonClick {
      get {
        if (this._ButtonClickCommand == null)
          this._ButtonClickCommand = new RelayCommand(ButtonClickExecuted);
        return this._ButtonClickCommand;
      }
    }

    /// <summary>
    /// ボタンクリック
    /// </summary>
    private void ButtonClickExecuted(object sender) {
      System.Windows.Controls.Button defBtn = sender as System.Windows.Controls.Button;
      if (defBtn == null) {
        return;
      }
      // The lower-cased Tag picks the action: operation buttons edit the current value, and any
      // other tag is an input type.
      var tag = ((string)defBtn.Tag).ToLower();
      switch (tag) {
        case "operation":
          string content = defBtn.Content as string;
          switch (content) {
            // Backspace trims only the bare value and the bracket pair stays, so ［12］ becomes ［1］.
            case "←":
              if (this._InputValue.Length > 0) {
                this._InputValue = this._InputValue.Substring(0, this._InputValue.Length - 1);
              }
              break;
          }
          break;

        default:
          // A button of a different type than the last one discards the old value and brackets, so
          // types never mix.
          if (this._InputType != tag) {
            this._InputValue = string.Empty;
            this._InputKakko = string.Empty;
            this._InputType = tag;
          }
          // Hiragana, katakana and eiji buttons replace the value with the caption, so only the
          // last character is kept; suuji buttons append, so 1 then 2 gives ［12］.
          switch (tag) {
            case "hiragana":
              this._InputValue = defBtn.Content as string;
              this._InputKakko = "（）";
              break;
            case "katakana":
              this._InputValue = defBtn.Content as string;
              this._InputKakko = "（）";
              break;
            case "eiji":
              this._InputValue = defBtn.Content as string;
              this._InputKakko = "［］";
              break;
            case "suuji":
              this._InputValue = this._InputValue + defBtn.Content;
              this._InputKakko = "［］";
              break;
          }
          this._InputValue = StringUtility.HankakuToZenkaku(this._InputValue);
          break;
      }
      this.OnPropertyChanged("InputValue");

    }

    public ICommand DeleteCommand {
      get {
        if (this._DeleteCommand == null)
          this._DeleteCommand = new RelayCommand(DeleteCommandExecuted);
        return this._DeleteCommand;
      }
    }
    private void DeleteCommandExecuted(object sender) {
      // Puts the dialog in the same state as a freshly typed empty value.
      this._InputType = "user";
      this._InputValue = string.Empty;
      this._InputKakko = string.Empty;
      this.OnPropertyChanged("InputValue");
    }

  }
}
