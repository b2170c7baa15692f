/*
 * Builds commands that carry display data (title, description, tooltip and images) alongside their
 * action. UIRelayCommandSet is a list that returns an existing command whose Key matches by
 * StringUtility.IsEqual. Failing that, it creates a UIRelayCommand, copies display data into it
 * from an ICommandVisualElement and appends it. CommandVisualContext is a plain holder of that
 * display data, and its Create method fills it from a key, text and an ImagePair.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using JalsaLia.Util;

namespace JalsaLia.UI.Core.Util
{
    public class UIRelayCommandSet : List<UIRelayCommand>
    {
        public string Key { get; set; }

        /// <summary>
        /// This is a linear scan in list order: the first match wins, and null is returned when
        /// nothing matches.
        /// </summary>
        public UIRelayCommand GetCommand(string key)
        {
            foreach (var cmd in this)
            {
                if ( StringUtility.IsEqual(key,cmd.Key) )
                {
                    return cmd;
                }
            }
            return null;

        }

        public UIRelayCommand GetCommand(string key, Action<object> execute)
        {
            return GetCommand(key, execute, null, null);
        }

        public UIRelayCommand GetCommand(string key, Action<object> execute, ICommandVisualElement visuals)
        {
            return GetCommand(key, execute, null, visuals);
        }

        public UIRelayCommand GetCommand(string key, Action<object> execute, Predicate<object> canExecute)
        {
            return GetCommand(key, execute, canExecute, null);
        }

        public UIRelayCommand GetCommand(string key, Action<object> execute, Predicate<object> canExecute, ICommandVisualElement visuals)
        {
            // An existing command is returned unchanged, and the execute, canExecute and visuals
            // passed in are all ignored.
            var ret = this.GetCommand(key );
            if (ret != null)
            {
                return ret;
            }

            if (canExecute == null)
            {
                ret = new UIRelayCommand(key, execute);
            }
            else
            {
                ret = new UIRelayCommand(key, execute, canExecute);
            }
            // The command keeps the key passed to this method, not the Key of visuals. A null
            // visuals leaves every display property null.
            ret.CopyFrom(visuals);
            this.Add(ret);
            return ret;
        }

    }

    public class CommandVisualContext : ICommandVisualElement
    {
        public string Key
        {
            get;set;
        }
        public string Title
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string ToolTip
        {
            get;
            set;
        }

        public string ActiveImage
        {
            get;
            set;
        }

        public string DisabledImage
        {
            get;
            set;
        }

        public string Image
        {
            get;
            set;
        }

        /// <summary>
        /// The description fills both Description and ToolTip. With a null pair both image
        /// properties stay null, and Image is never set here.
        /// </summary>
        public static CommandVisualContext Create(string key, string title, string description, ImagePair p)
        {
            CommandVisualContext ret = new CommandVisualContext();
            ret.Key = key;
            ret.Title = title;
            ret.Description = description;
            ret.ToolTip = description;
            if (p != null)
            {
                ret.ActiveImage = p.Master;
                ret.DisabledImage = p.Mono;
            }
            return ret;
        }
    }

    /// <summary>ｓ
    /// ICommandを自アプリケーション上で扱い易くするためのクラス
    /// </summary>
    public class UIRelayCommand : RelayCommand , ICommandVisualElement
    {
        #region ICommandVisualElement Members

        public string Key
        {
            get;set;
        }

        public string Title
        {
            get;set;
        }

        public string Description
        {
            get;set;
        }

        public string ToolTip
        {
            get;set;
        }

        public string ActiveImage
        {
            get;set;
        }

        public string DisabledImage
        {
            get;set;
        }

        /// <summary>
        /// This property is read-only and always mirrors ActiveImage.
        /// </summary>
        public string Image
        {
            get
            {
                return this.ActiveImage;
            }
        }


        public UIRelayCommand(string key, Action<object> execute, Predicate<object> canExecute)
            : base(execute, canExecute)
        {
            this.Key = key;
            // The handler is empty. Subscribing passes it through RelayCommand to
            // CommandManager.RequerySuggested.
            CanExecuteChanged += new EventHandler(UIRelayCommand_CanExecuteChanged);
        }
        public UIRelayCommand(string key, Action<object> execute)
            : base(execute)
        {
            this.Key = key;
            CanExecuteChanged += new EventHandler(UIRelayCommand_CanExecuteChanged);
        }

        void UIRelayCommand_CanExecuteChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region IApiBinaryElement Members

        /// <summary>
        /// Copies five display properties; Key is left as it is and Image follows ActiveImage.
        /// </summary>
        public void CopyFrom(ICommandVisualElement el)
        {
            //自分もあるでしょ
            if (el == null)
            {
                return;
            }
            this.Title = el.Title;
            this.Description = el.Description;
            this.ToolTip = el.ToolTip;
            this.ActiveImage = el.ActiveImage;
            this.DisabledImage = el.DisabledImage;
        }

        #endregion


    }
}
