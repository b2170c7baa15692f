/*
 * View model behind the main window of the authentication app. It loads cached UI state at
 * construction (window size, the last selected group and a flag that disables the
 * corporate-certificate actions) and writes it back while the window is closing. All of that state
 * lives in one key-value bag, UICache, kept in an XML file under the temp folder. It also builds
 * lazily the seven groups shown in the window and the action view models inside them, and swaps
 * "small" layout flags when a group is picked. On first activation it may start a one-time plugin
 * install, driven by the version reported by the PKI library. Menu commands hand off to library
 * commands, dialogs, manuals or URLs, and each logs any failure instead of throwing.
 */
using Legal.LibComWrapper.PKI;
using JalsaLia.NAuth.Model;
using JalsaLia.NAuth.UI.Main.Dialogs;
using JalsaLia.NAuth.UI.Util;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using JalsaLia.Util.IO;
using FilePath = Legal.Guardian.AppUpdate.Net.FilePath;
using JalsaLia.Util.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace JalsaLia.NAuth.UI.Main
{
    public class AuthMainWindowVM : VMBase
    {
        /// <summary>
        /// One logger for the class, used by every catch block that doesn't discard its exception.
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(AuthMainWindowVM));
        private Window _window;
        /// <summary>
        /// Cached library version. It stays null until a query succeeds; see LibComVersion.
        /// </summary>
        private Version _libComVersion;
        public AuthCtx Ctx { get; private set; }

        /// <summary>
        /// Relative path under the temp folder (see GetUICacheFilePath) of the XML bag that holds
        /// every cached UI value.
        /// </summary>
        private const string UI_Cache_File = @"Legal\LAuthApp\setting.xml";
        /// <summary>
        /// These resource paths are relative to Ctx.ResourceDir.
        /// </summary>
        private const string Resource_Manual_File = @"manual\DensiMan.pdf";
        private const string Resource_SabunManual_Folder = @"manual\sabun";
        private const string Resource_GroupDef = @"Config\Groups.xml";
        private const string Resource_ActionDef = @"Config\Actions.xml";
        private const string Resource_UrlDef = @"Config\Urls.xml";
        /// <summary>
        /// Keys looked up in the Urls bag, not the URLs themselves.
        /// </summary>
        private const string URL_Legal_QA = "LegalQA";
        private const string URL_Fenrobex_Densininsho = "FenrobexDensininsho";
 
        //window
        private const long Default_Window_Height = 610L;
        private const long Default_Window_Width = 950L;

        //Group
        private const string Group_Cache_Key = "SelectedGroup";

        //plugin
        private const string Plugin_Install_Key = "PluginInstall";

        //constructor
        public AuthMainWindowVM(Window window, AuthCtx ctx)
        {
            Ctx = ctx;

            // For the Hosuh app type, the license check must pass before anything else is set up.
            // A nonzero result aborts construction with an exception, so the window never gets a
            // view model.
            if(Ctx.AppType == AuthAppType.Hosuh)
            {
                //保守はライセンス確認
                var code = PkiKit.Instance.doPkiKitCmd("保守ライセンス確認", null, IntPtr.Zero);
                if(code != 0)
                {
                    throw new Exception("保守ライセンスがない");
                }
            }

            _window = window;
            // With a null window, no events are hooked and no cached state is loaded. The rest of
            // the class reads _window freely, so those paths expect a real window.
            if(_window != null)
            {
                //activeにするため
                _window.Topmost = true;
                _window.Closing += OnClosing;
                _window.Activated += OnActivated;
                _window.Loaded += OnLoaded;
                if(ctx.Owner != null)
                {
                    _window.Owner = ctx.Owner;
                }
                // These three steps run in order, and any exception ends the rest silently.
                // LoadGroupCache and UpdateUseHojinCert touch group and action properties, so the
                // lazily loaded settings files are read here for the first time.
                try
                {
                    LoadSize();
                    LoadGroupCache();
                    UpdateUseHojinCert();
                }
                catch { }
            }
        }
     
        /// <summary>
        /// Version of the PKI library, asked for on first use. If the command returns nonzero or
        /// the version string won't parse, the result is null and nothing is cached, so the next
        /// access asks again.
        /// </summary>
        private Version LibComVersion
        {
            get
            {
                if (_libComVersion == null)
                {
                    try
                    {
                        using (var nvbag = new Legal.LibComWrapper.NVStrBagSeq())
                        {
                            // A return code of 0 is treated as success. Only then is the "version"
                            // entry read from the bag.
                            if (PkiKit.Instance.doPkiKitCmd("LibComバージョン取得", nvbag, IntPtr.Zero) == 0)
                            {
                                var spVer = nvbag.getNVStr("version");
                                _libComVersion = new Version(spVer);
                            }
                        }
                    }
                    catch { }
                }
                return _libComVersion;
            }
        }
        /// <summary>
        /// Runs once: it clears Topmost and unsubscribes itself, so later loads don't touch the
        /// window.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            //Topmost解除
            _window.Topmost = false;
            _window.Loaded -= OnLoaded;
        }
        /// <summary>
        /// Also runs only once, because it unsubscribes itself. On the first activation it clears
        /// Topmost and then checks whether the signature plugins need installing.
        /// </summary>
        private void OnActivated(object sender, EventArgs e)
        {
            //Topmost解除
            _window.Topmost = false;
            _window.Activated -= OnActivated;

            // The Std app type skips the plugin check completely.
            if(Ctx.AppType == AuthAppType.Std)
            {
                return;
            }

            //プラグインのバージョンアップ確認（インストールと言ってごまかす）
            Version plugin_ver;
            // If no install has been recorded yet, "0.0.0" is used, so any real library version
            // counts as newer.
            if(UICache.ContainsKey(Plugin_Install_Key))
            {
                var spVer = UICache[Plugin_Install_Key];
                plugin_ver = new Version(spVer);
            }
            else
            {
                plugin_ver = new Version("0.0.0");
            }
            // The install runs only when the library is newer than the recorded version. Example:
            // cache holds "1.2.0" and the library reports 1.3.0, so the check runs and then
            // records "1.3.0", and the next start skips it. A null LibComVersion is never greater,
            // so nothing runs when the version is unknown.
            if(this.LibComVersion > plugin_ver)
            {
                try
                {
                    Dictionary<string, string> params1 = new Dictionary<string, string>();

                    using (var nvbag = new Legal.LibComWrapper.NVStrBagSeq())
                    {
                        if (PkiKit.Instance.doPkiKitCmd("プラグインバージョンアップチェック", nvbag, IntPtr.Zero) == 0)
                        {
                            params1["Acrobat"] = nvbag.getNVStr("Acrobat");
                            params1["SkyPDF"] = nvbag.getNVStr("SkyPDF");

                            // A "1" in a flag means that plugin should be installed. With both
                            // flags set, one combined "プラグイン設定" command runs with the "all" ini
                            // settings. With only one set, that plugin's own action command runs
                            // with "nomsg".
                            if ("1".Equals(nvbag.getNVStr("Acrobat")))
                            {
                                if ("1".Equals(nvbag.getNVStr("SkyPDF")))
                                {
                                    LibComCmdExecutor executor = new LibComCmdExecutor(_window);
                                    var ini = ActionPluginInstallVM.CreatePluginIniFileSetting(Ctx, "all");
                                    ini["action"] = "インストール";
                                    // These two ini values override what
                                    // CreatePluginIniFileSetting returned for the combined
                                    // install.
                                    ini["nomsg"] = "2";

                                    // The message box blocks until the user confirms, so the
                                    // install starts only after the user has had a chance to close
                                    // the PDF applications.
                                    MessageBox.Show("AcrobatおよびSkyPDF用署名プラグインのインストールを開始します。\r\nAcrobatおよびSkyPDFを起動している場合は終了して「ＯＫ」をクリックしてください。",
                                       "署名プラグインのインストール",
                                       MessageBoxButton.OK);
                                    executor.DoLibComCmd("プラグイン設定", ini);
                                }
                                else
                                {
                                    MessageBox.Show("Acrobat用署名プラグインのインストールを開始します。\r\nAcrobatを起動している場合は終了して「ＯＫ」をクリックしてください。",
                                        "署名プラグインのインストール",
                                        MessageBoxButton.OK);
                                    AcrobatPluginInstallVM.ActionCmd.Execute("nomsg");
                                }
                            }
                            else if ("1".Equals(nvbag.getNVStr("SkyPDF")))
                            {
                                MessageBox.Show("SkyPDF用署名プラグインのインストールを開始します。\r\nSkyPDFを起動している場合は終了して「ＯＫ」をクリックしてください。",
                                        "署名プラグインのインストール",
                                        MessageBoxButton.OK);
                                SkyPdfPluginInstallVM.ActionCmd.Execute("nomsg");
                            }
                            // The version is recorded once the check command succeeds, even if
                            // neither flag was "1". So the check runs at most once per library
                            // version, and a failed install is not retried.
                            UICache[Plugin_Install_Key] = this.LibComVersion.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
            }
        }
        /// <summary>
        /// If Ctx has an exit message, any answer other than Yes cancels the close. The cache is
        /// still saved afterwards either way, so a cancelled close also writes size, group and
        /// flags.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            var message = Ctx.ExitMessage;
            if(!string.IsNullOrEmpty(message))
            {
                if (MessageBox.Show(message, WindowTitle, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                }
            }
            try
            {
                // SaveSize and SaveGroupCache only update the in-memory bag, so they must run
                // before SaveXmlFile writes it to disk. A failure in any of the three is dropped
                // without logging.
                SaveSize();
                SaveGroupCache();
                KVBag.SaveXmlFile(GetUICacheFilePath(), UICache);
            }
            catch { }
        }
        public string WindowTitle
        {
            get
            {
                return Ctx.AppTitle;
            }
        }
        public Uri AppIconPath
        {
            get
            {
                // The Uri is built on each get, and the Uri constructor throws if AppIconPath
                // isn't a valid URI string.
                return new Uri(Ctx.AppIconPath);
            }
        }
        /// <summary>
        /// Maps the context flag to a binding value. Collapsed, not Hidden, so the menu takes no
        /// space when off.
        /// </summary>
        public Visibility AppMenuVisible
        {
            get
            {
                if(!Ctx.AppMenuVisible)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        //      
        //UICache
        //
        
        private string GetUICacheFilePath()
        {
            // FilePath comes from the aliased update library. The cache lives under its
            // WinTempDir, not under the resource folder.
            return Path.Combine(FilePath.WinTempDir, UI_Cache_File);
        }
        private IKVBag _uiCache;
        /// <summary>
        /// Loaded from disk on first access. If LoadXmlFile gives null, an empty bag is used, so
        /// callers never see null. All cached keys (window size, group, plugin version,
        /// NotUseHoujinCert) share this one instance.
        /// </summary>
        private IKVBag UICache
        {
            get
            {
                if (_uiCache == null)
                {
                    _uiCache = KVBag.LoadXmlFile(GetUICacheFilePath());
                    if (_uiCache == null)
                    {
                        _uiCache = new KVBag();
                    }
                }
                return _uiCache;
            }
        }
        /// <summary>
        /// Restores the size stored under the window type's full name. Example: a stored width of
        /// 1200 on a work area whose right edge is 1024 gives a width of 1024. With no stored
        /// width, 950 is used, clamped the same way.
        /// </summary>
        private void LoadSize()
        {
            var window = _window;

            try
            {
                var windowName = window.GetType().FullName;
                var wa = SystemParameters.WorkArea;
                var cache = this.UICache;

                //width
                string widthString;
                // -1 marks "no value found". The default replaces it only when it is still -1
                // after the lookup.
                double width = -1;
                if (cache.GetValue(windowName + ".Width", out widthString))
                {
                    double.TryParse(widthString, out width);
                }
                if (width == -1)
                {
                    width = Default_Window_Width;
                }
                // The clamp uses the work area's right and bottom edges, not its width and height.
                if (width > wa.Right)
                {
                    width = wa.Right;
                }
                window.Width = width;

                //height
                string heightString;
                double height = -1;
                if (cache.GetValue(windowName + ".Height", out heightString))
                {
                    double.TryParse(heightString, out height);
                }
                if (height == -1)
                {
                    height = Default_Window_Height;
                }
                if (height > wa.Bottom)
                {
                    height = wa.Bottom;
                }
                window.Height = height;
            }
            catch(Exception ex)
            {
                Log.Write(ex, "LoadSize");
            }
        }
        /// <summary>
        /// Stores the current size under the same keys LoadSize reads. The text uses ToString's
        /// current culture, the same culture double.TryParse uses when reading it back.
        /// </summary>
        private void SaveSize()
        {
            var window = _window;
            try
            {
                var windowName = window.GetType().FullName;
                var cache = this.UICache;

                //width
                cache.SetValue(windowName + ".Width", window.Width.ToString());

                //height
                cache.SetValue(windowName + ".Height", window.Height.ToString());
            }
            catch (Exception ex)
            {
                Log.Write(ex, "SaveSize");
            }
        }
        //group表示
        public void LoadGroupCache()
        {
            try
            {
                var selectedGroup = string.Empty;

                if (UICache.ContainsKey(Group_Cache_Key))
                {
                    selectedGroup = UICache[Group_Cache_Key];
                }
                // With no cached value, or an empty one, nothing is selected and all layout flags
                // keep their default false.
                if (string.IsNullOrEmpty(selectedGroup)) return;

                GroupVM group = null;

                if (this.HoujinGroup.Key == selectedGroup)
                {
                    group = this.HoujinGroup;
                }
                else if (this.CertValidGroup.Key == selectedGroup)
                {
                    group = this.CertValidGroup;
                }
                else if (this.KeySafeGroup.Key == selectedGroup)
                {
                    group = this.KeySafeGroup;
                }
                else if (this.PdfSignGroup.Key == selectedGroup)
                {
                    group = this.PdfSignGroup;
                }
                else if (this.XmlSignGroup.Key == selectedGroup)
                {
                    group = this.XmlSignGroup;
                }
                else if (this.SignGroup.Key == selectedGroup)
                {
                    group = this.SignGroup;
                }
                else if (this.CryptoGroup.Key == selectedGroup)
                {
                    group = this.CryptoGroup;
                }
                // An unmatched key leaves nothing selected. The matched group is still unchecked
                // at this point, so OnSelectGroupCmd checks it rather than toggling it off.
                if (group != null)
                {
                    OnSelectGroupCmd(group);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex, "LoadGroupCache");
            }
        }
        /// <summary>
        /// Records the Key of the checked group, or null when none is checked. Only the in-memory
        /// bag changes; OnClosing writes it to disk.
        /// </summary>
        public void SaveGroupCache()
        {
            try
            {
                UICache.SetValue(Group_Cache_Key, CheckedGroupName);
            }
            catch (Exception ex)
            {
                Log.Write(ex, "SaveGroupCache");
            }
        }
        
        //
        //Urls
        //
        private IKVBag _urls;
        /// <summary>
        /// URL bag loaded from the resource folder on first use. There is no empty fallback here,
        /// so a load that gives null makes the indexers in OnOpenQACmd and OnOpenFenrobexHPCmd
        /// throw, which those handlers log.
        /// </summary>
        private IKVBag Urls
        {
            get
            {
                if (_urls == null)
                {
                    _urls = KVBag.LoadXmlFile(Path.Combine(Ctx.ResourceDir, Resource_UrlDef));
                }
                return _urls;
            }
        }

        //
        //UnUseHoujinCert
        //
        public bool UnUseHoujinCert
        {
            // A missing or unparsable "NotUseHoujinCert" value reads as false, so the
            // corporate-certificate actions are enabled by default.
            get
            {
                bool unuse = false;
                try
                {
                    unuse = bool.Parse(UICache["NotUseHoujinCert"]);
                }
                catch { }
                return unuse;
            }
            // Besides storing the flag, this enables or disables the four actions that HoujinGroup
            // holds. Those are the same instances, so the group's buttons follow the flag.
            set
            {
                UICache["NotUseHoujinCert"] = value.ToString();
                OnPropertyChanged("UnUseHoujinCert");
                this.ShinseiFdCreateVM.IsEnable = !value;
                this.ShinseiFdCheckVM.IsEnable = !value;
                this.DownloadCertVM.IsEnable = !value;
                this.CertStopVM.IsEnable = !value;
            }
        }
        /// <summary>
        /// Assigns the stored value to itself so the setter runs, pushing the cached flag into the
        /// four actions' IsEnable at startup.
        /// </summary>
        private void UpdateUseHojinCert()
        {
            this.UnUseHoujinCert = UnUseHoujinCert;
        }

        //
        //Group
        //
        private GroupSettingFolder _groupSettings;
        /// <summary>
        /// Group definitions from Config\Groups.xml, loaded on first use. Each group property takes
        /// its setting by name from here.
        /// </summary>
        private GroupSettingFolder GroupSettings
        {
            get
            {
                if(_groupSettings == null)
                {
                    _groupSettings = new GroupSettingFolder();
                    _groupSettings.Load(Path.Combine(Ctx.ResourceDir, Resource_GroupDef));
                }
                return _groupSettings;
            }
        }
        private ICommand _selectGroupCmd;
        public ICommand SelectGroupCmd
        {
            get
            {
                if (_selectGroupCmd == null)
                {
                    _selectGroupCmd = new RelayCommand(OnSelectGroupCmd);
                }
                return _selectGroupCmd;
            }
        }
        /// <summary>
        /// Works as a radio-style toggle. Clicking the checked group unchecks all groups and leaves
        /// CheckedGroupName null; clicking any other group checks only that one. IsChecked is read
        /// before every group is cleared, because clearing would hide the old state.
        /// </summary>
        private void OnSelectGroupCmd(object par)
        {
            if (par is GroupVM groupVM)
            {
                var isChecked = groupVM.IsChecked;
                HoujinGroup.IsChecked = false;
                CertValidGroup.IsChecked = false;
                KeySafeGroup.IsChecked = false;
                PdfSignGroup.IsChecked = false;
                XmlSignGroup.IsChecked = false;
                SignGroup.IsChecked = false;
                CryptoGroup.IsChecked = false;
                CheckedGroupName = null;

                if (!isChecked)
                {
                    groupVM.IsChecked = true;
                    CheckedGroupName = groupVM.Key;
                }
                // All layout flags are reset before the switch, so a null name (nothing checked)
                // leaves every flag false.
                KeySafeSmall = false;
                HoujinSmall = false;
                CertValSmall = false;
                PdfSignSmall = false;
                XmlSignSmall = false;
                SignSmall = false;
                CryptoSmall = false;
                LeftSmall = false;
                RightSmall = false;
                // The first three groups share one side of the window, and the other four share
                // the other side. Picking a group marks the other groups on its side as small,
                // plus RightSmall for the first side or LeftSmall for the second. Example: picking
                // "PDF署名" sets XmlSign, Sign, Crypto and LeftSmall. The case labels must equal the
                // Key values the group settings give, or no flag changes.
                switch (CheckedGroupName)
                {
                    case "電子金庫":
                        HoujinSmall = true;
                        CertValSmall = true;
                        RightSmall = true;
                        break;
                    case "法人証明書":
                        KeySafeSmall = true;
                        CertValSmall = true;
                        RightSmall = true;
                        break;
                    case "証明書確認":
                        KeySafeSmall = true;
                        HoujinSmall = true;
                        RightSmall = true;
                        break;
                    case "PDF署名":
                        XmlSignSmall = true;
                        SignSmall = true;
                        CryptoSmall = true;
                        LeftSmall = true;
                        break;
                    case "XML署名":
                        PdfSignSmall = true;
                        SignSmall = true;
                        CryptoSmall = true;
                        LeftSmall = true;
                        break;
                    case "PKCS#7署名":
                        PdfSignSmall = true;
                        XmlSignSmall = true;
                        CryptoSmall = true;
                        LeftSmall = true;
                        break;
                    case "暗号化":
                        PdfSignSmall = true;
                        XmlSignSmall = true;
                        SignSmall = true;
                        LeftSmall = true;
                        break;
                }
            
                // The small flags have plain private setters that raise no event of their own.
                // Leaving out any of these notifications would leave bindings on the old layout.
                OnPropertyChanged("KeySafeSmall");
                OnPropertyChanged("HoujinSmall");
                OnPropertyChanged("CertValSmall");
                OnPropertyChanged("PdfSignSmall");
                OnPropertyChanged("XmlSignSmall");
                OnPropertyChanged("SignSmall");
                OnPropertyChanged("CryptoSmall");
                OnPropertyChanged("LeftSmall");
                OnPropertyChanged("RightSmall");
                OnPropertyChanged("CheckedGroupName");
            }
        }

        public bool KeySafeSmall { get; private set; }
        public bool HoujinSmall { get; private set; }
        public bool CertValSmall { get; private set; }
        public bool PdfSignSmall { get; private set; }
        public bool XmlSignSmall { get; private set; }
        public bool SignSmall { get; private set; }
        public bool CryptoSmall { get; private set; }
        public bool LeftSmall { get; private set; }
        public bool RightSmall { get; private set; }
        public string CheckedGroupName { get; private set; }

        private GroupVM _houjinGroup;
        /// <summary>
        /// Built on first access with its four action view models. These are the instances that
        /// UnUseHoujinCert enables or disables.
        /// </summary>
        public GroupVM HoujinGroup
        {
            get
            {
                if (_houjinGroup == null)
                {
                    _houjinGroup = new GroupVM(GroupSettings.GetSetting("法人証明書"), this);
                    _houjinGroup.Actions.Add(ShinseiFdCreateVM);
                    _houjinGroup.Actions.Add(ShinseiFdCheckVM);
                    _houjinGroup.Actions.Add(DownloadCertVM);
                    _houjinGroup.Actions.Add(CertStopVM);
                }
                return _houjinGroup;
            }
        }
        public GroupVM _certValidGroup;
        /// <summary>
        /// Each group below follows the same pattern: built once from its named setting and filled
        /// with its actions on first access. LoadGroupCache and OnSelectGroupCmd read all seven, so
        /// every group exists once either has run.
        /// </summary>
        public GroupVM CertValidGroup
        {
            get
            {
                if (_certValidGroup == null)
                {
                    _certValidGroup = new GroupVM(GroupSettings.GetSetting("証明書確認"), this);
                    _certValidGroup.Actions.Add(CertValidVM);
                    _certValidGroup.Actions.Add(ValidCheckVM);
                }
                return _certValidGroup;
            }
        }
        public GroupVM _keySafeGroup;
        public GroupVM KeySafeGroup
        {
            get
            {
                if (_keySafeGroup == null)
                {
                    _keySafeGroup = new GroupVM(GroupSettings.GetSetting("電子金庫"), this);
                    _keySafeGroup.Actions.Add(KeySafeVM);
                }
                return _keySafeGroup;
            }
        }
        public GroupVM _pdfSignGroup;
        public GroupVM PdfSignGroup
        {
            get
            {
                if (_pdfSignGroup == null)
                {
                    _pdfSignGroup = new GroupVM(GroupSettings.GetSetting("PDF署名"), this);
                    // These two action instances are also the ones OnActivated runs directly with
                    // "nomsg", so reading this group is not needed for that call.
                    _pdfSignGroup.Actions.Add(AcrobatPluginInstallVM);
                    _pdfSignGroup.Actions.Add(SkyPdfPluginInstallVM);
                }
                return _pdfSignGroup;
            }
        }
        public GroupVM _xmlSignGroup;
        public GroupVM XmlSignGroup
        {
            get
            {
                if (_xmlSignGroup == null)
                {
                    _xmlSignGroup = new GroupVM(GroupSettings.GetSetting("XML署名"), this);
                    _xmlSignGroup.Actions.Add(XmlSignCheckVM);
                    _xmlSignGroup.Actions.Add(KobunshoCheckVM);
                }
                return _xmlSignGroup;
            }
        }
        public GroupVM _signGroup;
        public GroupVM SignGroup
        {
            get
            {
                if (_signGroup == null)
                {
                    _signGroup = new GroupVM(GroupSettings.GetSetting("PKCS#7署名"), this);
                    _signGroup.Actions.Add(SignVM);
                    _signGroup.Actions.Add(SignCheckVM);
                }
                return _signGroup;
            }
        }
        public GroupVM _cryptoGroup;
        public GroupVM CryptoGroup
        {
            get
            {
                if (_cryptoGroup == null)
                {
                    _cryptoGroup = new GroupVM(GroupSettings.GetSetting("暗号化"), this);
                    _cryptoGroup.Actions.Add(CryptoVM);
                    _cryptoGroup.Actions.Add(DecryptoVM);
                }
                return _cryptoGroup;
            }
        }

        //
        //Action
        //
        private ActionSettingFolder _actionSettings;
        /// <summary>
        /// Action definitions from Config\Actions.xml, loaded on first use. Every action view model
        /// below looks up its setting by name here.
        /// </summary>
        private ActionSettingFolder ActionSettings
        {
            get
            {
                if(_actionSettings == null)
                {
                    _actionSettings = new ActionSettingFolder();
                    _actionSettings.Load(Path.Combine(Ctx.ResourceDir, Resource_ActionDef));
                }
                return _actionSettings;
            }
        }

        //電子金庫
        private ActionLibComVM _keySafeVM;
        /// <summary>
        /// Each action view model is created once and reused. Group Actions lists and the
        /// UnUseHoujinCert setter use the same instance, so a change to IsEnable shows everywhere.
        /// </summary>
        public ActionLibComVM KeySafeVM
        {
            get
            {
                if (_keySafeVM == null)
                {
                    _keySafeVM = new ActionLibComVM(ActionSettings.GetSetting("電子金庫"), "鍵金庫", _window);
                }
                return _keySafeVM;
            }
        }
        //申請ＦＤ作成
        private ActionLibComVM _shinseiFdCreateVM;
        public ActionLibComVM ShinseiFdCreateVM
        {
            get
            {
                if (_shinseiFdCreateVM == null)
                {
                    _shinseiFdCreateVM = new ActionLibComVM(ActionSettings.GetSetting("申請ＦＤ作成"), "申請ＦＤと書類を作成", _window);
                }
                return _shinseiFdCreateVM;
            }
        }
        //申請ＦＤ確認
        private ActionLibComVM _shinseiFdCheckVM;
        public ActionLibComVM ShinseiFdCheckVM
        {
            get
            {
                if (_shinseiFdCheckVM == null)
                {
                    _shinseiFdCheckVM = new ActionLibComVM(ActionSettings.GetSetting("申請ＦＤ確認"), "申請ＦＤの内容を確認", _window);
                }
                return _shinseiFdCheckVM;
            }
        }
        //証明書取得
        private ActionLibComVM _downloadCertVM;
        public ActionLibComVM DownloadCertVM
        {
            get
            {
                if (_downloadCertVM == null)
                {
                    _downloadCertVM = new ActionLibComVM(ActionSettings.GetSetting("証明書取得"), "電子証明書を取得", _window);
                }
                return _downloadCertVM;
            }
        }
        //証明書確認
        private ActionLibComVM _certValidVM;
        public ActionLibComVM CertValidVM
        {
            get
            {
                if (_certValidVM == null)
                {
                    _certValidVM = new ActionLibComVM(ActionSettings.GetSetting("証明書確認"), "電子証明書の内容と有効性を確認", _window);
                }
                return _certValidVM;
            }
        }
        //結果確認（証明書確認結果ファイルの確認）
        private ActionLibComVM _validCheckVM;
        public ActionLibComVM ValidCheckVM
        {
            get
            {
                if (_validCheckVM == null)
                {
                    _validCheckVM = new ActionLibComVM(ActionSettings.GetSetting("結果ファイル確認"), "有効性確認結果ファイルを確認", _window);
                }
                return _validCheckVM;
            }
        }
        //証明書休止
        private ActionLibComVM _certStopVM;
        public ActionLibComVM CertStopVM
        {
            get
            {
                if (_certStopVM == null)
                {
                    _certStopVM = new ActionLibComVM(ActionSettings.GetSetting("証明書操作"), "証明書の休止・再開・廃止", _window);
                }
                return _certStopVM;
            }
        }
        //署名
        private ActionLibComVM _signVM;
        public ActionLibComVM SignVM
        {
            get
            {
                if (_signVM == null)
                {
                    _signVM = new ActionLibComVM(ActionSettings.GetSetting("PKCS#7署名"), "電子文書に署名", _window);
                }
                return _signVM;
            }
        }
        //署名検証
        private ActionLibComVM _signCheckVM;
        public ActionLibComVM SignCheckVM
        {
            get
            {
                if (_signCheckVM == null)
                {
                    _signCheckVM = new ActionLibComVM(ActionSettings.GetSetting("PKCS#7署名検証"), "署名内容の確認と２人目以降の署名", _window);
                }
                return _signCheckVM;
            }
        }
        //暗号化
        private ActionLibComVM _cryptoVM;
        public ActionLibComVM CryptoVM
        {
            get
            {
                if (_cryptoVM == null)
                {
                    _cryptoVM = new ActionLibComVM(ActionSettings.GetSetting("暗号化"), "電子文書を暗号化", _window);
                }
                return _cryptoVM;
            }
        }
        //復号化
        private ActionLibComVM _decryptoVM;
        public ActionLibComVM DecryptoVM
        {
            get
            {
                if (_decryptoVM == null)
                {
                    _decryptoVM = new ActionLibComVM(ActionSettings.GetSetting("復号化"), "暗号化文書を復号化", _window);
                }
                return _decryptoVM;
            }
        }

        //XML署名検証
        private ActionXmlSignVM _xmlSignCheckVM;
        public ActionXmlSignVM XmlSignCheckVM
        {
            get
            {
                if (_xmlSignCheckVM == null)
                {
                    // Unlike the library-command actions, the XML signature and public-document
                    // verifiers receive the whole context instead of a display string.
                    _xmlSignCheckVM = new ActionXmlSignVM(ActionSettings.GetSetting("XML署名検証"), Ctx, _window);
                }
                return _xmlSignCheckVM;
            }
        }
        //公文書検証
        private ActionKobunshoVM _kobunshoCheckVM;
        public ActionKobunshoVM KobunshoCheckVM
        {
            get
            {
                if (_kobunshoCheckVM == null)
                {
                    _kobunshoCheckVM = new ActionKobunshoVM(ActionSettings.GetSetting("公文書検証"), Ctx, _window);
                }
                return _kobunshoCheckVM;
            }
        }
        //Acrobatプラグインインストール
        private ActionPluginInstallVM _acrobatPluginInstallVM;
        public ActionPluginInstallVM AcrobatPluginInstallVM
        {
            get
            {
                if (_acrobatPluginInstallVM == null)
                {
                    // Both plugin actions share the "プラグイン設定" command and differ only by the
                    // plugin name passed after the window.
                    _acrobatPluginInstallVM = new ActionPluginInstallVM(ActionSettings.GetSetting("Acrobatプラグイン"), "プラグイン設定", _window, "Acrobat", Ctx);
                }
                return _acrobatPluginInstallVM;
            }
        }
        //SkyPDFプラグインインストール
        private ActionPluginInstallVM _skyPdfPluginInstallVM;
        public ActionPluginInstallVM SkyPdfPluginInstallVM
        {
            get
            {
                if (_skyPdfPluginInstallVM == null)
                {
                    _skyPdfPluginInstallVM = new ActionPluginInstallVM(ActionSettings.GetSetting("SkyPDFプラグイン"), "プラグイン設定", _window, "SkyPDF", Ctx);
                }
                return _skyPdfPluginInstallVM;
            }
        }

        //嘱託文書検証
        private ActionLibComVM _validShokutakuVM;
        /// <summary>
        /// This action belongs to no group. For the Std app type it is disabled right when created,
        /// so it never becomes enabled from this class.
        /// </summary>
        public ActionLibComVM ValidShokutakuVM
        {
            get
            {
                if (_validShokutakuVM == null)
                {
                    _validShokutakuVM = new ActionLibComVM(ActionSettings.GetSetting("嘱託文書検証"), "嘱託文書検証表示", _window);
                    if (Ctx.AppType == AuthAppType.Std)
                    {
                        _validShokutakuVM.IsEnable = false;
                    }
                }
                return _validShokutakuVM;
            }
        }


        //PKI設定
        private ICommand _pkiSettingCmd;
        public ICommand PkiSettingCmd
        {
            get
            {
                if(_pkiSettingCmd == null)
                {
                    _pkiSettingCmd = new RelayCommand(OnPkiSettingCmd);
                }
                return _pkiSettingCmd;
            }
        }
        /// <summary>
        /// For the Std app type, "xml" = "1" is added to the parameters of the settings command.
        /// Other app types send an empty set.
        /// </summary>
        private void OnPkiSettingCmd(object par)
        {
            try
            {
                LibComCmdExecutor executor = new LibComCmdExecutor(_window);
                Dictionary<string, string> params1 = new Dictionary<string, string>();
                if(Ctx.AppType == AuthAppType.Std)
                {
                    params1["xml"] = "1";
                }
                executor.DoLibComCmd("PKI設定", params1);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        //ICカード設定
        private ICommand _icCardSettingCmd;
        public ICommand IcCardSettingCmd
        {
            get
            {
                if(_icCardSettingCmd == null)
                {
                    _icCardSettingCmd = new RelayCommand(OnIcCardSettingCmd);
                }
                return _icCardSettingCmd;
            }
        }
        private void OnIcCardSettingCmd(object par)
        {
            try
            {
                LibComCmdExecutor executor = new LibComCmdExecutor(_window);
                executor.DoLibComCmd("ICカード設定", null);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        //LibCom通信設定
        private ICommand _networkSettingCmd;
        public ICommand NetworkSettingCmd
        {
            get
            {
                if (_networkSettingCmd == null)
                {
                    _networkSettingCmd = new RelayCommand(OnNetworkSettingCmd);
                }
                return _networkSettingCmd;
            }
        }
        private void OnNetworkSettingCmd(object par)
        {
            try
            {
                LibComCmdExecutor executor = new LibComCmdExecutor(_window);
                executor.DoLibComCmd("通信設定", null);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        //書類作成
        private ICommand _createSyoruiCmd;
        public ICommand CreateSyoruiCmd
        {
            get
            {
                if (_createSyoruiCmd == null)
                {
                    _createSyoruiCmd = new RelayCommand(OnCreateSyoruiCmd);
                }
                return _createSyoruiCmd;
            }
        }
        private void OnCreateSyoruiCmd(object par)
        {
            try
            {
                LibComCmdExecutor executor = new LibComCmdExecutor(_window);
                executor.DoLibComCmd("書類作成", null);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }
        //利用者情報設定
        private RelayCommand _tokinetUserCmd;
        public ICommand TokinetUserCmd
        {
            get
            {
                if (_tokinetUserCmd == null)
                {
                    _tokinetUserCmd = new RelayCommand(OnTokinetUserCmd);
                }
                return _tokinetUserCmd;
            }
        }
        /// <summary>
        /// Lets the context edit the user settings with the main window as owner. The dispatcher
        /// helper runs right after the edit returns.
        /// </summary>
        private void OnTokinetUserCmd(object par)
        {
            Ctx.EditTokinetUser(_window);
            DispatcherHelper.DoEvents();
        }

        //バージョンダイアログ表示
        private RelayCommand _showVersionCmd;
        public ICommand ShowVersionCmd
        {
            get
            {
                if (_showVersionCmd == null)
                {
                    _showVersionCmd = new RelayCommand(OnShowVersionCmd);
                }
                return _showVersionCmd;
            }
        }
        /// <summary>
        /// Opens the version dialog modally, owned by the main window.
        /// </summary>
        private void OnShowVersionCmd(object par)
        {
            new AppVersionDialog { Owner = _window, DataContext = new AppVersionVM(Ctx) }.ShowDialog();
        }

        //終了
        private RelayCommand _appCloseCmd;
        public ICommand AppCloseCmd
        {
            get
            {
                if (_appCloseCmd == null)
                {
                    _appCloseCmd = new RelayCommand(OnAppCloseCmd);
                }
                return _appCloseCmd;
            }
        }
        /// <summary>
        /// Closing goes through the normal Closing event, so the exit prompt and cache save in
        /// OnClosing apply here too.
        /// </summary>
        private void OnAppCloseCmd(object par)
        {
            _window.Close();
        }

        //操作マニュアル
        private RelayCommand _openManualCmd;
        public ICommand OpenManualCmd
        {
            get
            {
                if (_openManualCmd == null)
                {
                    _openManualCmd = new RelayCommand(OnOpenManualCmd);
                }
                return _openManualCmd;
            }
        }
        private void OnOpenManualCmd(object par)
        {
            try
            {
                ProcessUtil.ExecuteApp(GetManualPath());
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        //操作マニュアルメニュー表示制御
        public Visibility ManualMenuVisible
        {
            // The file check runs on every get, so the menu item shows only while the manual file
            // exists.
            get
            {
                if (File.Exists(GetManualPath()))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        //操作マニュアルファイルパス
        private string GetManualPath()
        {
            string path = Path.Combine(Ctx.ResourceDir, Resource_Manual_File);
            return path;
        }

        //差分マニュアル
        private RelayCommand _openSabunManualCmd;
        public ICommand OpenSabunManualCmd
        {
            get
            {
                if (_openSabunManualCmd == null)
                {
                    _openSabunManualCmd = new RelayCommand(OnOpenSabunManualCmd);
                }
                return _openSabunManualCmd;
            }
        }
        /// <summary>
        /// The parameter is the manual's full path, as stored in SabunManual.File. A parameter that
        /// isn't a string becomes null before being passed on.
        /// </summary>
        private void OnOpenSabunManualCmd(object par)
        {
            var path = par as string;
            try
            {
                ProcessUtil.ExecuteApp(path);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        //差分操作マニュアルメニュー表示制御
        public Visibility SabunManualMenuVisible
        {
            // Visible only when the manuals folder exists. The same folder is listed by
            // SabunManuals.
            get
            {
                if (Directory.Exists(GetSabunManualPath()))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        //差分操作マニュアルファイルフォルダパス
        private string GetSabunManualPath()
        {
            string path = Path.Combine(Ctx.ResourceDir, Resource_SabunManual_Folder);
            return path;
        }
        //差分マニュアルリスト
        private List<SabunManual> _sabunManuals;
        /// <summary>
        /// Lists the folder's PDF files once, on first access, sorted by file name with
        /// string.CompareTo. Example: "01_a.pdf" comes before "02_b.pdf". Files added later don't
        /// appear until a new view model is created.
        /// </summary>
        public List<SabunManual> SabunManuals
        {
            get
            {
                if (_sabunManuals == null)
                {
                    _sabunManuals = new List<SabunManual>();
                    var manualFolder = new DirectoryInfo(GetSabunManualPath());
                    var pdfFiles = new List<FileInfo>(manualFolder.GetFiles("*.pdf"));
                    pdfFiles.Sort(((x, y) => { return x.Name.CompareTo(y.Name); }));
                    foreach (var file in pdfFiles)
                    {
                        _sabunManuals.Add(new SabunManual(file.FullName));
                    }
                }
                return _sabunManuals;
            }
        }
        /// <summary>
        /// Menu item for one manual file. It holds the full path passed in, and a title derived
        /// from it.
        /// </summary>
        public class SabunManual
        {
            public SabunManual(string file)
            {
                this.File = file;
            }
            public string File { get; private set; }
            public string Title
            {
                get
                {
                    // Example: a file "...\sabun\02_Update.pdf" gets the title "02_Update".
                    return Path.GetFileNameWithoutExtension(File);
                }
            }
        }

        //Uri HPを開く
        private RelayCommand _openQACmd;
        public ICommand OpenQACmd
        {
            get
            {
                if (_openQACmd == null)
                {
                    _openQACmd = new RelayCommand(OnOpenQACmd);
                }
                return _openQACmd;
            }
        }
        private void OnOpenQACmd(object par)
        {
            try
            {
                // Opens whatever the "LegalQA" entry of the URL bag holds. If the key is missing
                // or the bag failed to load, the exception is logged.
                ProcessUtil.ExecuteApp(Urls[URL_Legal_QA]);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        //法務省ＨＰを開く
        private RelayCommand _openFenrobexHPCmd;
        public ICommand OpenFenrobexHPCmd
        {
            get
            {
                if (_openFenrobexHPCmd == null)
                {
                    _openFenrobexHPCmd = new RelayCommand(OnOpenFenrobexHPCmd);
                }
                return _openFenrobexHPCmd;
            }
        }
        private void OnOpenFenrobexHPCmd(object par)
        {
            try
            {
                ProcessUtil.ExecuteApp(Urls[URL_Fenrobex_Densininsho]);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }
        //Whats NewのWindow
        private RelayCommand _showWhatsNewCmd;
        public ICommand ShowWhatsNewCmd
        {
            get
            {
                if (_showWhatsNewCmd == null)
                {
                    _showWhatsNewCmd = new RelayCommand(OnShowWhatsNewCmd);
                }
                return _showWhatsNewCmd;
            }
        }
        private void OnShowWhatsNewCmd(object par)
        {
            // ShowWhatsNew is an optional callback on the context; when it is null, the command
            // does nothing.
            if (Ctx.ShowWhatsNew != null)
            {
                Ctx.ShowWhatsNew(_window);
            }
        }
    }
}
