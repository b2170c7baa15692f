/*
 * Base view model that keeps a list of child view models and pushes its read-only flag down to
 * them. The push happens when a child is added and on every set, so a whole tree follows the
 * root's setting.
 */
using System.Collections.Generic;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.Logging;

namespace Legal.TJBView
{
    /// <summary>
    /// 登記情報BOXのビューモデルの基底クラス。子のビューモデルを保持し、読み取り専用の状態を子へ伝える。
    /// </summary>
    public abstract class BaseDataVM : VMBase
    {
        /// <summary>
        /// ログ出力インスタンス
        /// </summary>
        protected static ILog Log = Logger.GetLog(typeof(BaseDataVM));

        /// <summary>
        /// Holds only children added through AddChild. The parent never reads anything back from
        /// them.
        /// </summary>
        private List<BaseDataVM> _children = new List<BaseDataVM>();
        private bool _isReadOnly = false;

        /// <summary>
        /// 子のビューモデルを登録する。子は親の読み取り専用の状態を受け継ぐ。
        /// </summary>
        protected void AddChild(BaseDataVM child)
        {
            // Null and repeat adds are ignored. A new child takes the parent's current read-only
            // state at once.
            if (child == null || _children.Contains(child)) return;
            _children.Add(child);
            child.IsReadOnly = this.IsReadOnly;
        }

        /// <summary>
        /// 子のビューモデルの登録を外す
        /// </summary>
        protected void RemoveChild(BaseDataVM child)
        {
            // A removed child keeps whatever read-only state it last had.
            _children.Remove(child);
        }

        /// <summary>
        /// 読み取り専用か。設定すると登録済みの子にも設定する。
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    OnPropertyChanged("IsReadOnly");
                }
                // This runs even when the value did not change, so setting the flag again brings
                // every child back in line. Iterating a copy keeps the loop working if the list
                // changes during it.
                foreach (BaseDataVM child in _children.ToArray())
                {
                    child.IsReadOnly = value;
                }
            }
        }
    }
}
