/*
 * Lists every registered applicant as a ShinseiUserVM row bound through DataContext and offers add
 * and edit commands. Both commands open ShinseishaEditWindow and send the confirmed values to
 * ModelManager.Instance.ShinseishaJohoManager. They then rebuild the rows from the manager.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using JalsaLia.UI.Core;
using JalsaLia.UI.Core.Util;
using System.Collections.ObjectModel;

namespace Legal.FENROBEX.Tokinet.TestServer.UI
{
    /// <summary>
    /// ShinseishaRegistryView.xaml の相互作用ロジック
    /// </summary>
    public partial class ShinseishaRegistryView : UserControl
    {
        RelayCommand _doAddNewUser;

        public ShinseishaRegistryView()
        {
            InitializeComponent();
            // In the designer the manager is not touched, so no rows and no DataContext are set.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            BuidList();
            this.DataContext = this;
        }

        ObservableCollection<ShinseiUserVM> _items = new ObservableCollection<ShinseiUserVM>();

        public ObservableCollection<ShinseiUserVM> ShinseisyaList { get { return _items; } }

        void BuidList()
        {
            // Rebuilds every row instead of updating them, so each change appears as a fresh set
            // of wrappers.
            _items.Clear();
            foreach (IShinseishaJoho joho in ModelManager.Instance.ShinseishaJohoManager.GetAllShinseishaJoho())
            {
                _items.Add(new ShinseiUserVM(this, joho));
            }
        }

        void EditUser(ShinseishaJoho joho, bool newUser)
        {
            ShinseishaEditWindow wnd = new ShinseishaEditWindow();
            wnd.LoginName.Text = joho.UserName;
            if (!newUser)
            {
                // Existing users cannot change their login name, because ModifyShinseisha finds
                // the record by that name.
                wnd.LoginName.IsReadOnly = true;
            }
            wnd.UserPwd.Text = joho.Password;
            wnd.Shimei.Text = joho.Shimei;
            wnd.Kana.Text = joho.ShimeiKana;
            wnd.Owner = Application.Current.MainWindow;
            // If the dialog is cancelled, nothing is sent to the manager.
            if (wnd.ShowDialog() == true)
            {
                try
                {
                    joho.UserName = wnd.LoginName.Text;
                    joho.Password = wnd.UserPwd.Text;
                    joho.Shimei = wnd.Shimei.Text;
                    joho.ShimeiKana = wnd.Kana.Text;
                    if (newUser)
                        ModelManager.Instance.ShinseishaJohoManager.AddNewShinseisha(joho);
                    else
                        ModelManager.Instance.ShinseishaJohoManager.ModifyShinseisha(joho);
                    BuidList();
                }
                catch (Exception e)
                {
                    // Manager errors, such as an empty field or an already registered name on add,
                    // are shown, and the rows are not rebuilt.
                    MessageBox.Show(e.Message);
                }
            }
        }

        public ICommand DoAddNewUser
        {
            get
            {
                // Created on first access and then reused.
                if (_doAddNewUser == null)
                    _doAddNewUser = new RelayCommand(OnDoAddNewUser);
                return _doAddNewUser;
            }
        }

        private void OnDoAddNewUser(object par)
        {
            EditUser(new ShinseishaJoho(), true);
        }

        /// <summary>
        /// Read-only row over a stored record, whose properties read the record directly.
        /// </summary>
        public class ShinseiUserVM : VMBase
        {
            private ShinseishaRegistryView _parent;
            private IShinseishaJoho _joho;
            RelayCommand _doEdit;
            public ShinseiUserVM(ShinseishaRegistryView parent, IShinseishaJoho joho)
            {
                _parent = parent;
                _joho = joho;
            }

            public string UserName { get { return _joho.UserName; } }
            public string Shimei { get { return _joho.Shimei; } }
            public string ShimeiKana { get { return _joho.ShimeiKana; } }

            public ICommand DoEdit
            {
                get
                {
                    if (_doEdit == null)
                    {
                        _doEdit = new RelayCommand(OnDoEdit);
                    }
                    return _doEdit;
                }
            }

            private void OnDoEdit(object par)
            {
                // Edits a clone, so the stored record changes only through ModifyShinseisha, never
                // on cancel.
                _parent.EditUser(_joho.MakeCloneValue(), false);
            }
        }
    }
}
