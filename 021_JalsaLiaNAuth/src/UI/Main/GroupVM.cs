/*
 * Turns one GroupSetting into a bindable group item. The constructor copies the key, title,
 * comment, image name and CommentAlways flag, and keeps the parent window view model. ImagePath
 * builds the image location under the "Image" folder inside the parent context's ResourceDir. The
 * Actions list is created on first access and is filled elsewhere. SelectGroupCmd passes this
 * group to the parent's SelectGroupCmd, so the parent does the actual selecting.
 */
using System.IO;
using System.Windows.Input;
using JalsaLia.Model;
using JalsaLia.NAuth.Model;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.Logging;
using System.Collections.Generic;

namespace JalsaLia.NAuth.UI.Main
{
    public class GroupVM : VMBase
    {

        #region Fields  ---------------------------------------
        private static ILog Log = Logger.GetLog(typeof(GroupVM));
        /// <summary>
        /// Backing field for IsChecked, whose setter raises the change notification on every
        /// assignment, even when the value is the same.
        /// </summary>
        private bool _isChecked;

        private List<ActionBaseVM> _actions;

        #endregion Fields  -----------------------------------
        public GroupVM(GroupSetting setting, AuthMainWindowVM parentVM)
        {
            Key = setting.Key;
            Title = setting.Title;
            Comment = setting.Comment;
            ImageName = setting.Image;
            CommentAlways = setting.CommentAlways;
            // ImagePath (when an image name is set) and SelectGroupCmd both read ParentVM, so it
            // has to be non-null for them to work.
            ParentVM = parentVM;
        }


        #region プロパティ ---------------------------------

        private AuthMainWindowVM ParentVM { get; set; }

        public bool IsChecked
        {
            get 
            {
                return this._isChecked; 
            }
            set 
            {
                this._isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public string Key { get; private set; }

        public string Title { get; private set; }

        public string Comment { get; private set; }

        private string ImageName { get; set; }

        public bool CommentAlways { get; private set; }

        public string ImagePath
        {
            get
            {
                // With no image name the result is an empty string, and ParentVM is not touched.
                if (string.IsNullOrEmpty(ImageName))
                {
                    return string.Empty;
                }
                // For example, a ResourceDir of "res" and an ImageName of "a.png" give
                // res\Image\a.png on Windows; a rooted ImageName replaces the whole path in
                // Path.Combine.
                var imgDir = Path.Combine(ParentVM.Ctx.ResourceDir, "Image");
                return Path.Combine(imgDir, ImageName);
            }
        }
        
        public List<ActionBaseVM> Actions
        {
            get
            {
                // Created once and then returned as the same instance each time, so items added by
                // callers stay on the group.
                if (_actions == null)
                {
                    _actions = new List<ActionBaseVM>();
                }
                return _actions;
            }
        }

        #endregion プロパティ ------------------------------

        ICommand _selectGroupCmd;
        /// <summary>
        /// グループを選択状態にするコマンド
        /// </summary>
        public ICommand SelectGroupCmd
        {
            get
            {
                if (_selectGroupCmd == null)
                {
                    // Cached after the first access, so bindings always get the same command
                    // object.
                    _selectGroupCmd = new RelayCommand(OnSelectGroupCmd);
                }
                return _selectGroupCmd;
            }
        }

        private void OnSelectGroupCmd(object par)
        {
            // Passes this group instead of the command parameter, which is ignored.
            this.ParentVM.SelectGroupCmd.Execute(this);
        }

    }    
}
