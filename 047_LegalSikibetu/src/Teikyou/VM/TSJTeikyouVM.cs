/*
 * Runs one editing window over a list of rows (TSJTeikyouBukkenVM), each wrapping data from the
 * shared request ctx, with header values (Mokuteki, GimusyaSimei, GimusyaJuusyo and the kenrisya
 * list) kept on the ctx itself. Rows come from the ctx collection at construction, or are added by
 * hand, by copying, by QR scans, from box/anken document folders or from the ctx's AllInfoXDoc
 * XML. Each added row's data goes into both _ctx.Collection and BukkenList. BukkenViewList is
 * rebuilt from BukkenList on every read and leaves out Disabled data, so every change is followed
 * by RefreshData on the visible rows and a BukkenViewList change notice. Output passes CheckAll
 * first; CreateDataExecuted writes offerform files with collision-free timestamps, hands changed
 * data to _ctx.Finish and closes the window, and CreateSignedDataExecuted writes files for
 * signing, swaps the signed copies in and then runs CreateDataExecuted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Input;

using JalsaLia.UI.Core.Util;
using JalsaLia.QUABEVIK.Box.BoxSelect;
using JalsaLia.QUABEVIK.Box.OlAnkenSelect;
using Legal.G2Bridge.Tokinet.Util;
using Legal.G2Bridge.DBAccess;
using JalsaLia.Util;


namespace Legal.Sikibetu.Teikyou.VM
{
    /// <summary>
    /// LTSikibetuApp.VM 登記識別情報提供様式 のViewModelクラスです。
    /// </summary>
    public class TSJTeikyouVM : JalsaLia.UI.Core.Util.VMBase
    {
        /// <summary>
        /// AppWindow
        /// </summary>
        private Window _AppWindow;

        /// <summary>
        /// ctx
        /// </summary>
        private Model.TSJTeikyouRequestCtx _ctx = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TSJTeikyouVM(Window win, Model.TSJTeikyouRequestCtx ctx)
        {
            // The window is kept so the close, create and sign commands can end the session. The
            // ctx is shared, and its properties are the backing store for the header properties
            // below.
            this._AppWindow = win;
            this._ctx = ctx;

            // Only data that matches the ctx on all three keys becomes a row. An empty
            // ctx.Mokuteki accepts any Mokuteki, but GimusyaSimei and GimusyaJuusyo must always
            // pass IsCompareStrInGaiji. Data that does not match stays in _ctx.Collection but is
            // never shown or written by this view model. Rows keep the collection's order.
            foreach (Model.TSJTeikyouData data in _ctx.Collection.GetList())
            {
                if (string.IsNullOrEmpty(ctx.Mokuteki) || Util.Private.SikibetuUtil.IsCompareStrInGaiji(ctx.Mokuteki, data.Mokuteki))
                {
                    if (Util.Private.SikibetuUtil.IsCompareStrInGaiji(ctx.GimusyaSimei, data.GimusyaSimei))
                  {
                      if (Util.Private.SikibetuUtil.IsCompareStrInGaiji(ctx.GimusyaJuusyo,data.GimusyaJuusyo))
                      {
                          // The row receives this view model along with its data.
                          TSJTeikyouBukkenVM bukkenVM = new TSJTeikyouBukkenVM(this, data);
                          this.BukkenList.Add(bukkenVM);
                      }
                  }
                }
            }
        }

        /// <summary>
        /// Carries no data. ShowOlAnkenList returns an instance of it as a marker that the user
        /// asked to go back to box selection, and OnQRKobunshoReader tests for this type to reopen
        /// the box dialog.
        /// </summary>
        private class RetBoxSelectCtx
        {
            public RetBoxSelectCtx() { }
        }

        /// <summary>
        /// 目的
        /// </summary>
        public string Mokuteki
        {
            // Mokuteki, GimusyaSimei and GimusyaJuusyo read and write straight through to the
            // shared ctx. CreateTSJData, CheckAll, InitSikibetuData and the signing pass copy the
            // values from _ctx onto row data at the moment they run, so edits here reach every row
            // written afterwards.
            get { return _ctx.Mokuteki; }
            set { _ctx.Mokuteki = value; }
        }

        /// <summary>
        /// 義務者
        /// </summary>
        public string GimusyaSimei
        {
            get { return _ctx.GimusyaSimei; }
            set { _ctx.GimusyaSimei = value; }
        }

        /// <summary>
        /// 義務者住所
        /// </summary>
        public string GimusyaJuusyo
        {
            get { return _ctx.GimusyaJuusyo; }
            set { _ctx.GimusyaJuusyo = value; }
        }

        /// <summary>
        /// 権利者概要
        /// </summary>
        public string KenrisyaSummaryStr
        {
            get
            {
                // The summary string is computed by the ctx collection on every read; nothing is
                // cached here.
                return this._ctx.KenrisyaCollection.GetSummaryStr();
            }
        }

        /// <summary>
        /// 権利者名の一覧
        /// </summary>
        public ObservableCollection<string> KenrisyaSimeiCollection
        {
            get
            {
                // A new collection is built on each read, so after
                // OnPropertyChanged("KenrisyaSimeiCollection") the binding gets a fresh list.
                // Adding to the returned list does not change _ctx.KenrisyaCollection.
                ObservableCollection<string> collection = new ObservableCollection<string>();
                foreach (Model.TSJKenrisyaData data in this._ctx.KenrisyaCollection.GetList())
                {
                    collection.Add(data.Simei);
                }
                return collection;
            }
        }

        /// <summary>
        /// 権利者を追加するコマンド
        /// </summary>
        private RelayCommand _AddKenrisyaCommand = null;
        public ICommand AddKenrisyaCommand
        {
            get
            {
                // Created on first access and then reused, so every binding gets the same command
                // instance; the other command properties in this class follow the same pattern.
                if (this._AddKenrisyaCommand == null)
                {
                    this._AddKenrisyaCommand = new RelayCommand(AddKenrisyaExecuted);
                }
                return this._AddKenrisyaCommand;
            }
        }

        private void AddKenrisyaExecuted(object sender)
        {
            // 権利者追加のViewModelを作成し反映
            UI.ToukiControl.KenrisyaInputDialog dialog = new UI.ToukiControl.KenrisyaInputDialog();
            // The dialog's view model starts with an empty name for a new entry.
            // EditKenrisyaExecuted uses the same dialog seeded with the existing name.
            KenrisyaInputVM kenrisyaVM = new KenrisyaInputVM(dialog,string.Empty);
            dialog.DataContext = kenrisyaVM;

            // ダイアログを表示しOKなら追加。OK押下時には、権利者の名前が入力済みなので既入力名の更新はしない。
            dialog.ShowDialog();
            // DialogResult stays null when the window closes without a result. Only a true result
            // with a non-empty Simei adds the name, so cancel or blank input leaves the collection
            // untouched.
            if (dialog.DialogResult != null)
            {
                if (dialog.DialogResult.Value && !string.IsNullOrEmpty(kenrisyaVM.Simei))
                {
                    // Raising KenrisyaSimeiCollection makes the binding call the getter again,
                    // which rebuilds the names from _ctx.KenrisyaCollection.
                    this._ctx.KenrisyaCollection.Add(kenrisyaVM.Simei);
                    OnPropertyChanged("KenrisyaSimeiCollection");
                }
            }
        }

        /// <summary>
        /// 権利者を削除するコマンド
        /// </summary>
        private RelayCommand _DelKenrisyaCommand = null;
        public ICommand DelKenrisyaCommand
        {
            get
            {
                if (this._DelKenrisyaCommand == null)
                {
                    this._DelKenrisyaCommand = new RelayCommand(DelKenrisyaExecuted);
                }
                return this._DelKenrisyaCommand;
            }
        }

        private void DelKenrisyaExecuted(object sender)
        {
            // The command parameter is expected to be the name string. Any other parameter becomes
            // null through "as", and that null is what Remove receives.
            this._ctx.KenrisyaCollection.Remove(sender as string);
            OnPropertyChanged("KenrisyaSimeiCollection");
        }


        /// <summary>
        /// 権利者を編集するコマンド
        /// </summary>
        private RelayCommand _EditKenrisyaCommand = null;
        public ICommand EditKenrisyaCommand
        {
            get
            {
                if (this._EditKenrisyaCommand == null)
                {
                    this._EditKenrisyaCommand = new RelayCommand(EditKenrisyaExecuted);
                }
                return this._EditKenrisyaCommand;
            }
        }

        private void EditKenrisyaExecuted(object sender)
        {
            // The existing name both seeds the dialog and tells Edit which entry to replace.
            string argKenrisya = sender as string;
            // 権利者編集のViewModelを作成し反映
            UI.ToukiControl.KenrisyaInputDialog dialog = new UI.ToukiControl.KenrisyaInputDialog();
            KenrisyaInputVM kenrisyaVM = new KenrisyaInputVM(dialog,argKenrisya);
            dialog.DataContext = kenrisyaVM;

            // ダイアログを表示しOKなら編集する。
            dialog.ShowDialog();
            if (dialog.DialogResult != null)
            {
                if (dialog.DialogResult.Value && !string.IsNullOrEmpty(kenrisyaVM.Simei))
                {
                    // Blank new names are rejected above, so an entry cannot be edited to empty.
                    this._ctx.KenrisyaCollection.Edit(argKenrisya, kenrisyaVM.Simei);
                    OnPropertyChanged("KenrisyaSimeiCollection");
                }
            }
        }

        /// <summary>
        /// 権利者を新規作成時に入力させるかどうか
        /// </summary>
        public Visibility DisableNewOpenVisiblity
        {
            get
            {
                // This returns the same values as NormalVisibility: Visible unless IsNewOpen.
                // TantaiVisibility is the inverse.
                if (!_ctx.IsNewOpen)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }


        private ObservableCollection<TSJTeikyouBukkenVM> _BukkenList = null;
        public ObservableCollection<TSJTeikyouBukkenVM> BukkenList
        {
            get
            {
                // Created on first read; the constructor's first Add is what usually creates it.
                if (this._BukkenList == null)
                {
                    this._BukkenList = new ObservableCollection<TSJTeikyouBukkenVM>();
                }
                return this._BukkenList;
            }
        }

        private ObservableCollection<TSJTeikyouBukkenVM> _BukkenViewCasheList = null;
        public ObservableCollection<TSJTeikyouBukkenVM> BukkenViewCasheList
        {
            get
            {
                // The first read creates an empty list and raises BukkenViewList. It is not filled
                // here; the BukkenViewList getter replaces the field with its latest result.
                if (this._BukkenViewCasheList == null)
                {
                    this._BukkenViewCasheList = new ObservableCollection<TSJTeikyouBukkenVM>();
                    OnPropertyChanged(@"BukkenViewList");
                }
                return _BukkenViewCasheList;
            }
        }

        public ObservableCollection<TSJTeikyouBukkenVM> BukkenViewList
        {
            get
            {
                // Rebuilt from BukkenList on every read, keeping order and leaving out rows whose
                // GetCloneData result is Disabled; such rows stay in BukkenList. For example, with
                // rows A, B (disabled) and C the view list is A, C, so view positions differ from
                // BukkenList positions once any row is disabled.
                ObservableCollection<TSJTeikyouBukkenVM> outTempVM = new ObservableCollection<TSJTeikyouBukkenVM>();
                foreach (TSJTeikyouBukkenVM vm in BukkenList)
                {
                    if (!vm.GetCloneData().Disabled)
                    {
                        outTempVM.Add(vm);
                    }
                }
                if (_BukkenViewCasheList == null)
                {
                    _BukkenViewCasheList = new ObservableCollection<TSJTeikyouBukkenVM>();
                }
                // The cache field always ends up holding the list from the most recent read of
                // this property.
                _BukkenViewCasheList = outTempVM;
                return outTempVM;
            }
        }


        private bool _IsSikibetuBlocked = false;
        public bool IsSikibetuUnBlocked
        {
            get
            {
                // The field stores "blocked" while the property exposes the opposite, so true here
                // means the field is false.
                return !this._IsSikibetuBlocked;
            }
            set
            {
                // The new blocked flag is pushed to every row now in BukkenList, hidden ones
                // included. Rows added later are not updated by this setter.
                _IsSikibetuBlocked = !value;
                foreach (TSJTeikyouBukkenVM bukkenvm in BukkenList)
                {
                    bukkenvm.IsSikibetuBlocked = _IsSikibetuBlocked;
                }
                OnPropertyChanged("IsSikibetuUnBlocked");
            }
        }
        
        public Visibility NormalVisibility
        {
            get
            {
                // Visible unless IsNewOpen, the same as DisableNewOpenVisiblity.
                if (_ctx.IsNewOpen)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public Visibility TantaiVisibility
        {
            get
            {
                // Visible only when IsNewOpen, the opposite of NormalVisibility.
                if (_ctx.IsNewOpen)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// コピー済みのデータ
        /// </summary>
        public Model.TSJTeikyouData CashData { get; set; }

        /// <summary>
        /// 一つ上の行のデータを返す
        /// </summary>
        public Model.TSJTeikyouData GetPrevCashData(int idx)
        {
            // The row above is read at zero-based position idx - 2 of BukkenViewList. For example
            // idx 3 gives pidx 1, the second visible row, and idx 2 gives the first. Any idx below
            // 2 returns null.
            int pidx = idx - 2;

            // セル行が範囲外なら何もしない。
            if (pidx < 0)
            {
                return null;
            }

            Model.TSJTeikyouData data = null;

            // Each Count and ElementAt call reads BukkenViewList again, which rebuilds the list.
            // If pidx is past the last visible row, data stays null.
            for (int i = 0; i < this.BukkenViewList.Count; i++)
            {
                if (i == pidx)
                {
                    data = this.BukkenViewList.ElementAt(i).GetCloneData();
                }
            }

            return data;
        }

        /// <summary>
        /// ウィンドウを閉じるコマンド
        /// </summary>
        private RelayCommand _CloseWindowCommand = null;
        public ICommand CloseWindowCommand
        {
            get
            {
                if (this._CloseWindowCommand == null)
                {
                    this._CloseWindowCommand = new RelayCommand(CloseWindowExecuted);
                }
                return _CloseWindowCommand;
            }
        }

        private void CloseWindowExecuted(object sender)
        {
            // Closes the window without writing anything.
            this._AppWindow.Close();
        }

        /// <summary>
        /// 様式作成コマンド
        /// </summary>
        private RelayCommand _CreateDataCommand = null;
        public ICommand CreateDataCommand
        {
            get
            {
                if (this._CreateDataCommand == null)
                {
                    this._CreateDataCommand = new RelayCommand(CreateDataExecuted);
                }
                return _CreateDataCommand;
            }
        }

        private void CreateDataExecuted(object sender)
        {
            // CheckAll(true) returns false when the user declines in its result dialog. The view
            // list is then raised again and nothing is written.
            if (!CheckAll(true))
            {
                OnPropertyChanged(@"BukkenViewList");
                return;
            }

            // extChangeList gathers data whose NewExtFile or OldExtFile is set, for _ctx.Finish.
            // savePathByNull starts empty, so CreateTSJData asks for a folder when a row has
            // neither ExtWorkPath nor WorkPath.
            List<Model.TSJTeikyouData> extChangeList = new List<Model.TSJTeikyouData>();
            string savePathByNull = string.Empty;

            // baseDt carries over from row to row. Each row starts from the time chosen for the
            // previous row, so rows handled within the same second still get distinct file times.
            DateTime baseDt = DateTime.Now;

            // Rows are processed from the last in BukkenList to the first, hidden ones included;
            // CreateTSJData then skips Disabled data.
            for (int i = this.BukkenList.Count - 1; i >= 0; i--)
            {
                // Unlike CheckAll, which works on GetCloneData results, this loop works on the
                // object returned by GetMotoData, so the values set below remain on that object.
                TSJTeikyouBukkenVM bukkenVM = this.BukkenList.ElementAt(i);
                Model.TSJTeikyouData data = bukkenVM.GetMotoData();

                baseDt = this.GetToshikiFileDateTime(data.ExtWorkPath, "offerform", baseDt);

                // ExtCreateDate is set before CreateTSJData runs, so data that is then skipped as
                // Disabled or empty still receives it.
                data.ExtCreateDate = Util.Private.SikibetuUtil.GetGlobalDateTime(baseDt, "yyyyMMddHHmmss");

                CreateTSJData(data, extChangeList, savePathByNull, false);

            }

            // Finish receives only data with external file changes, and the window closes
            // afterwards.
            this._ctx.Finish(extChangeList);

            this._AppWindow.Close();

        }


        /// <summary>
        /// Starting from dt, the time moves back one second at a time until no file named
        /// key_&lt;time&gt;_0.xml exists in wkDir. For example, if the files for time T and T minus
        /// 1 second both exist, the loop returns T minus 2 seconds.
        /// </summary>
        private DateTime GetToshikiFileDateTime(string wkDir, string key, DateTime dt)
        {
            DateTime retDt = dt;
            string checkfilefull = key + "_" + Util.Private.SikibetuUtil.GetGlobalDateTime(retDt, "yyyyMMddHHmmss") + "_0.xml";

            while (System.IO.File.Exists(System.IO.Path.Combine(wkDir, checkfilefull)))
            {

                retDt = retDt.AddSeconds(-1.0);
                checkfilefull = key + "_" + Util.Private.SikibetuUtil.GetGlobalDateTime(retDt, "yyyyMMddHHmmss") + "_0.xml";
            }
            return retDt;
        }

        /// <summary>
        /// 識別情報を様式データとして出力する
        /// </summary>
        private bool CreateTSJData(Model.TSJTeikyouData data, List<Model.TSJTeikyouData> extChangeList, string savePathByNull, bool bSignature)
        {
            // Disabled data produces nothing: no form, no change-list entry and no XML.
            if (data.Disabled)
            {
                return false;
            }

            // The current header values from the ctx are copied onto the data before validation,
            // so the form and the XML carry what the window shows now.
            data.Mokuteki = this._ctx.Mokuteki;
            data.GimusyaSimei = this._ctx.GimusyaSimei;
            data.GimusyaJuusyo = this._ctx.GimusyaJuusyo;
            data.KenrisyaSummaryStr = this._ctx.KenrisyaCollection.GetSummaryStr();

            // Data with neither Syozai nor HdoBangou counts as empty and is skipped entirely,
            // matching the blank rows CheckAll passes over.
            if (string.IsNullOrEmpty(data.Syozai) && string.IsNullOrEmpty(data.HdoBangou))
            {
                return false;
            }

            bool isCreated = false;

            // A form is written only when ValidationOfferform passes. Data that fails, which is
            // possible after the user accepted warnings in CheckAll, still goes through the
            // change-list and XML steps below.
            if (Util.Private.SikibetuSakuseiUtil.Instance.ValidationOfferform(data))
            {
                // The output folder defaults to an ExtSyorui subfolder of WorkPath. The user is
                // asked for a folder only when both are empty.
                if (string.IsNullOrEmpty(data.ExtWorkPath) && !string.IsNullOrEmpty(data.WorkPath))
                {
                    data.ExtWorkPath = System.IO.Path.Combine(data.WorkPath, @"ExtSyorui");
                }
                if (string.IsNullOrEmpty(data.ExtWorkPath))
                {
                    // The folder dialog appears only while savePathByNull is empty. A cancelled
                    // dialog returns an empty string, which leaves ExtWorkPath empty.
                    if (string.IsNullOrEmpty(savePathByNull))
                    {
                        savePathByNull = GetFolderSentakuDialog(string.Empty);
                    }
                    data.ExtWorkPath = savePathByNull;
                }
                Util.Private.SikibetuUtil.CreateOfferform(data);
                isCreated = true;

            }
            // Data whose external file names are set is handed to _ctx.Finish later, whether or
            // not a form was written in this call.
            if (!string.IsNullOrEmpty(data.NewExtFile) || !string.IsNullOrEmpty(data.OldExtFile))
            {
                extChangeList.Add(data);
            }

            // The per-row XML is written through the ctx whenever WorkPath is set, regardless of
            // validation.
            if (!string.IsNullOrEmpty(data.WorkPath))
            {
                CreateSikibetuDataXMLImpl(data);
            }
                        
            return isCreated;

        }

        /// <summary>
        /// Returns the chosen path on OK and an empty string on any other result; callers treat
        /// empty as no folder.
        /// </summary>
        private string GetFolderSentakuDialog(string defaultpath)
        {
            System.Windows.Forms.FolderBrowserDialog Dialog = new System.Windows.Forms.FolderBrowserDialog();
            Dialog.Description = "フォルダを指定してください。";
            Dialog.RootFolder = System.Environment.SpecialFolder.Desktop;
            Dialog.SelectedPath = defaultpath;
            //新規のフォルダを作成するボタンを表示する（既定値はTrue）
            Dialog.ShowNewFolderButton = true;
            if (Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return Dialog.SelectedPath;
            }
            else
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// 一括作成コマンド
        /// </summary>
        private RelayCommand _CreateSignedDataCommand = null;
        public ICommand CreateSignedDataCommand
        {
            get
            {
                if (this._CreateSignedDataCommand == null)
                {
                    this._CreateSignedDataCommand = new RelayCommand(CreateSignedDataExecuted);
                }
                return _CreateSignedDataCommand;
            }
        }

        /// <summary>
        /// Makes two passes over the visible editable rows. The first is a dry run that validates
        /// prepared clones; the second writes the forms that are to be signed.
        /// </summary>
        private void CreateSignedDataExecuted(object sender)
        {
            bool ret = true;
            foreach (TSJTeikyouBukkenVM bukkenVm in this.BukkenViewList)
            {
                if (bukkenVm != null)
                {
                    if (bukkenVm.IsEditable)
                    {
                        // Each clone is prepared exactly as it will be written. InitSikibetuData
                        // in "copy" mode clears CryptSikibetu and the two hash values, so they are
                        // saved first and restored afterwards. The header values from _ctx are
                        // applied, and the first failing row ends the dry run.
                        Model.TSJTeikyouData testCreate = bukkenVm.GetCloneData();
                        string cryptStr = testCreate.CryptSikibetu;
                        string tsjHashAlgorizm = testCreate.TSJHashAlgorizm;
                        string tsjHashValue = testCreate.TSJHashValue;

                        InitSikibetuData(testCreate, "copy");
                        testCreate.Mokuteki = this._ctx.Mokuteki;
                        testCreate.GimusyaSimei = this._ctx.GimusyaSimei;
                        testCreate.GimusyaJuusyo = this._ctx.GimusyaJuusyo;
                        testCreate.KenrisyaSummaryStr = this._ctx.KenrisyaCollection.GetSummaryStr();
                        testCreate.CryptSikibetu = cryptStr;
                        testCreate.TSJHashAlgorizm = tsjHashAlgorizm;
                        testCreate.TSJHashValue = tsjHashValue;
                        if (!Util.Private.SikibetuSakuseiUtil.Instance.ValidationOfferform(testCreate))
                        {
                            ret = false;
                            break;
                        }
                    }
                }
            }

            // If any editable row fails, the user may go on and create only the valid ones; No
            // stops before anything is written.
            if (!ret)
            {
                string message = "未入力情報があります。\nデータ入力済みの識別情報のみ作成しますか？";
                if (MessageBox.Show(message, "作成確認", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // FilePathList gathers every written file for the signing window. extChangeList holds
            // new rows wrapping the written clones, and orgbukkenvmlist holds each source row at
            // the same index, pairing them by position.
            UI.SigWindow sigWindow = new UI.SigWindow();
            List<TSJTeikyouBukkenVM> extChangeList = new List<TSJTeikyouBukkenVM>();
            List<TSJTeikyouBukkenVM> orgbukkenvmlist = new List<TSJTeikyouBukkenVM>();


            DateTime baseDt = DateTime.Now;

            foreach (TSJTeikyouBukkenVM bukkenVm in this.BukkenViewList)
            {
                if (bukkenVm != null)
                {
                    if (bukkenVm.IsEditable)
                    {
                        Model.TSJTeikyouData clonedata = bukkenVm.GetCloneData();

                        string cryptStr = clonedata.CryptSikibetu;
                        string tsjHashAlgorizm = clonedata.TSJHashAlgorizm;
                        string tsjHashValue = clonedata.TSJHashValue;

                        InitSikibetuData(clonedata, "copy");
                        clonedata.Mokuteki = this._ctx.Mokuteki;
                        clonedata.GimusyaSimei = this._ctx.GimusyaSimei;
                        clonedata.GimusyaJuusyo = this._ctx.GimusyaJuusyo;
                        clonedata.KenrisyaSummaryStr = this._ctx.KenrisyaCollection.GetSummaryStr();
                        clonedata.CryptSikibetu = cryptStr;
                        clonedata.TSJHashAlgorizm = tsjHashAlgorizm;
                        clonedata.TSJHashValue = tsjHashValue;

                        // InitSikibetuData has just set WorkPath to _ctx.WorkPath, so every form
                        // written for signing goes to the ctx's ExtSyorui folder, whatever
                        // ExtWorkPath the row had.
                        clonedata.ExtWorkPath = System.IO.Path.Combine(clonedata.WorkPath, @"ExtSyorui");

                        if (Util.Private.SikibetuSakuseiUtil.Instance.ValidationOfferform(clonedata))
                        {
                            // This is the same backward timestamp search as in CreateDataExecuted,
                            // with baseDt carried from row to row.
                            baseDt = this.GetToshikiFileDateTime(clonedata.ExtWorkPath, "offerform", baseDt);

                            clonedata.ExtCreateDate = Util.Private.SikibetuUtil.GetGlobalDateTime(baseDt, "yyyyMMddHHmmss");
                            Util.Private.SikibetuUtil.CreateOfferform(clonedata);
                            clonedata.IsCreated = true;
                            // InitSikibetuData cleared ExtFile, so the path added here uses
                            // whatever ExtFile holds after CreateOfferform.
                            sigWindow.FilePathList.Add(System.IO.Path.Combine(clonedata.ExtWorkPath, clonedata.ExtFile));
                            extChangeList.Add(new TSJTeikyouBukkenVM(this, clonedata));
                            orgbukkenvmlist.Add(bukkenVm);
                        }

                    }
                }
            }

            sigWindow.ShowDialog();

            // When signing is confirmed, each new row's GetMotoData object is marked IsSigned and
            // added to _ctx.Collection. The new row is inserted directly after its source in
            // BukkenList, and DeleteObject is then called on the source.
            if (sigWindow.DialogResult != null && sigWindow.DialogResult.Value)
            {
                foreach (TSJTeikyouBukkenVM chbukkenvm in extChangeList)
                {
                    chbukkenvm.GetMotoData().IsSigned = true;
                    // The position in extChangeList equals the source's position in
                    // orgbukkenvmlist, because both lists were appended together.
                    TSJTeikyouBukkenVM orgbukkenvm = orgbukkenvmlist.ElementAt(extChangeList.IndexOf(chbukkenvm));

                    this._ctx.Collection.Add(chbukkenvm.GetMotoData());
                    BukkenList.Insert(BukkenList.IndexOf(orgbukkenvm) + 1, chbukkenvm);
                    orgbukkenvm.DeleteObject();
                }
            }
            else
            {
                // If the signing window is cancelled or not confirmed, every listed file that
                // exists is deleted and the method returns without adding or replacing any row.
                foreach (string destFilePath in sigWindow.FilePathList)
                {
                    if (System.IO.File.Exists(destFilePath))
                    {
                        System.IO.File.Delete(destFilePath);
                    }
                }
                return;
            }

            // After the swap, the visible rows are refreshed and CreateDataExecuted runs the
            // normal check-and-write path over all rows. That path ends with Finish and closing
            // the window unless the user declines in CheckAll.
            foreach (TSJTeikyouBukkenVM bukkenVM in this.BukkenViewList)
            {
                bukkenVM.RefreshData();
            }
            OnPropertyChanged(@"BukkenViewList");

            this.CreateDataExecuted(null);
        }


        /// <summary>
        /// Writes XML for every row in BukkenList, hidden ones included, using each row's
        /// GetCloneData result.
        /// </summary>
        private void CreateSikibetuDataXML()
        {
            foreach (TSJTeikyouBukkenVM bukkenVM in this.BukkenList)
            {
                Model.TSJTeikyouData xmlData = bukkenVM.GetCloneData();
                CreateSikibetuDataXMLImpl(xmlData);

            }
        }

        private void CreateSikibetuDataXMLImpl(Model.TSJTeikyouData item)
        {
            // The XML write itself is done by the ctx.
            this._ctx.CreateSikibetuDataXMLImpl(item);
        }


        /// <summary>
        /// 識別情報を追加するコマンド
        /// </summary>
        private RelayCommand _AddNewSikibetuCommand = null;
        public ICommand AddNewSikibetuCommand
        {
            get
            {
                if (this._AddNewSikibetuCommand == null)
                {
                    this._AddNewSikibetuCommand = new RelayCommand(AddNewSikibetuExecuted);
                }
                return this._AddNewSikibetuCommand;
            }
        }

        private void AddNewSikibetuExecuted(object sender)
        {

            // A fresh data object is set up in "new" mode, so it takes the current header values
            // and the ctx paths. It is then added to both the ctx collection and BukkenList.
            Model.TSJTeikyouData data = new Model.TSJTeikyouData();
            InitSikibetuData(data, "new");

            _ctx.Collection.Add(data);

            TSJTeikyouBukkenVM bukkenVM = new TSJTeikyouBukkenVM(this, data);
            this.BukkenList.Add(bukkenVM);
            
            // Refreshing the visible rows and raising BukkenViewList makes the view rebuild its
            // filtered list. The same two steps follow every add, copy, delete and import in this
            // class.
            foreach (TSJTeikyouBukkenVM vm in this.BukkenViewList)
            {
                vm.RefreshData();
            }
            OnPropertyChanged(@"BukkenViewList");
        }

        /// <summary>
        /// Any mode other than "copy" (compared case-insensitively) copies the header values and
        /// GimusyaBirthDate from _ctx, and BukkenKind "所在" gets BukkenSyubetu "土地". Both modes
        /// clear CryptSikibetu, TSJHashAlgorizm, TSJHashValue and ExtFile, reset IsCreated,
        /// IsSigned and Disabled, and point WorkPath at the ctx folder.
        /// </summary>
        private void InitSikibetuData(Model.TSJTeikyouData data,string mode)
        {
            if (mode.ToLower() != "copy")
            {
                data.Mokuteki = this._ctx.Mokuteki;
                data.GimusyaSimei = this._ctx.GimusyaSimei;
                data.GimusyaJuusyo = this._ctx.GimusyaJuusyo;
                data.GimusyaBirthDate = this._ctx.GimusyaBirthDate;
                data.KenrisyaSummaryStr = this._ctx.KenrisyaCollection.GetSummaryStr();
                if (data.BukkenKind == "所在")
                {
                    data.BukkenSyubetu = "土地";
                }
            }

            data.CryptSikibetu = string.Empty;
            data.TSJHashAlgorizm = string.Empty;
            data.TSJHashValue = string.Empty;

            data.IsCreated = false;
            data.IsSigned = false;
            data.WorkPath = this._ctx.WorkPath;
            // ExtWorkPath is given a default only when empty, so copied data keeps its source's
            // external folder.
            if (string.IsNullOrEmpty(data.ExtWorkPath))
            {
                data.ExtWorkPath = System.IO.Path.Combine(this._ctx.WorkPath, @"ExtSyorui");
            }
            data.ExtFile = string.Empty;
            data.Disabled = false;


        }





        /// <summary>
        /// 識別情報をコピーするコマンド
        /// </summary>
        private RelayCommand _CopySikibetuCommand = null;
        public ICommand CopySikibetuCommand
        {
            get
            {
                if (this._CopySikibetuCommand == null)
                {
                    this._CopySikibetuCommand = new RelayCommand(CopySikibetuExecuted);
                }
                return this._CopySikibetuCommand;
            }
        }

        private void CopySikibetuExecuted(object sender)
        {

            // The command parameter must be a row view model; anything else does nothing.
            TSJTeikyouBukkenVM bukkenVM = sender as TSJTeikyouBukkenVM;

            if (bukkenVM == null)
            {
                return;
            }

            Model.TSJTeikyouData data = bukkenVM.GetCloneData();
            // Copy mode keeps the source's header values and row fields but drops its crypt and
            // hash values and its flags. InitializedTokiShikibetsuJoho is cleared as well, so the
            // copy does not carry the source's imported value.
            InitSikibetuData(data,"copy");
            data.InitializedTokiShikibetsuJoho = string.Empty;


            _ctx.Collection.Add(data);

            TSJTeikyouBukkenVM copiedBukkenVM = new TSJTeikyouBukkenVM(this, data);
            // The copy is inserted right after its source in BukkenList, so it also appears
            // directly below it in the view.
            this.BukkenList.Insert(BukkenList.IndexOf(bukkenVM) + 1, copiedBukkenVM);

            foreach (TSJTeikyouBukkenVM vm in this.BukkenViewList)
            {
                vm.RefreshData();
            }
            OnPropertyChanged(@"BukkenViewList");
        }

        /// <summary>
        /// 識別情報を削除するコマンド
        /// </summary>
        private RelayCommand _DeleteSikibetuCommand = null;
        public ICommand DeleteSikibetuCommand
        {
            get
            {
                if (this._DeleteSikibetuCommand == null)
                {
                    this._DeleteSikibetuCommand = new RelayCommand(DeleteSikibetuExecuted);
                }
                return this._DeleteSikibetuCommand;
            }
        }

        private void DeleteSikibetuExecuted(object sender)
        {

            TSJTeikyouBukkenVM bukkenVM = sender as TSJTeikyouBukkenVM;

            if (bukkenVM == null)
            {
                return;
            }

            // A row that is not editable needs confirmation first; No cancels the deletion.
            if (!bukkenVM.IsEditable)
            {
                if (MessageBox.Show("作成済みの識別情報提供様式を削除してもよろしいですか？", "削除確認", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
            }
            // DeleteObject is called on the row itself; this method removes nothing from
            // BukkenList or _ctx.Collection.
            bukkenVM.DeleteObject();
            // When no visible rows remain, only the list change is raised and there is nothing to
            // refresh.
            if (this.BukkenViewList.Count <= 0)
            {
                OnPropertyChanged(@"BukkenViewList");
                return;
            }

            foreach (TSJTeikyouBukkenVM vm in this.BukkenViewList)
            {
                vm.RefreshData();
            }
            OnPropertyChanged(@"BukkenViewList");
        }


        /// <summary>
        /// コンソールからの不動産用アプリQR読み取り機能が有効か
        /// </summary>
        public Visibility QRReaderVisibility
        {
            get
            {
                // Follows the application-wide LTSikibetuApp.IsQRScanEnabled flag.
                if (LTSikibetuApp.IsQRScanEnabled)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }


        /// <summary>
        /// QR公文書読取ボタン
        /// </summary>
        private RelayCommand _QRKobunshoReaderCmd = null;
        public ICommand QRKobunshoReaderCmd
        {
            get
            {
                if (this._QRKobunshoReaderCmd == null)
                {
                    this._QRKobunshoReaderCmd = new RelayCommand(OnQRKobunshoReader);
                }
                return this._QRKobunshoReaderCmd;
            }
        }

        /// <summary>
        /// Alternates between a box selection dialog and an anken list. Cancelling the box dialog
        /// ends the process, choosing an anken item leaves the loop with that item, a back request
        /// (RetBoxSelectCtx) reopens the box dialog, and any other result ends with nothing.
        /// </summary>
        private void OnQRKobunshoReader(object sender)
        {
            bool haveTuika = false;
            Convert.ToInt32(this._ctx.LegalBoxNo);

            object wkitem = null;

            while (true)
            {
                JalsaLia.QUABEVIK.Box.BoxSelect.BoxSelectDialog BoxSentakuDialog = new JalsaLia.QUABEVIK.Box.BoxSelect.BoxSelectDialog();
                JalsaLia.QUABEVIK.Box.BoxSelect.BoxSelectVM viewModel;
                viewModel = new JalsaLia.QUABEVIK.Box.BoxSelect.BoxSelectVM();
                // Before it is shown, the box dialog is set to the 登記識別情報ツール category.
                viewModel.ToukiKubun = JalsaLia.QUABEVIK.Box.BoxSelect.BoxSelectVM.ToukiKubunValue.登記識別情報ツール;
                BoxSentakuDialog.DataContext = viewModel;

                bool? ret = BoxSentakuDialog.ShowDialog();

                if (ret == null || ret.Value == false)
                {
                    break;
                }

                JalsaLia.QUABEVIK.Box.BoxSelect.IBoxSummary boxsummary= viewModel.SelectedItem;


                // The chosen box number and the date range from the box dialog both go to the
                // anken list.
                wkitem = this.ShowOlAnkenList(boxsummary.BoxNo, viewModel);
                if (wkitem is JalsaLia.QUABEVIK.Box.OlAnkenSelect.IBoxSummary)
                {
                    break;
                }
                else if (wkitem is RetBoxSelectCtx)
                {
                    continue;
                }
                // Any other result, such as null from a cancelled anken dialog, clears wkitem so
                // nothing is processed below.
                wkitem = null;
                break;
            }

            if (wkitem != null)
            {
                JalsaLia.QUABEVIK.Box.OlAnkenSelect.IBoxSummary summary = wkitem as JalsaLia.QUABEVIK.Box.OlAnkenSelect.IBoxSummary;
                if (summary != null)
                {
                    //非同期リクエスト番号(=OL案件番号)
                    string ankenNo = summary.AnkenID.ToString();

                    //OLデータフォルダのパス、特定パスから決定。以下構成
                    //\データフォルダ
                    //　　└　非同期リクエスト番号(=OL案件番号)1
                    //　　　　　└Kobunsho
                    //　　　　　　　└　公文書①
                    //　　　　　　　└　公文書②
                    //　　　　　　　└　公文書③
                    //　　└　非同期リクエスト番号(=OL案件番号)2
                    //　　　　　└Kobunsho
                    //　　　　　　　└　公文書①
                    //　　　　　　　└　公文書②
                    //　　　　　　　└　公文書③
                    //　　　　　　　└　公文書④
                    string ankenFolder = OLAnkenUtil.GetAnkenFolder(ankenNo);
                    string kobunshoFolderPath = System.IO.Path.Combine(ankenFolder, "Kobunsho");

                    // If the anken's Kobunsho folder is missing, a unique folder under the temp
                    // path is used instead, and Kobunsho.zip from the anken folder is extracted
                    // into it when that zip exists. zipflag records that this temp folder must be
                    // removed in finally.
                    bool zipflag = false;

                    try
                    {
                        if (!System.IO.Directory.Exists(kobunshoFolderPath))
                        {
                            kobunshoFolderPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), @"Legal\TokinetAnken");
                            kobunshoFolderPath = System.IO.Path.Combine(kobunshoFolderPath, Guid.NewGuid().ToString(@"N"));

                            string KobunshoZipPath = System.IO.Path.Combine(ankenFolder, @"Kobunsho.zip");
                            if (System.IO.File.Exists(KobunshoZipPath))
                            {
                                JalsaLia.Util.Zip.ZipUtil.ExtractZipAll(KobunshoZipPath, kobunshoFolderPath);
                                zipflag = true;
                            }
                            
                        }

                        // 処理
                        Util.TokiShikibetsuInfo[] kobunshoInfoArray = Util.KobunshoUtil.Instance.ShowKobunshoSentaku(summary);
                        // A null here means no documents were chosen. Returning skips the refresh,
                        // and the finally block still removes an extracted folder.
                        if (kobunshoInfoArray == null)
                        {
                            return;
                        }

                        // The decryption key is the summary's CategoryID, or _ctx.KinkoAccessID
                        // when that is empty.
                        string dfeault_key = summary.CategoryID;
                        if (string.IsNullOrEmpty(dfeault_key))
                        {
                            dfeault_key = this._ctx.KinkoAccessID;
                        }

                        // The password starts empty. After each successful decryption it is taken
                        // from tokiInfo.Password, so a value set while decrypting one document is
                        // passed into the next.
                        string passWord = string.Empty;
                        foreach (Sikibetu.Util.TokiShikibetsuInfo tokiInfo in kobunshoInfoArray)
                        {
                            tokiInfo.Password = passWord;
                            Sikibetu.Util.TokiShikibetsuInfo retInfo = Sikibetu.Util.KobunshoUtil.Instance.DecrypteTokiShikibetsuJoho(dfeault_key, tokiInfo);

                            if (retInfo != null)
                            {
                                passWord = tokiInfo.Password;

                                
                                // Each barcode is drawn to imageFile.jpg in the working folder,
                                // scanned and then deleted in finally. FileMode.CreateNew throws
                                // if the file already exists, and the empty catch then drops that
                                // document silently.
                                string tmpfilepath = System.IO.Path.Combine(kobunshoFolderPath, "imageFile.jpg");

                                try
                                {
                                    using (System.IO.FileStream fileStream = new System.IO.FileStream(tmpfilepath, System.IO.FileMode.CreateNew))
                                    {
                                        OLAnkenUtil.CreateTokinetBarcodeFile(tokiInfo.DecryptedBarcodeJoho, tokiInfo.CodeSize, tokiInfo.ModuleWidth, tokiInfo.Dpi, fileStream);
                                    }
                                    if (System.IO.File.Exists(tmpfilepath))
                                    {
                                        var info = Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.DiscriminfoUtil.ScanQRCodeFormImage(tmpfilepath);

                                        if (info != null)
                                        {
                                            // A row is added only if MakeVMByAnalyzedInfo accepts
                                            // it. Passing false skips the result dialog, but the
                                            // property-number mismatch prompt can still appear.
                                            Model.TSJTeikyouData data = new Model.TSJTeikyouData();
                                            this.InitSikibetuData(data, "new");
                                            TSJTeikyouBukkenVM bukkenvm = new TSJTeikyouBukkenVM(this, data);
                                            if (this.MakeVMByAnalyzedInfo(bukkenvm, info, false))
                                            {
                                                this._ctx.Collection.Add(data);
                                                this.BukkenList.Add(bukkenvm);
                                                haveTuika = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // If no image file was produced, a message names the file
                                        // and the next document is tried.
                                        System.Windows.MessageBox.Show("イメージファイルの生成に失敗しました\n" + tokiInfo.FileName);
                                    }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    if (System.IO.File.Exists(tmpfilepath))
                                    {
                                        System.IO.File.Delete(tmpfilepath);
                                    }
                                }
                            }
                            else
                            {
                                // A failed decryption names the HdoBango and file and stops the
                                // remaining documents. Rows already added stay in the list.
                                System.Windows.MessageBox.Show("公文書情報の取得に失敗しました\n" + tokiInfo.HdoBango + ":" + tokiInfo.FileName);
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Only a temp folder created by extraction is deleted; the anken's own
                        // Kobunsho folder is never touched, and any delete failure is ignored.
                        if (zipflag)
                        {
                            if (System.IO.Directory.Exists(kobunshoFolderPath))
                            {
                                try
                                {
                                    System.IO.Directory.Delete(kobunshoFolderPath, true);
                                }
                                catch { }
                            }
                        }
                    }
                }
            }

            // haveTuika is set only when at least one row was added, so the view is refreshed only
            // then.
            if (haveTuika)
            {
                //リフレッシュする
                foreach (TSJTeikyouBukkenVM vm in this.BukkenViewList)
                {
                    vm.RefreshData();
                }
                this.OnPropertyChanged(@"BukkenViewList");
 
            }
        }

        /// <summary>
        /// Returns the selected item on OK, a RetBoxSelectCtx when the dialog reports RetBoxSelect,
        /// and null otherwise.
        /// </summary>
        private object ShowOlAnkenList(int boxID,BoxSelectVM vm)
        {

            JalsaLia.QUABEVIK.Box.OlAnkenSelect.AnkenSelectVMCtx ctx = new JalsaLia.QUABEVIK.Box.OlAnkenSelect.AnkenSelectVMCtx();
            ctx.EnableBoxSelect = true;
            ctx.BoxNo = boxID;

            // The anken list uses the same date range the user set in the box dialog.
            ctx.StartDate = vm.SelectDate.StartDate;
            ctx.EndDate = vm.SelectDate.EndDate;
            ctx.KobunshoTuchi = true;
            JalsaLia.QUABEVIK.Box.OlAnkenSelect.AnkenSelectDialog dialog = new JalsaLia.QUABEVIK.Box.OlAnkenSelect.AnkenSelectDialog();
            JalsaLia.QUABEVIK.Box.OlAnkenSelect.AnkenSelectVM ankenSelectVM = new JalsaLia.QUABEVIK.Box.OlAnkenSelect.AnkenSelectVM(ctx);
            dialog.DataContext = ankenSelectVM; 
            bool? ret = dialog.ShowDialog();

            if (ret == true)
            {
                return ankenSelectVM.SelectedItem;
            }
            else if (ankenSelectVM.RetBoxSelect)
            {
                return new RetBoxSelectCtx();
            }
            return null;
        }

        /// <summary>
        /// QR読取ボタン(No追加処理時)
        /// </summary>
        private RelayCommand _QRAppendReaderCmd = null;
        /// <summary>
        /// Set by OnQRAppendReader. QRResultDialogOkCaption and QRResultTandokuVisibility read it
        /// to decide what the result dialog shows.
        /// </summary>
        private bool _isQrAppendReaderMode = false;
        public ICommand QRAppendReaderCmd
        {
            get
            {
                if (this._QRAppendReaderCmd == null)
                {
                    this._QRAppendReaderCmd = new RelayCommand(OnQRAppendReader);
                }
                return this._QRAppendReaderCmd;
            }
        }

        private void OnQRAppendReader(object sender)
        {
            try
            {
                // Each pass creates a "new" row, scans into it, and adds it only on success; a
                // failed or cancelled scan ends the loop. Passes repeat while the public
                // IsRenzokuMode property is true.
                this._isQrAppendReaderMode = true;
                do
                {
                    Model.TSJTeikyouData data = new Model.TSJTeikyouData();
                    InitSikibetuData(data, "new");


                    var bukkenvm = new TSJTeikyouBukkenVM(this, data);
                    // False covers a failed scan, a null result, a rejection by the user and a
                    // caught exception; in each case the unused row is simply dropped.
                    if (!this.ExecScanQRCode(bukkenvm))
                    {
                        break;
                    }


                    _ctx.Collection.Add(data);

                    this.BukkenList.Add(bukkenvm);

                    //リフレッシュする
                    foreach (TSJTeikyouBukkenVM vm in this.BukkenViewList)
                    {
                        vm.RefreshData();
                    }
                    OnPropertyChanged(@"BukkenViewList");

                } while (this.IsRenzokuMode);

            }
            catch (Exception)
            {
                // 何も動作を行わない
            }
        }

        /// <summary>
        /// QR読取ボタン(No個別処理時)
        /// </summary>
        private RelayCommand _QRIndividualReaderCmd = null;
        public ICommand QRIndividualReaderCmd
        {
            get
            {
                if (this._QRIndividualReaderCmd == null)
                {
                    this._QRIndividualReaderCmd = new RelayCommand(OnQRIndividualReader);
                }
                return this._QRIndividualReaderCmd;
            }
        }

        private void OnQRIndividualReader(object sender)
        {
            // The parameter is the row to overwrite. The scanned values replace that row's fields
            // in place, and no row is added.
            TSJTeikyouBukkenVM bukkenvm = sender as TSJTeikyouBukkenVM;

            if (bukkenvm == null)
            {
                MessageBox.Show("反映したい行を選択した上で、実行してください。");
                return;
            }

            this.ExecScanQRCode(bukkenvm);
        }

        /// <summary>
        /// QRCode呼出の共通化
        /// </summary>
        private bool ExecScanQRCode(TSJTeikyouBukkenVM bukkenvm)
        {
            // Exceptions are caught and reported as false, the same as a null scan result.
            try
            {
                //mojのtokinetlibをコールして、結果を受け取る、スキャン失敗の場合はnullが戻ってくる
                Fenrobex.Tokinet.TokiShikibetsuJoho.AnalyzedDiscriminfo info = Fenrobex.Tokinet.TokiShikibetsuJoho.DiscriminfoUtil.ScanQRCode(null);
                if (info != null)
                {
                    return this.MakeVMByAnalyzedInfo(bukkenvm,info);
                }
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// TokinetLibの結果から、ViewModelをセットする
        /// </summary>
        private bool MakeVMByAnalyzedInfo(TSJTeikyouBukkenVM bukkenvm, Fenrobex.Tokinet.TokiShikibetsuJoho.AnalyzedDiscriminfo info)
        {
            // This overload always shows the result dialog.
            return MakeVMByAnalyzedInfo(bukkenvm, info, true);          
        }

        /// <param name="canShowDialog">UI表示可能ならTrue</param>
        private bool MakeVMByAnalyzedInfo(TSJTeikyouBukkenVM bukkenvm, Fenrobex.Tokinet.TokiShikibetsuJoho.AnalyzedDiscriminfo info,bool canShowDialog)
        {
            //解析に成功したら
            try
            {
                if (info != null)
                {
                    // The result is stored and QRCodeResult is raised before any check, so the
                    // result dialog shows this scan even if a later step rejects it.
                    _QRCodeResultInfo = info;
                    OnPropertyChanged("QRCodeResult");

                    string hdobango = string.Empty;

                    // In "不動産番号" mode the row's HdoBangou is compared directly. Otherwise the
                    // register DB is searched by Syozai and TibanOrKaokuBangou: one Tochi query
                    // when Syubetu is "土地", or else Tatemono and Kubun results merged.
                    if (bukkenvm.SyozaiFBangouSelect == "不動産番号")
                    {
                        hdobango = bukkenvm.HdoBangou;
                    }
                    else
                    {
                        //  登記簿DB問い合わせ
                        IKVBagList list = null;
                        IKVBagList l;
                        if (bukkenvm.Syubetu == "土地")
                        {
                            list = G2Bridge.DBAccess.ToukiboDBAccessor.Get(G2Bridge.DBAccess.ToukiboDBAccessor.BukkenType.Tochi, bukkenvm.Syozai, bukkenvm.TibanOrKaokuBangou);
                        }
                        else
                        {
                            // For buildings the two query results go into a new KVBagList, and a
                            // null result from either query is skipped.
                            list = new KVBagList();
                            l = G2Bridge.DBAccess.ToukiboDBAccessor.Get(G2Bridge.DBAccess.ToukiboDBAccessor.BukkenType.Tatemono, bukkenvm.Syozai, bukkenvm.TibanOrKaokuBangou);
                            if (l != null)
                            {
                                foreach (IKVBag ikv in l)
                                {
                                    list.Add(ikv);
                                }
                            }
                            l = G2Bridge.DBAccess.ToukiboDBAccessor.Get(G2Bridge.DBAccess.ToukiboDBAccessor.BukkenType.Kubun, bukkenvm.Syozai, bukkenvm.TibanOrKaokuBangou);
                            if (l != null)
                            {
                                foreach (IKVBag ikv in l)
                                {
                                    list.Add(ikv);
                                }
                            }
                        }

                        if (list != null)
                        {
                            foreach (IKVBag ikv in list)
                            {
                                // The first bag with a non-empty hdobango value ends the search.
                                string hdoval = ikv["hdobango"];

                                if(!string.IsNullOrEmpty(hdoval)){
                                    hdobango = StringUtility.ZenkakuToHankaku(hdoval);
                                    break;
                                }
                            }
                        }
                    }

                    // Converting to half-width keeps full-width digits from failing the comparison
                    // with info.FudosanBango. An empty hdobango skips the comparison entirely.
                    hdobango = StringUtility.ZenkakuToHankaku(hdobango);

                    //取得した不動産番号とQRコードの不動産番号と最終確認
                    if (!string.IsNullOrEmpty(hdobango) && !info.FudosanBango.Equals(hdobango))
                    {
                        // On a mismatch the user sees both numbers; No returns false before
                        // anything is written to the row.
                        string windowMessage = "現在の不動産番号：" + hdobango + "\n";
                        windowMessage = windowMessage + "QRコードの不動産番号：" + info.FudosanBango;
                        if (MessageBox.Show("不動産番号が一致していません。解析を続けてもよろしいですか？\n\n" + windowMessage,
                                                                   "QRコード",
                                                                   MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return false;
                        }
                    }

                    //第三者用のQR結果ダイアログを表示して、不動産番号、受付番号、登記識別情報を表示する
                    UI.BukkenControl.QRScanResultDialog wDialog = new UI.BukkenControl.QRScanResultDialog();
                    // With canShowDialog false, the dialog is created but not shown, and the
                    // result counts as accepted.
                    wDialog.DataContext = this;
                    wDialog.Topmost = true;
                    bool? result = false;
                    if (canShowDialog)
                    {
                        result = wDialog.ShowDialog();
                    }
                    else
                    {
                        result = true;
                    }
                    if (result.HasValue && result.Value)
                    {

                        // In "不動産番号" mode the scanned number replaces HdoBangou and Syubetu is
                        // cleared. In the other mode the row switches to "不動産番号" only when both
                        // Syozai and TibanOrKaokuBangou are empty; otherwise its location is left
                        // as it is.
                        if (bukkenvm.SyozaiFBangouSelect == "不動産番号")
                        {
                            bukkenvm.HdoBangou = info.FudosanBango;
                            bukkenvm.Syubetu = "";
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(bukkenvm.Syozai) && string.IsNullOrEmpty(bukkenvm.TibanOrKaokuBangou))
                            {
                                bukkenvm.SyozaiFBangouSelect = "不動産番号";
                                bukkenvm.HdoBangou = info.FudosanBango;
                                bukkenvm.Syubetu = "";
                            }
                        }
                        bukkenvm.UketukeYousiKubun = info.YoshiKubunJP;

                        // Pattern 1 fills the "受付番号" fields: the date through UpdateUketukeDate,
                        // then UketukeHonban, UketukeEdaban and UketukeDoujuniHugou. Every other
                        // pattern fills "順位番号" with JuniBangoJP joined to DojuniFugoJP.
                        if (info.UketsukeJohoPattern == 1)
                        {
                            //受付のとき
                            bukkenvm.UketukeSelect = "受付番号";
                            bukkenvm.UpdateUketukeDate(info.UketsukeNengappiJP);
                            bukkenvm.UketukeHonban = info.UketsukeHonban;
                            bukkenvm.UketukeEdaban = info.UketsukeEdaban;
                            bukkenvm.UketukeDoujuniHugou = info.DojuniFugoJP;
                        }
                        else
                        {
                            //順位番号を
                            bukkenvm.UketukeSelect = "順位番号";
                            bukkenvm.UketukeJuniBangou = info.JuniBangoJP + info.DojuniFugoJP;
                        }

                        // The scanned TokiShikibetsuJoho goes into SikibetuInputStr, and true
                        // tells the caller to keep the row.
                        bukkenvm.SikibetuInputStr = info.TokiShikibetsuJoho;
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception shows its message, and the method returns false.
                MessageBox.Show("解析に失敗しました。\n" + ex.Message);
            }

            return false;
        }


        /// <summary>
        /// QRCode読取結果の表示文字列
        /// </summary>
        public string QRCodeResult
        {
            // Rebuilt from _QRCodeResultInfo on every read; it is empty until an analysed result
            // is stored.
            get { return GetQRCodeResultString(); }
        }


        /// <summary>
        /// QRCode読取結果の表示文字列を生成。
        /// </summary>
        /// <returns></returns>
        private string GetQRCodeResultString()
        {
            //pdf417の物をセットしているので、切り離して文字列を作成して返す
            if (_QRCodeResultInfo != null)
            {
                string rtnStr = string.Empty;

                rtnStr = rtnStr + "【不動産番号】:" + _QRCodeResultInfo.FudosanBango + "\n";
                rtnStr = rtnStr + "【用紙区分】:" + _QRCodeResultInfo.YoshiKubunJP + "\n";

                // Pattern 1 shows the date, the number and DojuniFugoJP. Patterns 2 and 3 both
                // show JuniBangoJP followed by DojuniFugoJP, and any other pattern adds no
                // reception line.
                switch (_QRCodeResultInfo.UketsukeJohoPattern)
                {
                    case 1:
                        rtnStr = rtnStr + "【受付年月日】:" + _QRCodeResultInfo.UketsukeNengappiJP + "\n";
                        rtnStr = rtnStr + "【受付番号】:" + _QRCodeResultInfo.UketsukeBangoJP + "\n";
                        rtnStr = rtnStr + "【同順位符号】:" + _QRCodeResultInfo.DojuniFugoJP + "\n";
                        break;
                    case 2:
                        rtnStr = rtnStr + "【順位番号】:" + _QRCodeResultInfo.JuniBangoJP + _QRCodeResultInfo.DojuniFugoJP +"\n";
                        break;
                    case 3:
                        rtnStr = rtnStr + "【順位番号】:" + _QRCodeResultInfo.JuniBangoJP + _QRCodeResultInfo.DojuniFugoJP + "\n";
                        break;
                }

                rtnStr = rtnStr + "【登記識別情報】:" + _QRCodeResultInfo.TokiShikibetsuJoho + "\n";
                return rtnStr;
            }

            return string.Empty;
        }

        public string QRResultDialogOkCaption
        {
            get
            {
                // In append mode the OK caption is "続けて解析"; otherwise it is "決定".
                if (_isQrAppendReaderMode)
                {
                    return "続けて解析";
                }
                else
                {
                    return "決定";
                }
            }
        }

        public Visibility QRResultTandokuVisibility
        {
            get
            {
                // Visible only while append mode is set.
                if (_isQrAppendReaderMode)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Set by MakeVMByAnalyzedInfo for each analysed scan and not cleared anywhere in this
        /// class, so QRCodeResult shows the most recent result.
        /// </summary>
        private Fenrobex.Tokinet.TokiShikibetsuJoho.AnalyzedDiscriminfo _QRCodeResultInfo = null;

        /// <summary>
        /// QR解析を続けて行うか
        /// </summary>
        public bool IsRenzokuMode { get; set; }


        /// <summary>
        /// 識別情報のチェックを行うコマンド（様式の作成・電子署名はしない。）
        /// </summary>
        private RelayCommand _CheckSikibetuDataCommand = null;
        public ICommand CheckSikibetuDataCommand
        {
            get
            {
                if (this._CheckSikibetuDataCommand == null)
                {
                    this._CheckSikibetuDataCommand = new RelayCommand(CheckSikibetuDataExecuted);
                }
                return _CheckSikibetuDataCommand;
            }
        }

        private void CheckSikibetuDataExecuted(object sender)
        {
            // Runs the check in non-warning mode, so a clean result shows the "作成可能です。" message.
            CheckAll(false);
        }

        /// <summary>
        /// Checks every visible row that is not yet IsCreated, skipping blank rows: in "所在" mode a
        /// row with neither Syozai nor TibanOrKaokuBangou, and otherwise a row with no HdoBangou.
        /// Each failing row adds a block headed by its one-based position, followed by the
        /// validator's ErrMessage.
        /// </summary>
        private bool CheckAll(bool bWarningCheck)
        {
            bool ret = false;
            string retmessage = string.Empty;
            int cnt = 0;
            foreach (TSJTeikyouBukkenVM bukkenVm in this.BukkenViewList)
            {
                // cnt counts every visible row, including skipped and created ones, so the number
                // matches the row's place in the view. For example, the third visible row is
                // reported as "番号:3" even when rows 1 and 2 were skipped.
                cnt++;
                if (!bukkenVm.GetCloneData().IsCreated)
                {
                    if (bukkenVm.SyozaiFBangouSelect == "所在")
                    {
                        if (string.IsNullOrEmpty(bukkenVm.Syozai) && string.IsNullOrEmpty(bukkenVm.TibanOrKaokuBangou))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(bukkenVm.HdoBangou))
                        {
                            continue;
                        }
                    }

                    Util.Private.SikibetuSakuseiUtil util = Util.Private.SikibetuSakuseiUtil.Instance;
                    // チェックのため、義務者等を設定する
                    Model.TSJTeikyouData testCreate = bukkenVm.GetCloneData();
                    testCreate.GimusyaJuusyo = this._ctx.GimusyaJuusyo;
                    testCreate.GimusyaSimei = this._ctx.GimusyaSimei;
                    testCreate.KenrisyaSummaryStr = this._ctx.KenrisyaCollection.GetSummaryStr();
                    testCreate.Mokuteki = this._ctx.Mokuteki;

                    // util is the shared Instance, and ErrMessage is read straight after the
                    // failing call, so the text belongs to this row.
                    if (!util.ValidationOfferform(testCreate))
                    {
                        ret = true;
                        retmessage = retmessage+"番号:"+cnt.ToString()+"  =========================\n";
                        retmessage = retmessage + util.ErrMessage();
                        retmessage += "\n";
                    }

                }
            }

            // ret first means "errors found" and is then reused as the return value. With errors,
            // the result dialog decides; warning mode also calls SetWarning, and the caller goes
            // on only when the dialog returns true.
            if (ret)
            {                
                UI.Main.CheckResultDialog checkResultDialog = new UI.Main.CheckResultDialog();
                checkResultDialog.SetMessage(retmessage);
                if (bWarningCheck) checkResultDialog.SetWarning();
                checkResultDialog.ShowDialog();
                ret = checkResultDialog.DialogResult.Value;
            }
            else
            {
                // Without errors ret is true, and the confirmation message appears only for the
                // explicit check command.
                if (!bWarningCheck)
                {
                    System.Windows.MessageBox.Show("作成可能です。","登記識別情報提供様式作成",MessageBoxButton.OK,MessageBoxImage.Information);
                }
                ret = true;
            }

            return ret;

        }




        /// <summary>
        /// ディレクトリ情報を指定したディレクトリに再帰的にコピーします。
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        private static void CopyDirectory(string sourceDirName, string destDirName)
        {
            // Creates the target if needed, copies each file over any existing one, and then
            // recurses into each subfolder so the whole tree is mirrored. Files found only in the
            // target are left in place.
            if (!System.IO.Directory.Exists(destDirName))
            {
                System.IO.Directory.CreateDirectory(destDirName);
            }
            string[] files = System.IO.Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                string dest = System.IO.Path.Combine(destDirName, System.IO.Path.GetFileName(file));
                System.IO.File.Copy(file, dest, true);
            }
            string[] dirs = System.IO.Directory.GetDirectories(sourceDirName);
            foreach (string dir in dirs)
            {
                string dest = System.IO.Path.Combine(destDirName, System.IO.Path.GetFileName(dir));
                CopyDirectory(dir, dest);
            }
        }


        #region 登記識別情報ツール反映

        private RelayCommand _AppendByBoxSikibetuCmd = null;
        public ICommand AppendByBoxSikibetuCmd
        {
            get
            {
                if (this._AppendByBoxSikibetuCmd == null)
                {
                    this._AppendByBoxSikibetuCmd = new RelayCommand(OnAppendByBoxSikibetuCmd);
                }
                return this._AppendByBoxSikibetuCmd;
            }
        }


        private void OnAppendByBoxSikibetuCmd(object sender)
        {
            try
            {
                // A null list means the selection was cancelled or failed, and nothing changes.
                // Each non-null selection supplies data through GetTeikyouData, which is added to
                // the ctx collection and BukkenList. Exceptions anywhere here are swallowed.
                System.Collections.IList list = this.ShowBoxSikibetuTool();
                if (list != null)
                {
                    foreach (UI.BoxSikibetu.SikibetuSelectVM vm in list)
                    {
                        if (vm != null)
                        {
                            Model.TSJTeikyouData data = vm.GetTeikyouData();

                            this._ctx.Collection.Add(data);

                            TSJTeikyouBukkenVM bukkenVM = new TSJTeikyouBukkenVM(this, data);
                            this.BukkenList.Add(bukkenVM);
                        }
                    }

                    foreach (TSJTeikyouBukkenVM vm in this.BukkenViewList)
                    {
                        vm.RefreshData();
                    }
                    OnPropertyChanged(@"BukkenViewList");
                }
            }
            catch { }
            
        }


        public System.Collections.IList ShowBoxSikibetuTool()
        {

            // Defaults to multi-select.
            return ShowBoxSikibetuTool(true);
        }


        public System.Collections.IList ShowBoxSikibetuTool(bool isMultiSelect)
        {
            try
            {
                UI.BoxSikibetu.SikibetuCollectionVM vms = new UI.BoxSikibetu.SikibetuCollectionVM();

                // Every /SikibetuList/Bukken node in the ctx's AllInfoXDoc becomes data set up in
                // "new" mode from _ctx and then overwritten by copyTo. Having no nodes throws, and
                // the catch below shows that message and returns null.
                System.Xml.XmlNodeList nodes = this._ctx.AllInfoXDoc.SelectNodes("/SikibetuList/Bukken");
                if (nodes == null || nodes.Count == 0)
                {
                    throw new Exception("BOX識別情報が取得できませんでした。");
                }

                foreach (System.Xml.XmlNode node in nodes)
                {
                    Model.TSJTeikyouData data = new Model.TSJTeikyouData();
                    InitSikibetuData(data, "new");
                    copyTo(node, data);
                    vms.Add(data);
                }

                // Single selection is applied only when isMultiSelect is false; otherwise the
                // selection mode is left as the collection has it.
                if (!isMultiSelect)
                {
                    vms.SelectionMode = Microsoft.Windows.Controls.DataGridSelectionMode.Single;
                }

                UI.BoxSikibetu.SikibetuSelectDialog dialog = new UI.BoxSikibetu.SikibetuSelectDialog();
                dialog.DataContext = vms;

                bool? ret = dialog.ShowDialog();
                // Only an OK result returns SelectedItems; cancel returns null.
                if (ret != null && ret.Value)
                {
                    return vms.SelectedItems;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"BOX識別情報ツール");

            }
            return null;
        }

        /// <summary>
        /// Imported data always gets BukkenKind "不動産番号", whatever location fields the node holds.
        /// Missing child elements read as empty strings through GetNodeValue.
        /// </summary>
        private void copyTo(System.Xml.XmlNode node, Model.TSJTeikyouData data)
        {
            data.BukkenSyubetu = string.Empty;
            data.BukkenKind = "不動産番号";

            data.HdoBangou = GetNodeValue(node, "HdoBangou");
            data.BukkenSyubetu = GetNodeValue(node, "Syubetu");
            data.Syozai = GetNodeValue(node, "Syozai");
            data.Tiban = GetNodeValue(node, "Tiban");
            data.UketukeKubun = GetNodeValue(node, "YoshiKubun");

            // An empty YoshiKubun defaults to "甲区".
            if (string.IsNullOrEmpty(data.UketukeKubun))
            {
                data.UketukeKubun = "甲区";
            }
            // A date containing "年" is converted from full-width, parsed with the ja-JP culture
            // and rewritten as yyyyMMdd. A date that fails to parse, or one without "年", is stored
            // as read.
            string date = GetNodeValue(node, "UketukeDate");
            if (!string.IsNullOrEmpty(date) && date.Contains("年"))
            {
                try
                {
                    System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("ja-JP");
                    date = DateTime.Parse(JalsaLia.Util.StringUtility.ZenkakuToHankaku(date), ci, System.Globalization.DateTimeStyles.AssumeLocal).ToString(@"yyyyMMdd");
                }
                catch { };
            }
            data.UketukeDate = date;
            data.UketukeHonban = GetNodeValue(node, "UketukeHonban");
            data.UketukeEdaban = GetNodeValue(node, "UketukeEdaban");
            data.UketukeDoujuniHugou = GetNodeValue(node, "DoujuniFugo");
            data.UketukeJuniBangou = GetNodeValue(node, "JuniBango");
            // A non-empty JuniBango sets UketukeSyubetu to "順位番号"; otherwise that field keeps
            // whatever value it already had.
            if (!string.IsNullOrEmpty(data.UketukeJuniBangou))
            {
                data.UketukeSyubetu = "順位番号";
            }
            // The node's TokiShikibetsuJoho is stored as InitializedTokiShikibetsuJoho, and
            // CopySikibetuExecuted clears this field on copies.
            data.InitializedTokiShikibetsuJoho = GetNodeValue(node, "TokiShikibetsuJoho");
            data.MeigininName = GetNodeValue(node, "MeigininName");
            data.MeigininAddr = GetNodeValue(node, "MeigininAddr");
        }

        private string GetNodeValue(System.Xml.XmlNode node, string xpath)
        {
            string retStr = string.Empty;
            try
            {
                // SelectSingleNode returns null when no child matches. The resulting exception on
                // InnerText is caught and turned into an empty string, so every missing element
                // reads as empty.
                retStr = node.SelectSingleNode(xpath).InnerText;
            }
            catch
            {
                retStr = string.Empty;
            }
            return retStr;
        }

        #endregion


    }
}
