/*
 * Computes a request count and a total fee from a list of property records, then serves as the
 * data context of a login-ID/password selection dialog. Create prices each record from the fee
 * profile and calls Load, which fills IDSet from the stored user names and their passwords and
 * picks the initial selection, preferring the last user. The LoginID, Password and Kubun
 * properties all read and write selectedIDSet, so Load or ReLoad must run before the dialog binds
 * to them. Save stores the selected ID as the last user.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using Microsoft.Win32;
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.QUABEVIK.ToukiJoho.Util;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;

namespace JalsaLia.QUABEVIK.ToukiJoho.Navigate
{
    class ToukiboKinkoVM : VMBase
    {

        /// <summary>
        /// The entry behind LoginID, Password and Kubun. It is null until Load runs, and those
        /// getters dereference it.
        /// </summary>
        ToukiboNavigateIDSet selectedIDSet;

        /// <summary>
        /// Returns null only if Load throws. Exceptions raised while pricing the records are not
        /// caught here and reach the caller.
        /// </summary>
        public static ToukiboKinkoVM Create(ToukiJohoFudousan[] list)
        {
            var myselfvm = new ToukiboKinkoVM();
            
            myselfvm.SeikyuKensuu = System.Convert.ToDecimal(list.Count());

            var PPP = G2DataConnectUtil.LoadProfile_kakin(true);

            decimal seikyu = 0;
            foreach (var yyy in list)
            {
                decimal kin = 0;
                // Each record's unit price comes from the profile entry matching its SyuruiFull.
                // Any other kind uses the "else" entry.
                switch (yyy.SyuruiFull)
                {
                    case "全部事項":
                        kin = ToukiJohoConvertUtil.ToInt(PPP["全部事項"]);
                        break;
                    case "所有者事項":
                        kin = ToukiJohoConvertUtil.ToInt(PPP["所有者事項"]);
                        break;
                    default:
                        kin = ToukiJohoConvertUtil.ToInt(PPP["else"]);
                        break;
                }
                // Tuusuu multiplies the unit price only when it parses to a positive integer. For
                // example, a unit price of 500 with Tuusuu "3" gives 1500, while "0", "-2" or
                // non-numeric text leaves 500.
                try
                {
                    int tt = int.Parse(yyy.Tuusuu);
                    if (tt > 0)
                    {
                        kin *= tt;
                    }
                }
                catch { }

                seikyu += kin;
            }

            myselfvm.SeikyuuKingaku = seikyu;

            try
            {
                myselfvm.Load();

                return myselfvm;
            }
            catch { }

            return null;
        }

        //ToukiboIDPwdSelectorDialogで使う
        public ToukiboIDPwdSelectorDialog CreateWindow()
        {
            // The dialog binds directly to this instance, so it shows whatever selection Load
            // made.
            var WWW = new ToukiboIDPwdSelectorDialog()
            {
                DataContext = this,
            };

            return WWW;
        }

        /// <summary>
        /// Collects the values of the user-name map, not its keys. Any failure yields an empty
        /// array, which Load treats the same as having no users.
        /// </summary>
        private string[] UserNameList
        {
            get
            {
                List<string> uname = new List<string>();

                try
                {
                    var UNL = G2DataConnectUtil.GetUserNameList();

                    foreach (string key in UNL.Keys)
                    {
                        uname.Add(UNL[key]);
                    }

                }
                catch { }

                return uname.ToArray();
            }
        }

        public void Load()
        {
            string lastUser = string.Empty;
            try
            {
                lastUser = G2DataConnectUtil.GetLoadProfileLastUser();
            }
            catch { }

            try
            {
                // Each user's password is looked up separately. A failing lookup, or a duplicate
                // name that makes Dictionary.Add throw, skips only that user.
                foreach (var item in UserNameList)
                {
                    try
                    {
                        string pass = ToukiJouhouSafe.GetUserPassword(item);
                        IDSet.Add(item, new ToukiboNavigateIDSet { ID = item, Password = pass, Kubun = "個人" });
                    }
                    catch { }
                }

                if (IDSet.Count() > 0)
                {
                    if (!string.IsNullOrEmpty(lastUser))
                    {

                        //登録がなければ、デフォルト詐称する

                        foreach (var pair in IDSet.Values)
                        {
                            // The last user is matched case-insensitively. The copy made here
                            // carries only ID and Password.
                            if (pair.ID.Equals(lastUser, System.StringComparison.OrdinalIgnoreCase))
                            {
                                selectedIDSet = new ToukiboNavigateIDSet()
                                {
                                    ID = pair.ID,
                                    Password = pair.Password
                                };

                                break;
                            }
                        }
                    }

                    // With no stored last user or no match, the first entry in dictionary
                    // enumeration order becomes the selection.
                    if (selectedIDSet == null)
                    {
                        //デフォルト
                        selectedIDSet = new ToukiboNavigateIDSet()
                        {
                            ID = IDSet.ElementAt(0).Value.ID,
                            Password = IDSet.ElementAt(0).Value.Password
                        };

                    }

                }
                else
                {
                    // An empty entry keeps the property getters from dereferencing null when there
                    // are no users or loading failed.
                    selectedIDSet = new ToukiboNavigateIDSet();
                }
            }
            catch
            {
                selectedIDSet = new ToukiboNavigateIDSet();
            }

        }

        public void ReLoad()
        {
            IDSet.Clear();

            // Must be cleared before Load. Otherwise Load's null test would keep the old selection
            // whenever the last user is no longer listed.
            selectedIDSet = null;

            Load();

            // Load does not raise change notifications itself, so the bound properties are
            // refreshed here.
            OnPropertyChanged("LoginIDList");
            OnPropertyChanged("LoginID");
            OnPropertyChanged("Password");
            OnPropertyChanged("KubunList");
            OnPropertyChanged("Kubun");
        }

        public void Save()
        {
            // Only a non-empty ID is saved as the last user.
            if (selectedIDSet != null)
            {
                string lastUser = selectedIDSet.ID;
                if (!string.IsNullOrEmpty(lastUser))
                {
                    G2DataConnectUtil.SetProfileLastUser(lastUser);
                }
            }
        }

        /// <summary>
        /// Keyed by user name. Its keys feed LoginIDList, and Load fills it in the order
        /// UserNameList returns the names.
        /// </summary>
        Dictionary<string, ToukiboNavigateIDSet> IDSet = new Dictionary<string, ToukiboNavigateIDSet>();

        public class ToukiboNavigateIDSet
        {
            public string ID { get; set; }
            public string Password { get; set; }

            public string Kubun { get; set; }

            public List<string> PasswordRecords { get; private set;}

            public ToukiboNavigateIDSet()
            {
            }

        }

        /// <summary>
        /// Fixed at true regardless of state.
        /// </summary>
        public bool IsMustShowDialog
        {
            get
            {
                return true;
            }
        }

        public string Kubun
        {
            get
            {
                return selectedIDSet.Kubun;
            }
            set
            {
                selectedIDSet.Kubun = value;

                OnPropertyChanged(nameof(Kubun));
            }
        }

        public string LoginID
        {
            get
            {
                return selectedIDSet.ID;
            }
            set
            {
                // The typed ID is written into the current entry first. SelectedIDChangedCommand
                // then swaps in the stored entry for that ID, if one exists.
                selectedIDSet.ID = value;

                OnPropertyChanged(nameof(LoginID));
                SelectedIDChangedCommand.Execute(value);
            }
        }
        public ICommand SelectedIDChangedCommand
        {
            get
            {
                // A new command object is built on each read. Matching uses the exact,
                // case-sensitive key. On a match, the selection is replaced by a fresh copy only
                // when its stored password differs from the current one. With no match, the
                // current entry's password is cleared, and it keeps the typed ID. Any exception is
                // swallowed.
                return new RelayCommand((parameter)  => {
                    try
                    {

                        bool flg = false;
                        string selectedID = parameter.ToString();
                        ToukiboNavigateIDSet wkvm;
                        foreach (var key in IDSet.Keys)
                        {
                            wkvm = new ToukiboNavigateIDSet();
                            wkvm.ID = IDSet[key].ID;
                            wkvm.Password = IDSet[key].Password;

                            if (key.Equals(selectedID))
                            {
                                if (!this.Password.Equals(wkvm.Password))
                                {
                                    selectedIDSet = wkvm;
                                    OnPropertyChanged("Password");
                                }

                                flg = true;
                                break;
                            }
                        }
                        if (!flg)
                        {
                            Password = string.Empty;
                            OnPropertyChanged("Password");
                        }


                    }
                    catch
                    {
                    }
                });
            }
        }

        public string Password
        {
            get
            {
                return selectedIDSet.Password;
            }
            set
            {
                selectedIDSet.Password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public string[] LoginIDList
        {
            get
            {
                // Built anew on each read, so ReLoad notifies this property after refilling IDSet.
                return IDSet.Keys.ToArray();
            }
        }

        public string[] KubunList
        {
            get
            {
                // The choices are fixed at two values, and a new array is returned on each read.
                var ret = new List<string>() { "個人", "法人" };
                return ret.ToArray();
            }
        }

        /// <summary>
        /// Set once in Create to the number of records passed in.
        /// </summary>
        public decimal SeikyuKensuu
        {
            get;
            private set;
        }

        /// <summary>
        /// Set once in Create to the summed per-record fees.
        /// </summary>
        public decimal SeikyuuKingaku
        {
            get;
            private set;
        }

    }
}
