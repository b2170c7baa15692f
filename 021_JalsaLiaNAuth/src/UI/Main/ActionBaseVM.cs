/*
 * Base view model for one action on the main window. It copies key, title and comment from an
 * ActionSetting and keeps the owner window for subclasses. It exposes a command whose availability
 * follows IsEnable, while the work itself is left to the subclass's OnActionCmd.
 */
using System.Windows;
using System.Windows.Input;
using JalsaLia.NAuth.Model;
using JalsaLia.UI.Core.Util;

namespace JalsaLia.NAuth.UI.Main
{
    /// <summary>
    /// AuthAction系アクションの基本クラス
    /// </summary>
    public abstract class ActionBaseVM : VMBase
    {
        /// <summary>
        /// Owner window kept for subclasses to use for dialogs and window handles.
        /// </summary>
        protected Window _owner;
        public ActionBaseVM(ActionSetting setting, Window owner)
        {
            // The setting must not be null. Its values are copied once here and can't be set from
            // outside afterwards.
            Key = setting.Key;
            Title = setting.Title;
            Comment = setting.Comment;
            _owner = owner;
        }
        /// <summary>
        /// アクションの実行可能状態を保持する。
        /// </summary>
        public bool IsEnable { get { return _isEnable; } set { _isEnable = value; OnPropertyChanged("IsEnable"); } }
        /// <summary>
        /// Actions start enabled; subclasses may turn this off in their constructors.
        /// </summary>
        private bool _isEnable = true;
        /// <summary>
        /// マニフェストなどで管理されるキー
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// 表示されるタイトル
        /// </summary>
        public string Title { get; private set; }
        /// <summary>
        /// Tooltipなどで表示される説明文
        /// </summary>
        public string Comment { get; private set; }

        private ICommand _actionCmd;
        /// <summary>
        /// アクションを実行するためのコマンド
        /// </summary>
        public ICommand ActionCmd
        {
            get
            {
                if (_actionCmd == null)
                {
                    // Created on first access and reused, so bindings and callers share one
                    // command instance.
                    _actionCmd = new RelayCommand(OnActionCmd, CanActionCmd);
                }
                return _actionCmd;
            }
        }

        /// <summary>
        /// 実行制限ロジックのデフォルト実装
        /// </summary>
        /// <param name="par"></param>
        /// <returns></returns>
        public virtual bool CanActionCmd(object par)
        {
            return IsEnable;
        }

        /// <summary>
        /// アクションの実体
        /// </summary>
        /// <param name="par"></param>
        protected abstract void OnActionCmd(object par);

    }
}
