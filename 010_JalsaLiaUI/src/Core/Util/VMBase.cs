/*
 * Base for view models: a subclass calls OnPropertyChanged with a property's name after changing
 * it, and every handler on PropertyChanged is told.
 */
using System;
using System.ComponentModel;

namespace JalsaLia.UI.Core.Util
{
    /// <summary>
    /// ViewModelの基底クラス。プロパティの変更をINotifyPropertyChangedで通知する
    /// </summary>
    public abstract class VMBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティの変更を通知する
        /// </summary>
        /// <param name="propertyName">変更されたプロパティ名</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot make the call fail.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
