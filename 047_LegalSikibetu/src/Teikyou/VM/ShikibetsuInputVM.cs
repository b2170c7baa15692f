/*
 * Backs an on-screen keypad dialog for an identifier of at most twelve characters. Button commands
 * insert a character at TextSelectionStart, delete the one before it, drop the last one or clear
 * everything, and the handlers that change state end by raising change notifications for
 * InputValue, InputViewValue and TextSelectionStart so the view rereads all three. InputViewValue
 * shows the value split into groups of three by " - ", while the caret position stays counted in
 * the raw value. _InputType records the kind of the last button pressed, and a change of kind
 * clears the bracket pair held in _InputKakko.
 */
using Legal.Sikibetu.Teikyou.UI.BukkenControl;
using JalsaLia.UI.Core.Util;
using Legal.Sikibetu.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Legal.Sikibetu.Teikyou.VM
{
    public class ShikibetsuInputVM : VMBase
    {
        /// <summary>
        /// Dialog this view model closes; when it is null the close command does nothing.
        /// </summary>
        Window _appWindow = null;

        /// <summary>
        /// 呼び元の識別子データ
        /// </summary>
        private String _InputType = string.Empty;
        private String _InputValue = string.Empty;
        private String _InputKakko = string.Empty;

        /// <summary>
        /// Both constructors start with kind "user", so the first character button of any other
        /// kind counts as a change of kind.
        /// </summary>
        public ShikibetsuInputVM(System.Windows.Window dlg, String moto)
        {
            this._appWindow = dlg;
            this._InputValue = moto;
            _InputType = "user";
        }
        /// <summary>
        /// Takes the starting value from the given view model's SikibetuInputStr.
        /// </summary>
        public ShikibetsuInputVM(System.Windows.Window dlg, TSJTeikyouBukkenVM vm)
        {
            this._appWindow = dlg;
            this._InputValue = vm.SikibetuInputStr;
            _InputType = "user";
        }

        /// <summary>
        /// 表示用のラベルデータを取得
        /// </summary>
        public string InputViewValue
        {
            get
            {
                var baseStr = this.InputValue;

                // Separators are inserted from the back so the earlier cut points still index the
                // original characters: "ABCDEFGHIJ" becomes "ABCDEFGHI - J", then "ABCDEF - GHI -
                // J", then "ABC - DEF - GHI - J"; a value of exactly nine characters gets no
                // trailing separator.
                var viewStr = baseStr;

                //最大１２文字
                if (baseStr.Length > 9)
                    viewStr = viewStr.Substring(0, 9) + " - " + viewStr.Substring(9);
                if (baseStr.Length > 6)
                    viewStr = viewStr.Substring(0, 6) + " - " + viewStr.Substring(6);
                if (baseStr.Length > 3)
                    viewStr = viewStr.Substring(0, 3) + " - " + viewStr.Substring(3);

                return viewStr;
            }
        }

        /// <summary>
        /// 呼び元データ
        /// </summary>
        public string InputValue
        {
            get
            {
                // A non-empty _InputKakko is read as an opening character followed by a closing
                // character wrapped around the stored value, so it must hold at least two
                // characters.
                if (!string.IsNullOrEmpty(_InputKakko))
                {
                    //カッコを加工する場合
                    return _InputKakko.Substring(0, 1) + _InputValue + _InputKakko.Substring(1, 1);
                }
                else
                {
                    return _InputValue;
                }
            }
            set
            {
                // An over-long value is rejected with a message and the old value kept, but the
                // notifications below still fire so a bound control reverts to the stored text.
                if (value.Length > 12)
                {

                    MessageBox.Show("識別情報は１２文字以上入力できません。");
                }
                else
                {
                    // Accepting a value sets the kind to "user" and drops any brackets.
                    _InputType = "user";
                    _InputValue = value;
                    _InputKakko = string.Empty;
                }
                OnPropertyChanged("InputValue");
                OnPropertyChanged("InputViewValue");
            }
        }



        #region OKいらない
        private RelayCommand _CloseWindowCommand;

        public ICommand CloseWindowCommand
        {
            get
            {
                if (_CloseWindowCommand == null)
                    _CloseWindowCommand = new RelayCommand(CloseWindowExecuted);

                return _CloseWindowCommand;
            }
        }

        /// <summary>
        /// DialogResult is set to true before closing so the caller of ShowDialog sees the dialog
        /// as accepted.
        /// </summary>
        private void CloseWindowExecuted(object sender)
        {
            if (this._appWindow != null)
            {
                this._appWindow.DialogResult = true;
                this._appWindow.Close();
            }
        }

        #endregion



        /// <summary>
        /// 操作ボタンクリック
        /// </summary>


        private RelayCommand _ButtonClickCommand;

        public ICommand ButtonClick
        {
            get
            {
                if (_ButtonClickCommand == null)
                    _ButtonClickCommand = new RelayCommand(ButtonClickExecuted);

                return _ButtonClickCommand;
            }
        }

        private void ButtonClickExecuted(object sender)
        {
            // The command parameter is expected to be the clicked Button; its Tag gives the kind
            // and its Content the character.
            var b = sender as Button;

            if (b == null)
                return;

            // 12文字以上入力禁止
            if (this.InputValue.Length == 12)
            {
                MessageBox.Show("識別情報は１２文字以上入力できません。");
                return;
            }



            var bType = ((string)b.Tag).ToLower();

            switch (bType)
            {
                case "operation":
                    {
                        var cont = b.Content as string;
                        //戻るだけ
                        switch (cont)
                        {
                            case "←":
                                // Removes the last character, not the one at the caret, and moves
                                // TextSelectionStart back only when it would lie past the end.
                                if (_InputValue.Length == 0) { break; }
                                this._InputValue = _InputValue.Substring(0, _InputValue.Length - 1);
                                if (this.TextSelectionStart > _InputValue.Length) { this.TextSelectionStart = _InputValue.Length; }
                                break;
                        }

                    }
                    break;
                default:
                    // Switching to a different kind of button clears the bracket pair and records
                    // the new kind, even for kinds that insert nothing.
                    if (this._InputType != bType)
                    {
                        this._InputKakko = string.Empty;
                        this._InputType = bType;
                    }
                    // Insertion needs 0 <= pos <= length; for example "AB" with the caret at 1 and
                    // button "C" gives "ACB" and moves the caret to 2.
                    int pos = this.TextSelectionStart;
                    switch (bType)
                    {
                        case "eijiupper":
                            this._InputValue = this._InputValue.Substring(0, pos) + b.Content + this._InputValue.Substring(pos);

                            //括弧は無効
                            this._InputKakko = string.Empty;
                            //cursor move to next
                            this.TextSelectionStart = this.TextSelectionStart + 1;

                            break;
                        case "eijilower":
                            this._InputValue = this._InputValue.Substring(0, pos) + b.Content + this._InputValue.Substring(pos);
                            //括弧は無効
                            this._InputKakko = string.Empty;
                            //cursor move to next
                            this.TextSelectionStart = this.TextSelectionStart + 1;
                            break;
                        case "suuji":
                            // substring() 一文字追加
                            this._InputValue = this._InputValue.Substring(0, pos) + b.Content + this._InputValue.Substring(pos);
                            //括弧は無効
                            this._InputKakko = string.Empty;
                            //cursor move to next
                            this.TextSelectionStart = this.TextSelectionStart + 1;
                            break;
                        // Other kinds only update _InputType.
                        default:
                            break;
                    }



                    break;
            }
            OnPropertyChanged("InputValue");
            OnPropertyChanged("InputViewValue");
            OnPropertyChanged("TextSelectionStart");

        }



        /// <summary>
        /// 選択開始位置プロパティ
        /// </summary>
        public int TextSelectionStart
        {
            get
            {
                return this._TextSelectionStart;
            }
            set
            {
                // The setter stores any value without a range check; BSClickExecuted and the
                // insertion cases work only while it lies within the value.
                this._TextSelectionStart = value;
                OnPropertyChanged("TextSelectionStart");

            }
        }

        private int _TextSelectionStart;

        /// <summary>
        /// BS
        /// </summary>
        private RelayCommand _BSClickCommand;

        public ICommand BSClick
        {
            get
            {
                if (_BSClickCommand == null)
                    _BSClickCommand = new RelayCommand(BSClickExecuted);

                return _BSClickCommand;
            }
        }

        private void BSClickExecuted(object sender)
        {

            // At the start there is nothing before the caret to delete.
            if (this.TextSelectionStart == 0)
                return;

            int pos = this.TextSelectionStart;

            try
            {

                // Removes the character just before the caret: "ABC" with the caret at 2 becomes
                // "AC" with the caret at 1. A caret beyond the end makes Substring throw, which is
                // caught, leaving value and caret unchanged.
                this._InputValue = this._InputValue.Substring(0, pos - 1) + this._InputValue.Substring(pos);

                //cursor 前へ
                this.TextSelectionStart = this.TextSelectionStart - 1;

            }
            catch
            {
                //何もしない
            }

            OnPropertyChanged("InputValue");
            OnPropertyChanged("InputViewValue");
            OnPropertyChanged("TextSelectionStart");





        }

        /// <summary>
        /// 全削除
        /// </summary>
        private RelayCommand _DeleteCommand;

        public ICommand DeleteCommand
        {
            get
            {
                if (_DeleteCommand == null)
                    _DeleteCommand = new RelayCommand(DeleteCommandExecuted);

                return _DeleteCommand;
            }
        }

        private void DeleteCommandExecuted(object sender)
        {
            // 文字列全部消す
            this._InputType = "user";
            // Clearing resets the kind to "user" as the constructors do, so the next character
            // button again counts as a change of kind.
            this._InputValue = string.Empty;
            this._InputKakko = string.Empty;

            this.TextSelectionStart = 0;

            OnPropertyChanged("InputValue");
            OnPropertyChanged("InputViewValue");
            OnPropertyChanged("TextSelectionStart");
        }
    }
}
