/*
 * Hosts the three application lists as tabs in one window. The caller can attach it to a native
 * parent window. Each list restores and stores its column settings in its own child element of a
 * shared XML root. On Loaded, the view model's opening action decides which tab is shown.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Xml.Linq;
using Legal.Tokinet.OnlineShinsei.Shinsei;

namespace Legal.Tokinet.OnlineShinsei.UI
{
    /// <summary>
    /// OLShinseiIchiranDlg.xaml の相互作用ロジック（乙号・供託・S抗弾の申請一覧）
    /// </summary>
    public partial class OLShinseiIchiranDlg : Window
    {
        public OLShinseiIchiranDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 呼び出し元のウィンドウを親にします（0 なら親なし）。
        /// </summary>
        public void SetOwner(IntPtr hwnd)
        {
            // A zero handle leaves the window without an owner instead of assigning one.
            if (hwnd != IntPtr.Zero)
            {
                new WindowInteropHelper(this).Owner = hwnd;
            }
        }

        /// <summary>
        /// 保存された一覧ごとの列情報を読み込みます（OtsugouInfo、KyoutakuInfo、SKoukenInfo）。
        /// </summary>
        public void LoadInfo(XElement root)
        {
            // A null root skips loading, so every list keeps its defaults; a missing child element
            // is passed on to the list as null.
            if (root == null)
            {
                return;
            }
            this.otsugouList.LoadInfo(root.Element("OtsugouInfo"));
            this.kyoutakuList.LoadInfo(root.Element("KyoutakuInfo"));
            this.skoukenList.LoadInfo(root.Element("SKoukenInfo"));
        }

        /// <summary>
        /// 一覧ごとの絞り込みと列情報を保存します。
        /// </summary>
        public void SaveInfo(XElement root)
        {
            // One element is always added per list, even when a list has nothing to store, so
            // these names must match the ones LoadInfo reads.
            XElement otsugou = new XElement("OtsugouInfo");
            XElement kyoutaku = new XElement("KyoutakuInfo");
            XElement skouken = new XElement("SKoukenInfo");
            this.otsugouList.SaveInfo(otsugou);
            this.kyoutakuList.SaveInfo(kyoutaku);
            this.skoukenList.SaveInfo(skouken);
            root.Add(otsugou, kyoutaku, skouken);
        }

        /// <summary>
        /// 起動時の指定（補正・取下げ）を実行し、その種別の一覧を開きます。
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Without the expected view model the opening action is never run and the tab
            // selection is left as it is.
            OLShinseiIchiransVM vm = this.DataContext as OLShinseiIchiransVM;
            if (vm == null)
            {
                return;
            }
            // Any returned type not listed here leaves the selected tab unchanged.
            switch (vm.DoOpeningAction())
            {
                case OLShinseiType.Otsugou:
                    this.tabs.SelectedIndex = 0;
                    break;
                case OLShinseiType.Kyoutaku:
                    this.tabs.SelectedIndex = 1;
                    break;
                case OLShinseiType.SKouken:
                    this.tabs.SelectedIndex = 2;
                    break;
            }
        }
    }
}
