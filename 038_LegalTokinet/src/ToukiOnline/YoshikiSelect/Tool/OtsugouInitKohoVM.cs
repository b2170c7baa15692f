/*
 * Three view models load Dairinin entries and fill their own fields from one chosen entry, and
 * each also lets the user pick or clear a Toukisho through a selection dialog. To load, a handler
 * makes a fresh temp subfolder and asks LShinseiUtility's command service to write SessionFile.xml
 * there. It then parses that file with DairininCollectionVM.LoadLData and caches the collection in
 * a private field, so the service is called again only while no file has been obtained. Each
 * constructor runs that handler with false, which fills the fields silently when exactly one entry
 * exists and otherwise shows nothing. OtsugouShishobakoCtx carries the values parsed for each
 * entry, and the chosen entry's instance is shared by reference with the view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.UI.Core.Util;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using Legal.Tokinet.ToukiOnline.ToukishoTool;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect.Tool
{
    /// <summary>
    /// Observable list of DairininVM built from an XML file; LoadLData adds the items, and the
    /// whole list becomes the selection dialog's DataContext.
    /// </summary>
    public class DairininCollectionVM : ObservableCollection<DairininVM>
    {
        /// <summary>
        /// Appends one DairininVM for each Dairinin element found at any depth, in document order,
        /// and does not clear existing items, so loading the same file twice gives duplicates.
        /// XDocument.Load throws on a missing file or malformed XML, and the exception goes to the
        /// caller.
        /// </summary>
        public void LoadLData(string file)
        {
            System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(file);

            if (doc != null)
            {
                foreach (System.Xml.Linq.XElement lData in doc.Descendants("Dairinin"))
                {
                    DairininVM vm = new DairininVM();

                    // Every absent child element maps to string.Empty, never null; for example an
                    // element holding only <name>A</name> gives Name "A" with Juusho and
                    // NofuFurigana empty.
                    vm.Name = (lData.Element("name") != null ? lData.Element("name").Value : string.Empty);
                    vm.Juusho = (lData.Element("add_y") != null ? lData.Element("add_y").Value : string.Empty);
                    vm.NofuFurigana = (lData.Element("nofusyaFurigana") != null ? lData.Element("nofusyaFurigana").Value : string.Empty);

                    // These writes go through vm.ShishobakoCtx, so DairininVM must expose a
                    // non-null ShishobakoCtx right after construction; otherwise a
                    // NullReferenceException ends the load part-way, with earlier items already
                    // added.
                    vm.ShishobakoCtx.Toukisho = (lData.Element("zToukisyo") != null ? lData.Element("zToukisyo").Value : string.Empty);
                    vm.ShishobakoCtx.Seikyunin = (lData.Element("zSelSeikyu") != null ? lData.Element("zSelSeikyu").Value : string.Empty);
                    vm.ShishobakoCtx.Seikyunin_Matsubi = (lData.Element("zSeikyuCon") != null ? lData.Element("zSeikyuCon").Value : string.Empty);
                    vm.ShishobakoCtx.Seikyunin_Zentai = (lData.Element("zSeikyuRep") != null ? lData.Element("zSeikyuRep").Value : string.Empty);
                    vm.ShishobakoCtx.SouhuShimei = (lData.Element("zSelSouhuName") != null ? lData.Element("zSelSouhuName").Value : string.Empty);
                    vm.ShishobakoCtx.SouhuShimei_Matsubi = (lData.Element("zSouhuNameCon") != null ? lData.Element("zSouhuNameCon").Value : string.Empty);
                    vm.ShishobakoCtx.SouhuShimei_Zentai = (lData.Element("zSouhuNameRep") != null ? lData.Element("zSouhuNameRep").Value : string.Empty);
                    vm.ShishobakoCtx.SouhuJuusho = (lData.Element("zSelSouhuAdd") != null ? lData.Element("zSelSouhuAdd").Value : string.Empty);
                    vm.ShishobakoCtx.SouhuJuusho_ZipCode = (lData.Element("zSouhuZipRep") != null ? lData.Element("zSouhuZipRep").Value : string.Empty);
                    vm.ShishobakoCtx.SouhuJuusho_Address = (lData.Element("zSouhuAddRep") != null ? lData.Element("zSouhuAddRep").Value : string.Empty);

                    // The whole source element is kept on the item, so values not mapped above
                    // stay reachable from it.
                    vm.LglData = lData;

                    this.Add(vm);
                }
            }
        }

        /// <summary>
        /// Each read builds a new read-only wrapper around this collection; the wrapper does not
        /// copy, so later additions show through it.
        /// </summary>
        public ReadOnlyObservableCollection<DairininVM> DairininList
        {
            get
            {
                return new ReadOnlyObservableCollection<DairininVM>(this);
            }
        }
    }

    /// <summary>
    /// Besides the shared Dairinin flow, this variant derives ToukishoCode from the chosen entry's
    /// Toukisho name and passes isEnableUketoriBasho as false to the Toukisho dialog.
    /// </summary>
    public class OtsugouInitKohoVM :
          VMBase
    {
        /// <summary>
        /// 代理人情報コレクション
        /// </summary>
        private DairininCollectionVM _dairininCollectionVM;

        /// <summary>
        /// 供託所の種類
        /// </summary>
        public TokishoSiteSetKubun Kubun { get; set; }

        /// <summary>
        /// 代理人のビューモデル
        /// </summary>
        public DairininVM DairininVM { get; set; }

        /// <summary>
        /// 代理人
        /// </summary>
        public string Dairinin { get; set; }

        /// <summary>
        /// 住所
        /// </summary>
        public string Juusho { get; set; }

        /// <summary>
        /// Assigned without raising PropertyChanged, unlike Dairinin and Juusho.
        /// </summary>
        public string NofuFurigana { get; set; }

        /// <summary>
        /// 書式化支所名簿データ
        /// </summary>
        public OtsugouShishobakoCtx ShishobakoCtx { get; set; }

        /// <summary>
        /// TE1000160 供託所名
        /// </summary>
        public string ToukishoMei { get; set; }

        /// <summary>
        /// Assigned without raising PropertyChanged; only ToukishoMei notifies, so name and code
        /// change together but only the name is announced.
        /// </summary>
        public string ToukishoCode { get; set; }

        /// <summary>
        /// Passing false preloads the collection and auto-fills the fields when exactly one entry
        /// exists, with no message and no dialog.
        /// </summary>
        public OtsugouInitKohoVM()
            : base()
        {
            this.OnDairininSentakuCmd(false);
        }

        #region 代理人選択コマンド
        private ICommand dairininSentakuCmd;

        /// <summary>
        /// Created on first read and reused after that; the handler treats any parameter that is
        /// not a bool, including null, as an interactive run.
        /// </summary>
        public ICommand DairininSentakuCmd
        {
            get
            {
                if (dairininSentakuCmd == null)
                    dairininSentakuCmd = new RelayCommand(OnDairininSentakuCmd);

                return dairininSentakuCmd;
            }
        }

        /// <summary>
        /// Only a boxed bool changes isExecute; null or any other type, even the string "False",
        /// leaves it true.
        /// </summary>
        private void OnDairininSentakuCmd(object parameter)
        {
            bool isExecute = true;

            if (parameter != null
                && parameter.GetType() == typeof(bool))
            {
                isExecute = (bool)parameter;
            }

            // A GUID in "N" format (32 hex digits, no hyphens) names a new subfolder on each call,
            // so each call's SessionFile.xml path is distinct; the folder is created even when the
            // cached collection is used.
            string exTempDir = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
            exTempDir = Path.Combine(exTempDir, Guid.NewGuid().ToString("N"));

            string sessionPath = Path.Combine(exTempDir, "SessionFile.xml");

            try
            {
                if (!Directory.Exists(exTempDir))
                {
                    Directory.CreateDirectory(exTempDir);
                }

                DairininCollectionVM collectionVM = null;

                if (_dairininCollectionVM == null)
                {
                    List<String> paramList = new List<String>();
                    // The path is wrapped in quotes inside the argument so that a temp folder
                    // containing spaces still forms one argument.
                    paramList.Add("/SessionFile=\"" + sessionPath + "\"");
                    // The service is expected to write the XML to sessionPath; the code only
                    // checks afterwards whether the file exists, and if it does not, collectionVM
                    // stays null and nothing is cached.
                    LShinseiUtility.Instance.LglTopicsDoCmdService("meibo\\SaveDairininXML", paramList.ToArray());

                    if (File.Exists(sessionPath))
                    {
                        collectionVM = new DairininCollectionVM();
                        collectionVM.LoadLData(sessionPath);
                        // The collection is cached only after a successful parse, so a missing
                        // file or a failed load leads to another service call next time.
                        _dairininCollectionVM = collectionVM;
                    }
                }
                else
                {
                    collectionVM = _dairininCollectionVM;
                }

                // In silent mode a missing or empty collection is not reported: an empty one
                // passes through with nothing selected, and a null one ends the handler at the
                // Count check through the catch block.
                if (isExecute)
                {
                    if (collectionVM == null || collectionVM.Count == 0)
                    {
                        MessageBox.Show("代理人情報は登録されていません。");
                        return;
                    }
                }

                // The dialog is built on every run but shown only for more than one entry in
                // interactive mode; its DataContext is the collection it lists.
                DairininSentakuDaialog dairininSentakuDialog = new DairininSentakuDaialog();
                dairininSentakuDialog.DataContext = collectionVM;

                // The main window owns the dialog unless there is no main window or the main
                // window is itself a DairininSentakuDaialog; in those cases the dialog is centred
                // on screen.
                if (Application.Current.MainWindow != null
                    && Application.Current.MainWindow.GetType() != dairininSentakuDialog.GetType())
                {
                    dairininSentakuDialog.Owner = Application.Current.MainWindow;
                }
                else
                {
                    dairininSentakuDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }

                bool? isOk = false;

                DairininVM selectedDairininData = null;

                // Exactly one entry is taken without a dialog in both modes, and more than one
                // opens the dialog only when isExecute is true; for example the silent constructor
                // call with three entries leaves isOk false and fills nothing.
                if (collectionVM.Count == 1)
                {
                    isOk = true;
                    selectedDairininData = collectionVM[0];
                }
                else if (isExecute
                    && collectionVM.Count > 1)
                {
                    isOk = dairininSentakuDialog.ShowDialog();
                }

                // A null or false dialog result counts as cancel, and the fields are left
                // unchanged.
                if (isOk.HasValue
                    && isOk.Value)
                {
                    if (selectedDairininData == null)
                    {
                        // After an accepted dialog the choice comes from its dairininView's
                        // SelectedItem; with no selection this is null and the fields are left as
                        // they were.
                        selectedDairininData = (dairininSentakuDialog.dairininView.SelectedItem as DairininVM);
                    }

                    if (selectedDairininData != null)
                    {
                        // ShishobakoCtx below is the entry's own instance, not a copy, so changes
                        // made through this view model also appear on the DairininVM in the cached
                        // collection.
                        this.DairininVM = selectedDairininData;

                        this.Dairinin = selectedDairininData.Name;
                        OnPropertyChanged("Dairinin");

                        this.Juusho = selectedDairininData.Juusho;
                        OnPropertyChanged("Juusho");

                        // NofuFurigana and ShishobakoCtx are assigned without raising
                        // PropertyChanged.
                        this.NofuFurigana = selectedDairininData.NofuFurigana;

                        this.ShishobakoCtx = selectedDairininData.ShishobakoCtx;

                        // TE1000160 供託所の設定
                        this.ToukishoMei = selectedDairininData.ShishobakoCtx.Toukisho;
                        OnPropertyChanged("ToukishoMei");

                        // The name is matched against the Kyoutaku site set whatever Kubun holds,
                        // by exact string equality, and the first match wins; with no match or an
                        // empty name, ToukishoCode keeps its previous value even though
                        // ToukishoMei has changed.
                        if (!string.IsNullOrEmpty(this.ToukishoMei))
                        {
                            var tsList = Legal.G2Bridge.Tokinet.DataModel.G2TokinetResourceManager.Resources.TokishoSiteManager.GetSiteSetByKubun(TokishoSiteSetKubun.Kyoutaku);

                            foreach (ISiteDataRecord item in tsList)
                            {
                                if (item.ToukisyoName == this.ToukishoMei)
                                {
                                    this.ToukishoCode = item.ToukisyoCode;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region 代理人クリアコマンド
        private ICommand dairininClearCmd;

        public ICommand DairininClearCmd
        {
            get
            {
                if (dairininClearCmd == null)
                    dairininClearCmd = new RelayCommand(OnDairininClearCmd);

                return dairininClearCmd;
            }
        }

        /// <summary>
        /// Clears only the Dairinin fields; ToukishoMei, ToukishoCode and the cached collection are
        /// kept, so a later selection reuses the same entries without calling the service.
        /// </summary>
        private void OnDairininClearCmd(object parameter)
        {
            this.DairininVM = null;

            this.Dairinin = string.Empty;
            OnPropertyChanged("Dairinin");

            this.Juusho = string.Empty;
            OnPropertyChanged("Juusho");

            this.NofuFurigana = string.Empty;
            this.ShishobakoCtx = null;
        }
        #endregion

        #region 供託所選択コマンド
        private ICommand toukishoSentakuCmd;

        public ICommand ToukishoSentakuCmd
        {
            get
            {
                if (toukishoSentakuCmd == null)
                    toukishoSentakuCmd = new RelayCommand(OnToukishoSentakuCmd);

                return toukishoSentakuCmd;
            }
        }

        /// <summary>
        /// Opens the Toukisho selector with no prefecture or code preset, isEnableUketoriBasho
        /// false and this view model's Kubun; a null result means no choice and leaves both values
        /// unchanged.
        /// </summary>
        private void OnToukishoSentakuCmd(object parameter)
        {
            ToukishoConditionCtx condition = new ToukishoConditionCtx();
            condition.Prefecture = String.Empty;
            condition.ToukishoCode = String.Empty;
            condition.isEnableUketoriBasho = false;
            condition.TokishoKubun = this.Kubun;

            ISiteDataRecord selectedData = ToukishoToolUtility.Instance.ShowSelectDialog(this.Kubun, null, condition);
            if (selectedData != null)
            {
                // Name and code come from the same record, so they stay paired; only ToukishoMei
                // raises PropertyChanged.
                this.ToukishoMei = selectedData.ToukisyoName;
                this.ToukishoCode = selectedData.ToukisyoCode;
                OnPropertyChanged("ToukishoMei");
            }
        } 
        #endregion

        #region 供託所クリアコマンド
        private ICommand toukishoClearCmd;

        public ICommand ToukishoClearCmd
        {
            get
            {
                if (toukishoClearCmd == null)
                    toukishoClearCmd = new RelayCommand(OnToukishoClearCmd);

                return toukishoClearCmd;
            }
        }

        /// <summary>
        /// Empties both Toukisho values and leaves the Dairinin fields as they are.
        /// </summary>
        private void OnToukishoClearCmd(object parameter)
        {
            this.ToukishoCode = string.Empty;
            this.ToukishoMei = string.Empty;
            OnPropertyChanged("ToukishoMei");
        }
        #endregion
    }

    /// <summary>
    /// Plain holder for the z-prefixed values that LoadLData reads from each Dairinin element, for
    /// example Toukisho from zToukisyo and Seikyunin from zSelSeikyu; all three view models take it
    /// from the chosen entry.
    /// </summary>
    public class OtsugouShishobakoCtx
    {
        /// <summary>
        /// 書記科
        /// </summary>
        public string Toukisho { get; set; }

        /// <summary>
        /// 請求人
        /// </summary>
        public string Seikyunin { get; set; }

        /// <summary>
        /// Filled from zSeikyuCon, and Seikyunin_Zentai below is filled from zSeikyuRep; absent
        /// elements give empty strings.
        /// </summary>
        public string Seikyunin_Matsubi { get; set; }

        public string Seikyunin_Zentai { get; set; }

        /// <summary>
        /// 送付先
        /// </summary>
        public string SouhuShimei { get; set; }

        /// <summary>
        /// SouhuShimei_Matsubi comes from zSouhuNameCon and SouhuShimei_Zentai from zSouhuNameRep.
        /// </summary>
        public string SouhuShimei_Matsubi { get; set; }

        public string SouhuShimei_Zentai { get; set; }

        public string SouhuJuusho { get; set; }

        /// <summary>
        /// ZipCode comes from zSouhuZipRep and Address from zSouhuAddRep, read separately from
        /// SouhuJuusho, which comes from zSelSouhuAdd.
        /// </summary>
        public string SouhuJuusho_ZipCode { get; set; }

        public string SouhuJuusho_Address { get; set; }
    }

    /// <summary>
    /// Same Dairinin flow as OtsugouInitKohoVM, but the chosen entry's Toukisho is not copied into
    /// ToukishoMei. Toukisho selection first requires the SiteKyoutaku download URL and reports
    /// failures in a message box.
    /// </summary>
    public class KyoutakuInitKohoVM :
            VMBase
    {
        /// <summary>
        /// 代理人情報コレクション
        /// </summary>
        private DairininCollectionVM _dairininCollectionVM;

        /// <summary>
        /// 供託所の種類
        /// </summary>
        public TokishoSiteSetKubun Kubun { get; set; }

        /// <summary>
        /// 代理人のビューモデル
        /// </summary>
        public DairininVM DairininVM { get; set; }

        /// <summary>
        /// 代理人
        /// </summary>
        public string Dairinin { get; set; }

        /// <summary>
        /// 住所
        /// </summary>
        public string Juusho { get; set; }
        public string NofuFurigana { get; set; }

        /// <summary>
        /// 書式化支所名簿データ
        /// </summary>
        public OtsugouShishobakoCtx ShishobakoCtx { get; set; }

        /// <summary>
        /// 供託所名
        /// </summary>
        public string ToukishoMei { get; set; }

        /// <summary>
        /// 供託所コード
        /// </summary>
        public string ToukishoCode { get; set; }

        /// <summary>
        /// 供託者氏名
        /// </summary>
        public string KyoutakuShimei { get; set; }

        /// <summary>
        /// 手続ID
        /// </summary>
        public string TetsudukiId { get; set; }

        /// <summary>
        /// 供託者氏名 見出し
        /// </summary>
        public string KyoutakushaMidashi
        {
            // Computed on each read from TetsudukiId: for example "HM0910001" starts with "HM091"
            // and gets the 請求者氏名 heading, while null, empty or other ids get 供託者氏名.
            // StartsWith(string) compares culture-sensitively, and nothing here raises
            // PropertyChanged for this heading when TetsudukiId changes.
            get
            {
                string ret = "供託者氏名";

                if (!string.IsNullOrEmpty(TetsudukiId) &&
                    TetsudukiId.StartsWith("HM091"))
                {
                    //担保取消請求の場合
                    ret = "請求者氏名";
                }

                return ret;
            }
        }


        /// <summary>
        /// Silent preload as in OtsugouInitKohoVM: it auto-fills the fields only when there is a
        /// single entry.
        /// </summary>
        public KyoutakuInitKohoVM()
            : base()
        {
            this.OnDairininSentakuCmd(false);
        }

        #region 代理人選択コマンド
        private ICommand dairininSentakuCmd;

        public ICommand DairininSentakuCmd
        {
            get
            {
                if (dairininSentakuCmd == null)
                    dairininSentakuCmd = new RelayCommand(OnDairininSentakuCmd);

                return dairininSentakuCmd;
            }
        }

        /// <summary>
        /// Same steps as the OtsugouInitKohoVM handler, ending after the Dairinin fields are
        /// copied, with no Toukisho lookup.
        /// </summary>
        private void OnDairininSentakuCmd(object parameter)
        {
            bool isExecute = true;

            if (parameter != null
                && parameter.GetType() == typeof(bool))
            {
                isExecute = (bool)parameter;
            }

            string exTempDir = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
            exTempDir = Path.Combine(exTempDir, Guid.NewGuid().ToString("N"));

            string sessionPath = Path.Combine(exTempDir, "SessionFile.xml");

            try
            {
                if (!Directory.Exists(exTempDir))
                {
                    Directory.CreateDirectory(exTempDir);
                }

                DairininCollectionVM collectionVM = null;

                if (_dairininCollectionVM == null)
                {
                    List<String> paramList = new List<String>();
                    paramList.Add("/SessionFile=\"" + sessionPath + "\"");
                    LShinseiUtility.Instance.LglTopicsDoCmdService("meibo\\SaveDairininXML", paramList.ToArray());

                    if (File.Exists(sessionPath))
                    {
                        collectionVM = new DairininCollectionVM();
                        collectionVM.LoadLData(sessionPath);
                        _dairininCollectionVM = collectionVM;
                    }
                }
                else
                {
                    collectionVM = _dairininCollectionVM;
                }

                if (isExecute)
                {
                    if (collectionVM == null || collectionVM.Count == 0)
                    {
                        MessageBox.Show("代理人情報は登録されていません。");
                        return;
                    }
                }

                DairininSentakuDaialog dairininSentakuDialog = new DairininSentakuDaialog();
                dairininSentakuDialog.DataContext = collectionVM;

                if (Application.Current.MainWindow != null
                    && Application.Current.MainWindow.GetType() != dairininSentakuDialog.GetType())
                {
                    dairininSentakuDialog.Owner = Application.Current.MainWindow;
                }
                else
                {
                    dairininSentakuDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }

                bool? isOk = false;
                DairininVM selectedDairininData = null;

                if (collectionVM.Count == 1)
                {
                    isOk = true;
                    selectedDairininData = collectionVM[0];
                }
                else if (isExecute
                    && collectionVM.Count > 1)
                {
                    isOk = dairininSentakuDialog.ShowDialog();
                }

                if (isOk.HasValue && isOk.Value)
                {
                    if (selectedDairininData == null)
                    {
                        selectedDairininData = (dairininSentakuDialog.dairininView.SelectedItem as DairininVM);
                    }

                    if (selectedDairininData != null)
                    {
                        this.DairininVM = selectedDairininData;
                        this.Dairinin = selectedDairininData.Name;
                        OnPropertyChanged("Dairinin");
                        this.Juusho = selectedDairininData.Juusho;
                        OnPropertyChanged("Juusho");
                        this.NofuFurigana = selectedDairininData.NofuFurigana;
                        // The entry's ShishobakoCtx instance is shared, not copied.
                        this.ShishobakoCtx = selectedDairininData.ShishobakoCtx;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region 代理人クリアコマンド
        private ICommand dairininClearCmd;

        public ICommand DairininClearCmd
        {
            get
            {
                if (dairininClearCmd == null)
                    dairininClearCmd = new RelayCommand(OnDairininClearCmd);

                return dairininClearCmd;
            }
        }

        private void OnDairininClearCmd(object parameter)
        {
            this.DairininVM = null;
            this.Dairinin = string.Empty;
            OnPropertyChanged("Dairinin");
            this.Juusho = string.Empty;
            OnPropertyChanged("Juusho");
            this.NofuFurigana = string.Empty;
            this.ShishobakoCtx = null;
        }
        #endregion

        #region 供託所選択コマンド
        private ICommand toukishoSentakuCmd;

        public ICommand ToukishoSentakuCmd
        {
            get
            {
                if (toukishoSentakuCmd == null)
                    toukishoSentakuCmd = new RelayCommand(OnToukishoSentakuCmd);

                return toukishoSentakuCmd;
            }
        }

        private void OnToukishoSentakuCmd(object parameter)
        {
            // The selector does not open while DownloadResourceURL.SiteKyoutaku is null; a message
            // is shown instead. Any exception from the check or the dialog is shown with its
            // Message and does not propagate.
            try
            {
                //最新の供託所の情報を取得する必要がある
                Uri siteKyoutakuUri = Legal.G2Bridge.Tokinet.DataModel.DownloadResource.DownloadResourceURL.SiteKyoutaku;
                if (siteKyoutakuUri == null)
                {
                    MessageBox.Show("最新の供託所の情報が取得されていません。\n取得した上で再度お試しください。");
                    return;
                }

                ToukishoConditionCtx condition = new ToukishoConditionCtx();
                condition.Prefecture = String.Empty;
                condition.ToukishoCode = String.Empty;
                // isEnableUketoriBasho keeps whatever value ToukishoConditionCtx gives it on
                // construction, unlike OtsugouInitKohoVM, which sets it false.
                condition.TokishoKubun = this.Kubun;

                ISiteDataRecord selectedData = ToukishoToolUtility.Instance.ShowSelectDialog(this.Kubun, null, condition);
                if (selectedData != null)
                {
                    this.ToukishoMei = selectedData.ToukisyoName;
                    this.ToukishoCode = selectedData.ToukisyoCode;
                    OnPropertyChanged("ToukishoMei");
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show("供託所の表示に失敗しました。\n" + ex.Message);
            }
        }
        #endregion

        #region 供託所クリアコマンド
        private ICommand toukishoClearCmd;

        public ICommand ToukishoClearCmd
        {
            get
            {
                if (toukishoClearCmd == null)
                    toukishoClearCmd = new RelayCommand(OnToukishoClearCmd);

                return toukishoClearCmd;
            }
        }

        private void OnToukishoClearCmd(object parameter)
        {
            this.ToukishoCode = string.Empty;
            this.ToukishoMei = string.Empty;
            OnPropertyChanged("ToukishoMei");
        }
        #endregion
    }

    /// <summary>
    /// Same Dairinin and Toukisho flow as KyoutakuInitKohoVM without the URL check, plus
    /// IsJuushoNoHanei and an IsShinseisha/IsDairinin pair.
    /// </summary>
    public class SkoukenInitKohoVM :
        VMBase
    {
        /// <summary>
        /// 代理人情報コレクション
        /// </summary>
        private DairininCollectionVM _dairininCollectionVM;

        /// <summary>
        /// 供託所の種類
        /// </summary>
        public TokishoSiteSetKubun Kubun { get; set; }

        /// <summary>
        /// 代理人のビューモデル
        /// </summary>
        public DairininVM DairininVM { get; set; }

        /// <summary>
        /// 代理人
        /// </summary>
        public string Dairinin { get; set; }

        /// <summary>
        /// 住所
        /// </summary>
        public string Juusho { get; set; }
        public string NofuFurigana { get; set; }

        /// <summary>
        /// 書式化支所名簿データ
        /// </summary>
        public OtsugouShishobakoCtx ShishobakoCtx { get; set; }

        /// <summary>
        /// TE1000160 供託所名
        /// </summary>
        public string ToukishoMei { get; set; }

        /// <summary>
        /// TE1000160 供託所コード
        /// </summary>
        public string ToukishoCode { get; set; }

        /// <summary>
        /// TE1000160 供託者氏名
        /// </summary>
        public string KyoutakuShimei { get; set; }

        /// <summary>
        /// TEHM0910006 住所変更届出に基づく住所反映
        /// </summary>
        public bool IsJuushoNoHanei { get; set; }

        /// <summary>
        /// TEHM0910007 申請者を判定する値
        /// </summary>
        public bool IsShinseisha 
        {
            // Backed by isShinseisha, which IsDairinin also reads, so the two always hold opposite
            // values.
            get { 
                return this.isShinseisha; 
            }
            set {
                this.isShinseisha = value;
            }
        }

        /// <summary>
        /// TEHM0910007 代理人を判定する値
        /// </summary>
        public bool IsDairinin
        {
            // Negation of the same field: setting IsDairinin to true makes IsShinseisha false, and
            // the reverse; neither setter raises PropertyChanged.
            get 
            {
                return !this.isShinseisha;
            }
            set 
            {
                this.isShinseisha = !value;
            }
        }

        public SkoukenInitKohoVM()
            : base()
        {
            // The preload runs before IsJuushoNoHanei is set, so the handler's outcome does not
            // change that default of true.
            this.OnDairininSentakuCmd(false);

            // デフォルトの動作は代理権を証する書面に従い住所反映を付与
            this.IsJuushoNoHanei = true;
        }

        /// <summary>
        /// Initialised before the constructor body runs, so a new instance starts with IsShinseisha
        /// true and IsDairinin false.
        /// </summary>
        private bool isShinseisha = true;

        /// <summary>
        /// TEHM0910004 手続ID
        /// </summary>
        public string TetsudukiId { get; set; }

        #region 代理人選択コマンド
        private ICommand dairininSentakuCmd;

        public ICommand DairininSentakuCmd
        {
            get
            {
                if (dairininSentakuCmd == null)
                    dairininSentakuCmd = new RelayCommand(OnDairininSentakuCmd);

                return dairininSentakuCmd;
            }
        }

        /// <summary>
        /// Same steps as the other two handlers; only the message for a missing or empty collection
        /// differs.
        /// </summary>
        private void OnDairininSentakuCmd(object parameter)
        {
            bool isExecute = true;

            if (parameter != null
                && parameter.GetType() == typeof(bool))
            {
                isExecute = (bool)parameter;
            }

            string exTempDir = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
            exTempDir = Path.Combine(exTempDir, Guid.NewGuid().ToString("N"));

            string sessionPath = Path.Combine(exTempDir, "SessionFile.xml");

            try
            {
                if (!Directory.Exists(exTempDir))
                {
                    Directory.CreateDirectory(exTempDir);
                }

                DairininCollectionVM collectionVM = null;

                if (_dairininCollectionVM == null)
                {
                    List<String> paramList = new List<String>();
                    paramList.Add("/SessionFile=\"" + sessionPath + "\"");
                    LShinseiUtility.Instance.LglTopicsDoCmdService("meibo\\SaveDairininXML", paramList.ToArray());

                    if (File.Exists(sessionPath))
                    {
                        collectionVM = new DairininCollectionVM();
                        collectionVM.LoadLData(sessionPath);
                        _dairininCollectionVM = collectionVM;
                    }
                }
                else
                {
                    collectionVM = _dairininCollectionVM;
                }

                if (isExecute)
                {
                    if (collectionVM == null || collectionVM.Count == 0)
                    {
                        MessageBox.Show("代理人情報は取得できませんでした。");
                        return;
                    }
                }

                DairininSentakuDaialog dairininSentakuDialog = new DairininSentakuDaialog();
                dairininSentakuDialog.DataContext = collectionVM;

                if (Application.Current.MainWindow != null
                    && Application.Current.MainWindow.GetType() != dairininSentakuDialog.GetType())
                {
                    dairininSentakuDialog.Owner = Application.Current.MainWindow;
                }
                else
                {
                    dairininSentakuDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }

                bool? isOk = false;
                DairininVM selectedDairininData = null;

                if (collectionVM.Count == 1)
                {
                    isOk = true;
                    selectedDairininData = collectionVM[0];
                }
                else if (isExecute
                    && collectionVM.Count > 1)
                {
                    isOk = dairininSentakuDialog.ShowDialog();
                }

                if (isOk.HasValue && isOk.Value)
                {
                    if (selectedDairininData == null)
                    {
                        selectedDairininData = (dairininSentakuDialog.dairininView.SelectedItem as DairininVM);
                    }

                    if (selectedDairininData != null)
                    {
                        this.DairininVM = selectedDairininData;

                        this.Dairinin = selectedDairininData.Name;
                        OnPropertyChanged("Dairinin");

                        this.Juusho = selectedDairininData.Juusho;
                        OnPropertyChanged("Juusho");

                        this.NofuFurigana = selectedDairininData.NofuFurigana;
                        this.ShishobakoCtx = selectedDairininData.ShishobakoCtx;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region 代理人クリアコマンド
        private ICommand dairininClearCmd;

        public ICommand DairininClearCmd
        {
            get
            {
                if (dairininClearCmd == null)
                    dairininClearCmd = new RelayCommand(OnDairininClearCmd);

                return dairininClearCmd;
            }
        }

        /// <summary>
        /// Clears the Dairinin fields only; IsShinseisha, IsJuushoNoHanei and the Toukisho values
        /// are kept.
        /// </summary>
        private void OnDairininClearCmd(object parameter)
        {
            this.DairininVM = null;
            this.Dairinin = string.Empty;
            OnPropertyChanged("Dairinin");
            this.Juusho = string.Empty;
            OnPropertyChanged("Juusho");
            this.NofuFurigana = string.Empty;
            this.ShishobakoCtx = null;
        }
        #endregion

        #region 供託所選択コマンド
        private ICommand toukishoSentakuCmd;

        public ICommand ToukishoSentakuCmd
        {
            get
            {
                if (toukishoSentakuCmd == null)
                    toukishoSentakuCmd = new RelayCommand(OnToukishoSentakuCmd);

                return toukishoSentakuCmd;
            }
        }

        /// <summary>
        /// There is no URL check and no try block, so an exception from the selector reaches the
        /// command's caller; isEnableUketoriBasho is not set here.
        /// </summary>
        private void OnToukishoSentakuCmd(object parameter)
        {
            ToukishoConditionCtx condition = new ToukishoConditionCtx();
            condition.Prefecture = String.Empty;
            condition.ToukishoCode = String.Empty;
            condition.TokishoKubun = this.Kubun;

            ISiteDataRecord selectedData = ToukishoToolUtility.Instance.ShowSelectDialog(this.Kubun, null, condition);
            if (selectedData != null)
            {
                this.ToukishoMei = selectedData.ToukisyoName;
                this.ToukishoCode = selectedData.ToukisyoCode;
                OnPropertyChanged("ToukishoMei");
            }
        }
        #endregion
    }
}
