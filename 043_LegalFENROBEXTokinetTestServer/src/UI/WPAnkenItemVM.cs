/*
 * Wraps one MtsShinseiAnken as a view model for the WPF test-server UI. It exposes the anken's
 * fields as read-only properties, and it moves the anken's StatusChanged event onto the parent
 * view's dispatcher to raise change notifications. DoEdit opens a modal WPAnkenEditWindow bound to
 * this object. Most other commands call one action on the anken and then close that window through
 * _editWin, so they depend on being run while that dialog is open. Each Visibility property
 * decides whether its action appears, using ShoriJokyo, the DaihyoTetsuzukiInfo looked up by
 * TetsuzukiID, or PackageRule.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.Logging;

namespace Legal.FENROBEX.Tokinet.TestServer.UI
{
    class WPAnkenItemVM : VMBase
    {
        /// <summary>
        /// Only the AddOshirase and AddNofuJoho handlers write to this log; the other handlers
        /// discard their exceptions.
        /// </summary>
        static ILog Log = Logger.GetLog(typeof(WPAnkenItemVM));

        private WPAnkenVM _parent;
        private MtsShinseiAnken _ank;

        public WPAnkenItemVM(MtsShinseiAnken ank, WPAnkenVM parent)
        {
            _parent = parent;
            _ank = ank;
            // After this subscription the anken holds a reference to this view model.
            _ank.StatusChanged += new EventHandler(_ank_StatusChanged);
        }

        void _ank_StatusChanged(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the notifications synchronously on the parent view's thread,
            // so whichever thread raised StatusChanged waits until they finish; _parent.View must
            // already exist.
            _parent.View.Dispatcher.Invoke(new Action(OnStatusChange));
        }

        void OnStatusChange()
        {
            // Raises seven properties; the Visibility, TotatsuNichiji and UketsukeBangos
            // properties are not among them.
            OnPropertyChanged("UserName");
            OnPropertyChanged("ShoriJokyo");
            OnPropertyChanged("State");
            OnPropertyChanged("ShinseiBango");
            OnPropertyChanged("OshiraseTsusu");
            OnPropertyChanged("NofuJokyo");
            OnPropertyChanged("TetsuzukiMeisho");
        }

        public MtsShinseiAnken Anken
        {
            get
            {
                return _ank;
            }
        }

        public string UserName
        {
            get
            {
                return Anken.ShinseiCtx.UserName;
            }
        }

        public int ShoriJokyo
        {
            get
            {
                return Anken.ShoriJokyo;
            }
        }

        public string State
        {
            get
            {
                // Converts the numeric ShoriJokyo into display text.
                return WsShoriJokyoStatus.GetJpString(Anken.ShoriJokyo);
            }
        }

        public string ShinseiBango
        {
            get
            {
                return Anken.ShinseiBango;
            }
        }

        public string TetsuzukiMeisho
        {
            get
            {
                return Anken.TetsuzukiMeisho;
            }
        }

        public int OshiraseTsusu
        {
            get
            {
                return Anken.OshiraseTsusu;
            }
        }

        public string NofuJokyo
        {
            get
            {
                return Anken.NofuJokyo;
            }
        }

        public string TotatsuNichiji
        {
            get
            {
                // Returns an empty string when TotatsuJoho is missing or has no TotatsuNichiji;
                // otherwise it uses the value's default ToString formatting.
                if (Anken.TotatsuJoho != null)
                    if(Anken.TotatsuJoho.TotatsuNichiji.HasValue)
                        return Anken.TotatsuJoho.TotatsuNichiji.Value.ToString();
                return String.Empty;
            }
        }

        public string UketsukeBangos
        {
            get
            {
                // Joins the receipt numbers with commas, for example "A" and "B" give "A,B"; an
                // empty sequence or a missing JuryoJoho gives an empty string.
                if (Anken.JuryoJoho != null)
                {
                    StringBuilder b = new StringBuilder();
                    // Counts the items already appended, so a comma is written only before the
                    // second and later items.
                    int i = 0;
                    foreach (string x in Anken.JuryoJoho.GetUketsukeBangosString())
                    {
                        if (i > 0)
                            b.Append(",");
                        b.Append(x);
                        i++;
                    }
                    return b.ToString();
                }
                return String.Empty;
            }
        }

        public ShinseiAnkenOshiraseCollection Oshirases
        {
            get
            {
                return Anken.OshiraseItems;
            }
        }

        public ShinseiAnkenNofuJoho[] NofuJohoItems
        {
            get
            {
                return Anken.NofuJohoItems;
            }
        }

        //--------------------
        //詳細を開く

        RelayCommand _doEdit;

        /// <summary>
        /// The command is created on the first read and then cached, so bindings always get the
        /// same instance; the other commands below follow the same pattern.
        /// </summary>
        public ICommand DoEdit
        {
            get
            {
                if (_doEdit == null)
                    _doEdit = new RelayCommand(this.OnDoEdit);
                return _doEdit;
            }
        }

        /// <summary>
        /// Set only while the dialog opened by OnDoEdit is showing; the action handlers close the
        /// dialog through this field.
        /// </summary>
        WPAnkenEditWindow _editWin;

        void OnDoEdit(object par)
        {
            try
            {
                // ShowDialog blocks until the window closes. An action handler that calls
                // _editWin.Close ends this call, and the field is then cleared below.
                _editWin = new WPAnkenEditWindow();
                _editWin.Owner = Application.Current.MainWindow;
                _editWin.DataContext = this;
                _editWin.ShowDialog();
            }
            catch
            {
            }

            // Cleared even when creating or showing the window threw, so the next edit always
            // builds a fresh window.
            _editWin = null;
        }

        //--------------------
        //受付

        RelayCommand _doUketsuke;

        public ICommand DoUketsuke
        {
            get
            {
                if (_doUketsuke == null)
                    _doUketsuke = new RelayCommand(this.OnDoUketsuke);
                return _doUketsuke;
            }
        }

        void OnDoUketsuke(object par)
        {
            try
            {
                // If the anken action throws, Close is skipped and the dialog stays open, because
                // the exception is discarded.
                Anken.DoJuryoShori();
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility UketsukeVisibility
        {
            get
            {
                // Example: ShoriJokyo 10 shows the button and 30 hides it.
                if (Anken.ShoriJokyo < 30 && Anken.ShoriJokyo != 33)//30になったら受付しない
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        //--------------------
        //審査開始

        RelayCommand _doShinsaKaishi;

        public ICommand DoShinsaKaishi
        {
            get
            {
                if (_doShinsaKaishi == null)
                    _doShinsaKaishi = new RelayCommand(this.OnDoShinsaKaishi);
                return _doShinsaKaishi;
            }
        }

        void OnDoShinsaKaishi(object par)
        {
            try
            {
                Anken.DoShinsaKaishi();
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility ShinsaKaishiVisibility
        {
            get
            {
                // ShinsaKaishi requires IsOtsugo to be false, and ShoriKaishi below requires it to
                // be true, so at most one of the two buttons appears for a given anken.
                var dtInfo = DaihyoTetsuzukiInfo.Get(Anken.TetsuzukiID);
                if (!dtInfo.IsOtsugo)
                {
                    // Example: ShoriJokyo 30 on a procedure that is not IsOtsugo shows the button;
                    // 31 hides it.
                    if (Anken.ShoriJokyo < 31 && Anken.ShoriJokyo != 33)
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        //--------------------
        //処理開始

        RelayCommand _doShoriKaishi;

        public ICommand DoShoriKaishi
        {
            get
            {
                if (_doShoriKaishi == null)
                    _doShoriKaishi = new RelayCommand(this.OnDoShoriKaishi);
                return _doShoriKaishi;
            }
        }

        void OnDoShoriKaishi(object par)
        {
            try
            {
                Anken.DoShoriKaishi();
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility ShoriKaishiVisibility
        {
            get
            {
                var dtInfo = DaihyoTetsuzukiInfo.Get(Anken.TetsuzukiID);
                if (dtInfo.IsOtsugo)
                {
                    // Here the upper bound is 32, so ShoriJokyo 31 still shows ShoriKaishi.
                    if (Anken.ShoriJokyo < 32 && Anken.ShoriJokyo != 33)
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        //--------------------
        //補正受付

        RelayCommand _doHoseiUketsuke;

        public ICommand DoHoseiUketsuke
        {
            get
            {
                if (_doHoseiUketsuke == null)
                    _doHoseiUketsuke = new RelayCommand(this.OnDoHoseiUketsuke);
                return _doHoseiUketsuke;
            }
        }

        void OnDoHoseiUketsuke(object par)
        {
            try
            {
                // Both Hosei commands call DoHoseiShori; this one passes false and HoseiKaishi
                // passes true.
                Anken.DoHoseiShori(false);
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility HoseiUketsukeVisibility
        {
            get
            {
                // In practice only ShoriJokyo 40 shows this button.
                if (Anken.ShoriJokyo == 40
                    && Anken.ShoriJokyo != 33)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        RelayCommand _doHoseiKaishi;

        public ICommand DoHoseiKaishi
        {
            get
            {
                if (_doHoseiKaishi == null)
                    _doHoseiKaishi = new RelayCommand(this.OnDoHoseiKaishi);
                return _doHoseiKaishi;
            }
        }

        void OnDoHoseiKaishi(object par)
        {
            try
            {
                Anken.DoHoseiShori(true);
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility HoseiKaishiVisibility
        {
            get
            {
                // Shown at ShoriJokyo 40 or 41, so at 40 both Hosei buttons appear.
                if (Anken.ShoriJokyo == 40
                    || Anken.ShoriJokyo == 41)
                    if (Anken.ShoriJokyo != 33)
                        return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        RelayCommand _doShinsaKanryoKyakka;

        public ICommand DoShinsaKanryoKyakka
        {
            get
            {
                if (_doShinsaKanryoKyakka == null)
                    _doShinsaKanryoKyakka = new RelayCommand(this.OnDoShinsaKanryoKyakka);
                return _doShinsaKanryoKyakka;
            }
        }

        void OnDoShinsaKanryoKyakka(object par)
        {
            try
            {
                Anken.OnDoShinsaKanryoKyakka();
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility ShinsaKanryoKyakkaVisibility
        {
            get
            {
                var dtInfo = DaihyoTetsuzukiInfo.Get(Anken.TetsuzukiID);
                // Only for Fudosan procedures, and only while ShoriJokyo is below 49 and not 33.
                if(dtInfo.GyomuKubun == ShinseiGyomuKubun.Fudosan)
                    if (Anken.ShoriJokyo < 49
                        && Anken.ShoriJokyo != 33)
                        return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        RelayCommand _doShinsaSyuryo;

        public ICommand DoShinsaSyuryo
        {
            get
            {
                if (_doShinsaSyuryo == null)
                    _doShinsaSyuryo = new RelayCommand(this.OnDoShinsaSyuryo);
                return _doShinsaSyuryo;
            }
        }

        void OnDoShinsaSyuryo(object par)
        {
            try
            {
                Anken.DoShinsaSyuryoShori();
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility ShinsaSyuryoVisibility
        {
            get
            {
                var dtInfo = DaihyoTetsuzukiInfo.Get(Anken.TetsuzukiID);
                // ShinsaSyuryo needs HasKobunsho and TetsuzukiSyuryo needs it false, with the same
                // status bound. For ShoriJokyo below 50 and other than 33, exactly one of the two
                // buttons shows.
                if (dtInfo.HasKobunsho)
                    if (Anken.ShoriJokyo < 50
                        && Anken.ShoriJokyo != 33)
                        return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        RelayCommand _doTetsuzukiSyuryo;

        public ICommand DoTetsuzukiSyuryo
        {
            get
            {
                if (_doTetsuzukiSyuryo == null)
                    _doTetsuzukiSyuryo = new RelayCommand(this.OnDoTetsuzukiSyuryo);
                return _doTetsuzukiSyuryo;
            }
        }

        void OnDoTetsuzukiSyuryo(object par)
        {
            try
            {
                Anken.DoTetsuzukiSyuryo();
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility TetsuzukiSyuryoVisibility
        {
            get
            {
                var dtInfo = DaihyoTetsuzukiInfo.Get(Anken.TetsuzukiID);
                if (!dtInfo.HasKobunsho)
                    if (Anken.ShoriJokyo < 50
                        && Anken.ShoriJokyo != 33)
                        return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        RelayCommand _doChushiKyaka;

        public ICommand DoChushiKyaka
        {
            get
            {
                if (_doChushiKyaka == null)
                    _doChushiKyaka = new RelayCommand(this.OnDoChushiKyaka);
                return _doChushiKyaka;
            }
        }

        void OnDoChushiKyaka(object par)
        {
            try
            {
                // DoChushiKyaka has no Visibility property in this class.
                Anken.DoChushiKyaka();
                _editWin.Close();
            }
            catch
            {
            }
        }

        RelayCommand _doTorisageTotatsu;

        public ICommand DoTorisageTotatsu
        {
            get
            {
                if (_doTorisageTotatsu == null)
                    _doTorisageTotatsu = new RelayCommand(this.OnDoTorisageTotatsu);
                return _doTorisageTotatsu;
            }
        }

        void OnDoTorisageTotatsu(object par)
        {
            try
            {
                // Both Torisage commands call DoTorisage; this one passes false and TorisageKanryo
                // passes true.
                Anken.DoTorisage(false);
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility TorisageTotatsuVisibility
        {
            get
            {
                var pkgRule = Anken.PackageRule;
                // Needs a Withdraw rule in PackageRule with CheckOn set; PackageRule itself is
                // read without a null check.
                if (pkgRule.Withdraw != null && pkgRule.Withdraw.CheckOn)
                    if (Anken.ShoriJokyo != 33)
                        return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        RelayCommand _doTorisageKanryo;

        public ICommand DoTorisageKanryo
        {
            get
            {
                if (_doTorisageKanryo == null)
                    _doTorisageKanryo = new RelayCommand(this.OnDoTorisageKanryo);
                return _doTorisageKanryo;
            }
        }

        void OnDoTorisageKanryo(object par)
        {
            try
            {
                Anken.DoTorisage(true);
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility TorisageKanryoVisibility
        {
            get
            {
                var pkgRule = Anken.PackageRule;
                // Same rule as TorisageTotatsu but without the 33 check, so at ShoriJokyo 33 only
                // this Torisage button shows.
                if (pkgRule.Withdraw != null && pkgRule.Withdraw.CheckOn)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        //--------------------
        //執行

        RelayCommand _doShikkou;

        public ICommand DoShikkou
        {
            get
            {
                if (_doShikkou == null)
                    _doShikkou = new RelayCommand(this.OnDoShikkou);
                return _doShikkou;
            }
        }

        void OnDoShikkou(object par)
        {
            try
            {
                Anken.DoShikkou();
                _editWin.Close();
            }
            catch
            {
            }
        }

        public Visibility ShikkouVisibility
        {
            get
            {
                var dtInfo = DaihyoTetsuzukiInfo.Get(Anken.TetsuzukiID);
                if (dtInfo.GyomuKubun == ShinseiGyomuKubun.Fudosan)
                {
                    // Inclusive range for Fudosan procedures. Example: 31 and 42 show the button
                    // and 43 hides it. Unlike most of the buttons above, status 33 is not excluded
                    // here.
                    if (Anken.ShoriJokyo <= 42
                        && Anken.ShoriJokyo >= 31)
                        return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        //--------------------
        //お知らせ

        RelayCommand _addOshirase;

        public ICommand AddOshirase
        {
            get
            {
                if (_addOshirase == null)
                    _addOshirase = new RelayCommand(this.OnAddOshirase);
                return _addOshirase;
            }
        }

        void OnAddOshirase(object par)
        {
            try
            {
                var win = new WPOshiraseWindow();
                win.Owner = Application.Current.MainWindow;
                // The Hosei checkbox starts hidden and is shown only when the conditions below
                // hold.
                win.HoseiOshirase.Visibility = Visibility.Collapsed;

                if (Anken.ShoriJokyo > 30)
                {//処理結果通知発行後
                    var pkgRule = Anken.PackageRule;
                    // The checkbox needs ShoriJokyo above 30 and a Correct rule with CheckOn set.
                    if (pkgRule.Correct != null && pkgRule.Correct.CheckOn)
                    {
                        win.HoseiOshirase.Visibility = Visibility.Visible;
                    }
                }

                if (win.ShowDialog() == true)
                {
                    // The type stays 1 unless the checkbox was visible and checked, which gives 2.
                    // A hidden checkbox's state is never read.
                    int oshiraseType = 1;
                    if (win.HoseiOshirase.Visibility == Visibility.Visible)
                    {
                        if (win.HoseiOshirase.IsChecked.HasValue)
                        {
                            if (win.HoseiOshirase.IsChecked.Value)
                                oshiraseType = 2;
                        }
                    }

                    // Passes the text of the Naiyou and TempuFile fields from the dialog as
                    // entered. Nothing happens if the dialog returns false or null.
                    Anken.PublishOshirase(oshiraseType, win.Naiyou.Text, win.TempuFile.Text);
                    _editWin.Close();
                }
            }
            catch (Exception e)
            {
                Log.Write(e);
            }
        }

        //--------------------
        //納付情報

        RelayCommand _addNofuJoho;

        public ICommand AddNofuJoho
        {
            get
            {
                if (_addNofuJoho == null)
                    _addNofuJoho = new RelayCommand(OnAddNofuJoho);
                return _addNofuJoho;
            }
        }

        void OnAddNofuJoho(object par)
        {
            try
            {
                // Calls PublishAddNofuJoho with a fixed argument of 5000 and then closes the edit
                // dialog.
                Anken.PublishAddNofuJoho(5000);
                _editWin.Close();
            }
            catch (Exception e)
            {
                Log.Write(e);
            }
        }
    }
}
