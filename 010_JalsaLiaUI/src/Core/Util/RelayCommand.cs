/*
 * Wraps an action and an optional predicate as a WPF ICommand. Execute passes the parameter to the
 * action, and CanExecute asks the predicate or reports true when none was given. CanExecuteChanged
 * hands its subscribers to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its
 * own schedule.
 */
using System;
using System.Windows.Input;

namespace JalsaLia.UI.Core.Util
{
    /// <summary>ｓ
    /// ICommandを自アプリケーション上で扱い易くするためのクラス
    /// </summary>
    public class RelayCommand : ICommand
    {

        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="execute">対象となるメソッド。Action&lt;object&gt;型なので引数をとるメソッドのみ対象とする</param>
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="execute">対象となるメソッド。Action&lt;object&gt;型なので引数をとるメソッドのみ対象とする</param>
        /// <param name="canExecute">実行可能か判定するメソッド</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null action is rejected here, so Execute can call _execute without checking it.
            if (execute == null) { throw new ArgumentNullException("execute"); }
            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

    }

}
