/*
 * View models for changing a user's password. ChangePasswordVM holds the user info and the admin
 * password hash, which it reads once at construction. The user's password history is loaded lazily
 * into Rireki and shown through RirekiList only after the typed UserPassword matches the stored
 * password, or, with UseAdimPassword set, hashes to the admin hash. Setting either input raises a
 * change for RirekiList, so the bound list is re-evaluated. ToukijouhouPasswordVM wraps each
 * history entry and exposes its password, change date and display text.
 */
using System;
using System.Collections.Generic;
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.UI.Core.Util;
using JalsaLia.UI.Core.Tools;
using JalsaLia.Util;

using Legal.G2Bridge.G2ENV;

namespace Legal.TJSNavigator.UserConfig.UI
{
    public class ChangePasswordVM : VMBase
    {
        private ToukijouhouUserInfo _info = null;
        private string _adminPassword = string.Empty;
        private bool _useAdimPassword = false;
     

        public ChangePasswordVM( ToukijouhouUserInfo info )
        {
            _info = info;
            // Read once; a later change of the admin password elsewhere is not seen by this
            // instance.
            _adminPassword = AdminAuthService.Instance.GetPasswordHash();
        }

        public string UserID
        {
            get
            {
                return _info.UserName;
            }
        }

        private string _userPassword = string.Empty;
        public string UserPassword
        {
            get
            {
                return _userPassword;
            }
            set
            {
                _userPassword = value;
                // Notifies RirekiList, not UserPassword, because whether the list is unlocked
                // depends on this value; the getter then re-runs the check.
                OnPropertyChanged( "RirekiList" );
            }
        }

        public string PasswordOld
        {
            get
            {
                return _info.Password;
            }
        }

        private string _passwordNew = string.Empty;
        public string PasswordNew
        {
            get
            {
                return _passwordNew;
            }
            set
            {
                _passwordNew = value;
                OnPropertyChanged( "PasswordNew" );
            }
        }

        public bool UseAdimPassword
        {
            get
            {
                return _useAdimPassword;
            }
            set
            {
                _useAdimPassword = value;

                OnPropertyChanged( "RirekiList" );
            }
        }

        public System.Windows.Visibility UseAdimVisibility
        {
            get
            {
                try
                {
                    // The admin option appears only when an admin hash exists and the user has a
                    // stored password; any exception while reading them hides it.
                    if ( !string.IsNullOrEmpty( _adminPassword ) && !string.IsNullOrEmpty(_info.Password) )
                        return System.Windows.Visibility.Visible;
                }
                catch
                {

                }

                return System.Windows.Visibility.Collapsed;
            }
        }



        public bool AuthenticateAdimPassword()
        {
            // True only when admin mode is selected and the hash of the typed text equals the hash
            // read in the constructor; with the box unchecked the result is always false.
            if ( this.UseAdimPassword == true )
            {
                string adminHash = AdminAuthService.CreateHashString( this.UserPassword );

                if ( _adminPassword.Equals(adminHash) )
                {
                    return true;
                }

                
            }
            return false;
        }

        private List<ToukijouhouPasswordVM> _rireki = null;
        public List<ToukijouhouPasswordVM> RirekiList
        {
            get
            {
                // Unlocked by either the user's current password or the admin password; otherwise
                // an empty list, not null, is returned.
                if ( this.UserPassword == this.PasswordOld || AuthenticateAdimPassword() == true )
                {
                    // With at least four entries and no new password yet, proposes the first entry
                    // whose password differs from the typed one; e.g. entries A, B, C, D with A
                    // typed gives B. Setting PasswordNew raises its own change notification.
                    if ( this.Rireki.Count > 3 && string.IsNullOrEmpty(this.PasswordNew) )
                    {
                        foreach ( ToukijouhouPasswordVM vm in Rireki )
                        {
                            if ( vm.Password != this.UserPassword )
                            {
                                this.PasswordNew = vm.Password;
                                break;
                            }
                        }
                    }
                    return this.Rireki;
                }
                return new List<ToukijouhouPasswordVM>();
            }
        }

        private List<ToukijouhouPassword> _passwords = null;
        public List<ToukijouhouPasswordVM> Rireki
        {
            get
            {
                if ( _rireki == null )
                {
                    // Loaded on the first read and cached for the life of this view model, so
                    // later reads return the same list even if the stored passwords change.
                    _passwords = new List<ToukijouhouPassword>(ToukiJouhouSafe.GetUserPasswords( _info.UserName, true ));
                    _rireki = new List<ToukijouhouPasswordVM>();
                    foreach (ToukijouhouPassword p in _passwords)
                    {
                        _rireki.Add(new ToukijouhouPasswordVM( p ));
                    }
                }
                return _rireki;
            }
        }
        

    }

    /// <summary>
    /// Wraps one stored password entry; edits made through Modify write into that entry itself.
    /// </summary>
    public class ToukijouhouPasswordVM : VMBase
    {
        private ToukijouhouPassword _password;

        public ToukijouhouPasswordVM( ToukijouhouPassword password)
        {
            _password = password;
        }

        public ToukijouhouPassword GetToukijouhouPassword()
        {
            return _password;
        }

        public string Password
        {
            get
            {
                return _password.Password;
            }
        }

        public DateTime? Modify
        {
            get
            {
                return _password.Modify;
            }
            set
            {
                // ModifyString and ViewName are derived from Modify, so they are notified too.
                _password.Modify = value;
                OnPropertyChanged( "Modify" );
                OnPropertyChanged( "ModifyString" );
                OnPropertyChanged( "ViewName" );
            }
        }

        public string ModifyString
        {
            get
            {
                return DateTimeUtility.GetDateTimeString( _password.Modify );
            }
        }

        public string ViewName
        {
            get
            {
                // Shows the formatted change date in parentheses, followed by the password.
                return "(" + ModifyString + ") " + Password;
            }
        }

        private string _statusString = string.Empty;
        public string StatusString
        {
            get
            {
                return _statusString;
            }
            set
            {
                _statusString = value;
                OnPropertyChanged( "StatusString" );
            }
        }


       
    }
}
