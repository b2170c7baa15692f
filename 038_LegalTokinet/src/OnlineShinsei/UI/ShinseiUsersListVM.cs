/*
 * Backs the applicant-ID list dialog by loading the non-hidden IDs into ShinseiUsers and exposing
 * commands to add, edit, check and remove them. Add, edit and remove each write through
 * TokinetShinseiUserSafe.AddTokinetShinseiUserID, then call listNew and raise the change for
 * ShinseiUsers so the grid rebinds to fresh objects. The check command instead sends every listed
 * ID to ShinseishaJohoCtx and writes each outcome into the Status of the objects already shown.
 * Each handler catches its own exceptions, logs them and shows the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using Legal.Tokinet.ShinseishaJoho;
using JalsaLia.Util.Logging;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using System.Windows;
using JalsaLia.Tokinet;
using Legal.G2Bridge.Tokinet.DataModel;
using Microsoft.Windows.Controls;

namespace Legal.Tokinet.OnlineShinsei.UI
{
    public class ShinseiUsersListVM : VMBase
    {
        private static ILog Log = Logger.GetLog(typeof(ShinseiUsersListVM));

        /// <summary>
        /// Owner window for the child dialogs, so they open over the list.
        /// </summary>
        private ShinseiUsersList _dlg;
        private ICommand _NewCmd;
        private ICommand _EditCmd;
        private ICommand _StatusCmd;
        private ICommand _DeleteCmd;

        public ShinseiUsersListVM(ShinseiUsersList dlg)
        {
            _dlg = dlg;
            // Fills ShinseiUsers before the view binds to it.
            this.listNew();
        }

        private void listNew()
        {
            // Rebuilds the whole array from storage, dropping hidden entries and wrapping each one
            // in a new ShinseiUserID. Any Status set by the check command is therefore lost on
            // every reload.
            this.ShinseiUsers
                = TokinetShinseiUserSafe.GetShinseisyaIDsALL().Where(
                        x => !x.hidden
                    ).Select(
                        x => new ShinseiUserID(x)
                    ).ToArray();
        }

        public ShinseiUserID[] ShinseiUsers
        {
            get;
            private set;
        }

        public ICommand NewCmd
        {
            get
            {
                // Created on first read and reused afterwards; the other three commands follow the
                // same pattern.
                if (this._NewCmd == null)
                {
                    this._NewCmd = new RelayCommand(
                        OnNewCmd
                    );
                }
                return _NewCmd;
            }
        }
        private void OnNewCmd(object parameter)
        {
            try
            {
                ShinseiUserID suid = new ShinseiUserID();
                // Marks the dialog as adding a new ID; the constructor has already set this value.
                suid.IsNewMode = true;
                ShinseiUserDlg dlg = new ShinseiUserDlg{
                    DataContext = suid,
                    Owner = this._dlg
                };
                bool? ok = dlg.ShowDialog();
                if (ok==true)
                {
                    // Saves only when the dialog returned true. Cancelling or closing the dialog
                    // leaves storage unchanged.
                    TokinetShinseiUserSafe.AddTokinetShinseiUserID(suid);
                    this.listNew();
                    this.OnPropertyChanged("ShinseiUsers");
                    MessageBox.Show("登録しました");
                }
            }
            catch(Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }
        }

        public ICommand EditCmd
        {
            get
            {
                if (this._EditCmd == null)
                {
                    this._EditCmd = new RelayCommand(
                        OnEditCmd
                    );
                }
                return _EditCmd;
            }
        }
        private void OnEditCmd(object parameter)
        {
            try
            {
                // The command parameter is expected to be the grid itself, so its current
                // selection names the entry to edit.
                DataGrid dg = parameter as DataGrid;
                if(dg!=null)
                {
                    ShinseiUserID oldsuid = dg.SelectedItem as ShinseiUserID;
                    if (oldsuid != null)
                    {
                        // Edits a copy, so the row on screen keeps its values if the dialog is
                        // cancelled.
                        ShinseiUserID suid = new ShinseiUserID(oldsuid);
                        // Tells the dialog it is editing an existing entry rather than adding one.
                        suid.IsNewMode = false;
                        ShinseiUserDlg dlg = new ShinseiUserDlg
                        {
                            DataContext = suid,
                            Owner = this._dlg
                        };
                        bool? ok = dlg.ShowDialog();
                        if (ok == true)
                        {
                            // Saving an edit uses the same add call as a new entry, passing the
                            // copy with its unchanged id.
                            TokinetShinseiUserSafe.AddTokinetShinseiUserID(suid);
                            this.listNew();
                            this.OnPropertyChanged("ShinseiUsers");
                            MessageBox.Show("変更しました");
                        }
                    }
                }
                else
                {
                    // Reached only when the parameter is not a DataGrid. A grid with nothing
                    // selected ends with no message.
                    MessageBox.Show("パスワードを変更する申請者ＩＤを選択してください");
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }
        }

        public ICommand StatusCmd
        {
            get
            {
                if (this._StatusCmd == null)
                {
                    this._StatusCmd = new RelayCommand(
                        OnStatusCmd
                    );
                }
                return _StatusCmd;
            }
        }
        private void OnStatusCmd(object parameter)
        {
            try
            {
                // With an empty list, nothing is sent and no message appears.
                if(this.ShinseiUsers.Count()>0)
                {
                    List<ShinseishaJohoRequest> reqs = new List<ShinseishaJohoRequest>();
                    // Builds one request per listed ID in list order, each with an empty
                    // ServerType passed on to the endpoint lookup.
                    for (int i = 0; i < this.ShinseiUsers.Count();++i )
                    {
                        ShinseiUserID suid = this.ShinseiUsers[i];
                        ShinseishaJohoRequest req = new ShinseishaJohoRequest {
                            UserID = suid.id,
                            UserPassword = suid.password,
                            ServerType = string.Empty
                        };
                        reqs.Add(req);
                    }
                    ShinseishaJohoRequest[] aReqs = reqs.ToArray();

                    ShinseishaJohoCtx ctx = new ShinseishaJohoCtx();
                    try
                    {
                        // ShinseishaJohoCtx records each outcome on its request object, so the
                        // results are read back from aReqs below.
                        ctx.Run(aReqs);
                    }
                    catch
                    {
                    }

                    // Pairs rows and requests by index, relying on aReqs having been built in the
                    // same order. A row whose id does not match its request keeps the dash
                    // placeholder. Example: if the second request ended with Status 2 and message
                    // X, the second row reads 失敗：X.
                    for (int i = 0; i < this.ShinseiUsers.Count(); ++i)
                    {
                        ShinseiUserID suid = this.ShinseiUsers[i];
                        suid.Status = "――";
                        if (string.Equals(suid.id, aReqs[i].UserID))
                        {
                            if (aReqs[i].Status == 0)
                            {
                                suid.Status = "成功"; 
                            }
                            else
                            {
                                suid.Status = "失敗："+aReqs[i].ErrorMessage;
                            }
                        }
                    }

                    // Copies the same objects into a new array, so the property holds a different
                    // instance when the change is raised. The rows' Status values were already set
                    // in place.
                    this.ShinseiUsers = (new List<ShinseiUserID>(this.ShinseiUsers)).ToArray();
                    this.OnPropertyChanged("ShinseiUsers");
                    MessageBox.Show(
                        "申請者ＩＤの情報確認をしました" + System.Environment.NewLine +
                        "一覧の「確認結果」欄をご覧ください"
                    );
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }
        }

        public ICommand DeleteCmd
        {
            get
            {
                if (this._DeleteCmd == null)
                {
                    this._DeleteCmd = new RelayCommand(
                        OnDeleteCmd
                    );
                }
                return _DeleteCmd;
            }
        }
        private void OnDeleteCmd(object parameter)
        {
            try
            {
                DataGrid dg = parameter as DataGrid;
                if (dg != null)
                {
                    ShinseiUserID suid = dg.SelectedItem as ShinseiUserID;
                    if (suid != null)
                    {
                        // Only a Yes answer continues; No leaves the entry untouched.
                        if (MessageBox.Show(
                            String.Concat(
                                "申請者ＩＤ：", suid.id, " を削除しますか？"
                            ), 
                            "削除確認", 
                            MessageBoxButton.YesNo
                        ) == MessageBoxResult.Yes)
                        {
                            // Removes an entry by saving a copy flagged hidden rather than
                            // deleting it; listNew then filters it out of the grid.
                            TokinetShinseiUserSafe.AddTokinetShinseiUserID(
                                    new ShinseiUserID(suid) {
                                        hidden = true
                                    }
                            );
                            this.listNew();
                            this.OnPropertyChanged("ShinseiUsers");
                            MessageBox.Show("削除しました");
                        }
                    }
                }
                else
                {
                    MessageBox.Show("削除する申請者ＩＤを選択してください");
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
