/*
 * Shows progress while a ShinseiAnkenJokyoShokaiEngine runs its query. SetEngine subscribes to the
 * engine's StatusChanged event, and each event is moved onto the UI thread, where the request's
 * ShinseiBango becomes StatusText. The setter raises change notifications for both StatusText and
 * the derived WindowTitle so that bindings refresh. ShowModalCoDialog hands the same engine to
 * ShokaiUnExistVM and opens its dialog only when IsExist is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Legal.G2Bridge.LTokinetShoriJokyo.UI;
using System.ComponentModel;

namespace Legal.G2Bridge.LTokinetShoriJokyo.UI
{
    /// <summary>
    /// ShokaiProgressWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ShokaiProgressWindow : Window, INotifyPropertyChanged
    {
        private ShinseiAnkenJokyoShokaiEngine _engine = null;
        private string _stext = string.Empty;
        public ShokaiProgressWindow()
        {
            InitializeComponent();
            // Binding paths in the XAML resolve against this window, so its own properties are the
            // binding source.
            DataContext = this;
        }

        public void SetEngine(ShinseiAnkenJokyoShokaiEngine engine)
        {
            _engine = engine;
            // A null engine is stored but not subscribed, so no status updates arrive.
            if (_engine != null)
            {
                _engine.StatusChanged += _engine_StatusChanged;
            }
        }

        private void _engine_StatusChanged(object sender, Legal.FENROBEX.Tokinet.WSClient.Extension.ShoriJokyoShokaiRequestStatusChangeEnventArgs e)
        {
            // Invoke runs the update synchronously on the window's dispatcher, so the raising
            // thread waits until StatusText is set.
            this.Dispatcher.Invoke(new Action<Legal.FENROBEX.Tokinet.WSClient.Extension.ShoriJokyoShokaiRequestStatusChangeEnventArgs>(OnRequestStatusChange), e);
        }

        private void OnRequestStatusChange(Legal.FENROBEX.Tokinet.WSClient.Extension.ShoriJokyoShokaiRequestStatusChangeEnventArgs e)
        {
            if (e!=null)
            {
                this.StatusText = e.Request.ShinseiBango;
            }
        }

        public string StatusText
        {
            get
            {
                return _stext; 
            }
            set
            {
                // Setting an equal value, including null over null, raises no notifications.
                if (!string.Equals(_stext, value))
                {
                    _stext = value;
                    OnBindPropertyChanged("StatusText");
                    // WindowTitle is computed from StatusText, so it must be notified too. For
                    // example, "123" yields "処理状況照会中…123".
                    OnBindPropertyChanged("WindowTitle");
                }
            }
        }

        public string WindowTitle
        {
            get { return "処理状況照会中…" + StatusText; }
        }

        protected virtual void OnBindPropertyChanged(string propertyName)
        {
            // Reading the event into a local keeps a handler removed after the null check from
            // causing a null call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
         
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 申請情報が存在しませんパーツを表示
        /// </summary>
        public void ShowModalCoDialog()
        {
            // _engine is passed as stored, which is null if SetEngine was never called.
            var vm = new ShokaiUnExistVM(_engine);
            if (vm.IsExist)
            {
                var win = vm.GetDialog();
                win.ShowDialog();
            }

        }
    }
}
