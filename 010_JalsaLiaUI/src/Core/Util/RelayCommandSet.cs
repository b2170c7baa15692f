/*
 * Caches commands by name, so repeated lookups return the same ICommand instance. Names pass
 * through StringUtility.Cannonicate before being used as keys.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using JalsaLia.Util;

namespace JalsaLia.UI.Core.Util
{
    public class RelayCommandSet
    {
        private Dictionary<string, ICommand> _cmds = new Dictionary<string, ICommand>();

        public ICommand GetCommand(string cmdName, Action<object> execute, Predicate<object> canExecute)
        {
            string key = StringUtility.Cannonicate(cmdName);

            ICommand command=null;
            // When the key already exists, the execute and canExecute passed in are ignored. The
            // first registration stays in effect until Clear is called.
            if (_cmds.ContainsKey(key))
            {
                command = _cmds[key];
            }
            else
            {
                //executeを受けて、RelayCommandのインスタンスを生成する
                if ( canExecute == null)
                {
                    command = new RelayCommand(execute);
                }
                else
                {
                    command = new RelayCommand(execute, canExecute);
                }
                //リレーコマンド一覧に保存
                _cmds.Add(key, command);
            }
            return command;
        }
        public ICommand GetCommand(string cmdName, Action<object> execute)
        {
            return this.GetCommand(cmdName, execute, null);
        }

        public void Clear()
        {
            _cmds.Clear();
        }
    }

    
}
