/*
 * Supports checking a value entered in four parts. SikibetuKakuninMaeVM edits the parts live on a
 * TSJTeikyouBukkenVM through its nested data view model, which writes each change straight into
 * SikibetuInput1 to 4 and refreshes a reading line. SikibetuKakuninVM shows the stored parts
 * masked and collects a second entry in a separate blank view model. CheckKakuninExecuted hashes
 * that entry, compares it with the stored hash and publishes ○ or ×, and ResetKakuninExecuted
 * clears the entry. The two outer classes return opposite fixed Visibility pairs.
 */
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using System.Windows;
using JalsaLia.Util;
using Legal.Sikibetu.Teikyou.Model;
using Legal.Sikibetu.Util.Private;
using System.IO;
using path = System.IO.Path;
using System.Security.Policy;


namespace Legal.Sikibetu.Teikyou.VM {
  public class SikibetuKakuninMaeVM :VMBase{
    /// <summary>
    /// 本画面の Window オブジェクトを保持しておく変数
    /// </summary>
    private Window _MyWindow;
    private TSJTeikyouBukkenVM _moto;
    private SikibetuKakuninDataVM _MotoVM;
    private RelayCommand _CloseWindowCommand;

    public SikibetuKakuninMaeVM(System.Windows.Window dlg , TSJTeikyouBukkenVM moto) {
      this._MyWindow = dlg;
      this._moto = moto;
      // Editable, so changes made in the view land directly in moto, with no copy or undo.
      this._MotoVM = new SikibetuKakuninDataVM(moto,true);
    }

    /// <summary>
    /// Fixed values; SikibetuKakuninVM returns the opposite pair.
    /// </summary>
    public Visibility maeVisibility {
      get { return Visibility.Visible; }
    }
    public Visibility zumiVisibility {
      get { return Visibility.Collapsed; }
    }

    public SikibetuKakuninDataVM MotoVM {
      get { return this._MotoVM; }
      set { this._MotoVM = value; }
    }

    /// <summary>
    /// ウィンドウを閉じるコマンドを返すプロパティ
    /// </summary>
    public ICommand CloseWindowCommand {
      get {
        if (this._CloseWindowCommand == null)
          this._CloseWindowCommand = new RelayCommand(CloseWindowExecuted);
        return this._CloseWindowCommand;
      }
    }
    /// <summary>
    /// ウィンドウを閉じるビジネスロジック (常時実行可能ロジック)
    /// </summary>
    /// <param name="sender"></param>
    private void CloseWindowExecuted(object sender) {
      if (this._MyWindow == null)
        return;
      // Closes without setting DialogResult, because edits are already in the model by then.
      this._MyWindow.Close();
    }

    public class SikibetuKakuninDataVM : VMBase {
      private TSJTeikyouBukkenVM _moto;
      private bool _IsEditable;

      public SikibetuKakuninDataVM(TSJTeikyouBukkenVM moto, bool editable) {
        this._moto = moto;
        this._IsEditable = editable;
      }

      public bool IsEditable {
        get { return this._IsEditable; }
      }

      /// <summary>
      /// Each setter writes to the model and then raises both its own name and Yomi, since Yomi is
      /// derived from all four parts.
      /// </summary>
      public string TSJ_1 {
        get { return this._moto.SikibetuInput1; }
        set { this._moto.SikibetuInput1 = value; OnPropertyChanged("Yomi"); OnPropertyChanged("TSJ_1"); }
      }
      public string TSJ_2 {
        get { return this._moto.SikibetuInput2; }
        set { this._moto.SikibetuInput2 = value; OnPropertyChanged("Yomi"); OnPropertyChanged("TSJ_2"); }
      }
      public string TSJ_3 {
        get { return this._moto.SikibetuInput3; }
        set { this._moto.SikibetuInput3 = value; OnPropertyChanged("Yomi"); OnPropertyChanged("TSJ_3"); }
      }
      public string TSJ_4 {
        get { return this._moto.SikibetuInput4; }
        set { this._moto.SikibetuInput4 = value; OnPropertyChanged("TSJ_4"); OnPropertyChanged("Yomi"); }
      }
      public string Yomi {
        get{
          // Empty only when all four parts are null or empty. Otherwise each part gets its own
          // StrUtil.Yomi slot between " / " separators, so a missing part still leaves its slot.
          if (string.IsNullOrEmpty(this.TSJ_1 + this.TSJ_2 + this.TSJ_3 + this.TSJ_4)) {
            return string.Empty;
          }
          return StrUtil.Yomi(this.TSJ_1) + " / " + StrUtil.Yomi(this.TSJ_2) + " / " + StrUtil.Yomi(this.TSJ_3) + " / "
            + StrUtil.Yomi(this.TSJ_4);
        }
      }
    }
  }

  public class SikibetuKakuninVM
    : VMBase {

    /// <summary>
    /// 本画面の Window オブジェクトを保持しておく変数
    /// </summary>
    private Window _MyWindow;
    /// <summary>
    /// Kept for its TSJHashValue, which CheckKakuninTSJ compares against.
    /// </summary>
    private TSJTeikyouData _data;
    private SikibetuKakuninDataVM _MotoVM;
    private SikibetuKakuninDataVM _KakuninVM;


    public SikibetuKakuninVM(System.Windows.Window dlg , TSJTeikyouData data) {
      this._MyWindow = dlg;
      this._data = data;
      // The stored parts are shown masked and read-only, while the entry starts empty and
      // editable.
      this._MotoVM = new SikibetuKakuninDataVM(data,false);
      this._KakuninVM = new SikibetuKakuninDataVM(new TSJTeikyouData(), true);
    }

    public Visibility maeVisibility {
      get { return Visibility.Collapsed; }
    }
    public Visibility zumiVisibility {
      get { return Visibility.Visible; }
    }

    public SikibetuKakuninDataVM MotoVM {
      get { return this._MotoVM; }
      set { this._MotoVM = value; }
    }

    public SikibetuKakuninDataVM KakuninVM {
      get { return this._KakuninVM; }
      set { this._KakuninVM = value; }
    }

    private bool CheckKakuninTSJ() {
      string data = this._KakuninVM.TSJ_1 + this._KakuninVM.TSJ_2 + this._KakuninVM.TSJ_3 + this._KakuninVM.TSJ_4;
      // Only the combined length counts, not how it is split across the four parts: 3+3+3+3 and
      // 4+4+2+2 both reach the hash, while 11 or 13 characters fail without hashing.
      if (data.Length == 12) {
        string hash = SikibetuUtil.CompHashValue(data);
        // string.Compare returning 0 means the computed hash matches the stored TSJHashValue.
        if (string.Compare(hash, this._data.TSJHashValue) == 0) { 
          return true;
        }
        return false;
      }
      return false;
    }

    public string Yomi {
      get {
        // Same format as the nested Yomi in SikibetuKakuninMaeVM, built from the entry. The
        // entry's setters raise no change events, so the view rereads this only when a check
        // raises it.
        string tmp = this._KakuninVM.TSJ_1 + this._KakuninVM.TSJ_2 + this._KakuninVM.TSJ_3 + this._KakuninVM.TSJ_4;
        string retur =
            StrUtil.Yomi(this._KakuninVM.TSJ_1) + " / " + StrUtil.Yomi(this._KakuninVM.TSJ_2) + " / "
          + StrUtil.Yomi(this._KakuninVM.TSJ_3) + " / " + StrUtil.Yomi(this._KakuninVM.TSJ_4);
        if (string.IsNullOrEmpty(tmp)) {
          retur = string.Empty;
        }
        return retur;
      }
    }
    /// <summary>
    /// 本人確認判定結果
    /// </summary>
    private string _ResultStr = string.Empty;
    public string ResultStr {
      get { return this._ResultStr; }
    }

    /// <summary>
    /// ウィンドウを閉じるコマンドを返すプロパティ
    /// </summary>
    private RelayCommand _CloseWindowCommand;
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
      if ( this._MyWindow == null )
        return;
      this._MyWindow.Close( );
    }

    /// <summary>
    /// 本人確認の入力値をチェックするコマンドを返すプロパティ
    /// </summary>
    private RelayCommand _CheckKakuninCommand;
    public ICommand CheckKakuninCommand {
      get {
        if (this._CheckKakuninCommand == null)
          this._CheckKakuninCommand = new RelayCommand(CheckKakuninExecuted);
        return this._CheckKakuninCommand;
      }
    }
    /// <summary>
    /// 本人確認の入力値をチェックするビジネスロジック
    /// </summary>
    /// <param name="sender"></param>
    private void CheckKakuninExecuted(object sender) {
      if (this.CheckKakuninTSJ()) {
        this._ResultStr = "○";
      } else {
        this._ResultStr = "×";
      }
      // Both names are raised here because neither ResultStr nor Yomi announces its own changes.
      OnPropertyChanged("ResultStr");
      OnPropertyChanged("Yomi");
    }

    /// <summary>
    /// リセットするコマンドを返すプロパティ
    /// </summary>
    private RelayCommand _ResetKakuninCommand;
    public ICommand ResetKakuninCommand {
      get {
        if (this._ResetKakuninCommand == null)
          this._ResetKakuninCommand = new RelayCommand(ResetKakuninExecuted);
        return this._ResetKakuninCommand;
      }
    }
    /// <summary>
    /// リセットするビジネスロジック
    /// </summary>
    /// <param name="sender"></param>
    private void ResetKakuninExecuted(object sender) { 
      // Reset raises the four part names itself, and raising KakuninVM as well refreshes bindings
      // on the whole object. ResultStr and Yomi are not raised, so the last verdict and reading
      // stay on screen until the next check.
      this._KakuninVM.Reset();
      OnPropertyChanged("KakuninVM");
    }

    /// <summary>
    /// Holds either the entry or the masked parts only in its own fields. Unlike the class of the
    /// same name in SikibetuKakuninMaeVM, nothing is written to a model and its setters raise no
    /// events.
    /// </summary>
    public class SikibetuKakuninDataVM : VMBase {
      bool _IsEditable;
      string _TSJ_1 = string.Empty;
      string _TSJ_2 = string.Empty;
      string _TSJ_3 = string.Empty;
      string _TSJ_4 = string.Empty;
      
      public SikibetuKakuninDataVM(TSJTeikyouData data , bool editable) {
        this._IsEditable = editable;
        //編集不可の場合はデータを伏せ字にする
        if (!editable) {
          this._TSJ_1 = "***";
          this._TSJ_2 = "***";
          this._TSJ_3 = "***";
          this._TSJ_4 = "***";
        }
      }
      public bool IsEditable {
        get { return this._IsEditable; }
      }
      public string TSJ_1 {
        get { return this._TSJ_1; }
        set { this._TSJ_1 = value; }
      }
      public string TSJ_2 {
        get { return this._TSJ_2; }
        set { this._TSJ_2 = value; }
      }
      public string TSJ_3 {
        get { return this._TSJ_3; }
        set { this._TSJ_3 = value; }
      }
      public string TSJ_4 {
        get { return this._TSJ_4; }
        set { this._TSJ_4 = value; }
      }

      /// <summary>
      /// リセットする
      /// </summary>
      public void Reset() {
        // Empty strings rather than null, so the concatenations in CheckKakuninTSJ and Yomi give
        // an empty result of length 0.
        this._TSJ_1 = string.Empty;
        this._TSJ_2 = string.Empty;
        this._TSJ_3 = string.Empty;
        this._TSJ_4 = string.Empty;
        OnPropertyChanged("TSJ_1");
        OnPropertyChanged("TSJ_2");
        OnPropertyChanged("TSJ_3");
        OnPropertyChanged("TSJ_4");
      }

    }
  }
}
