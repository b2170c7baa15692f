/*
 * Main window that builds three DragDockPanels: case management, applicant registration and
 * received messages. It exposes them through Panels for the XAML, bound via DataContext. The first
 * panel added starts maximized.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Blacklight.Controls;

namespace Legal.FENROBEX.Tokinet.TestServer.UI
{
    /// <summary>
    /// TokinetServerMainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class TokinetServerMainWindow : Window
    {
        /// <summary>
        /// Margin in WPF device-independent units, applied on all four sides of each panel.
        /// </summary>
        private const double THICK_VAL = 15;

        public TokinetServerMainWindow()
        {
            InitializeComponent();
            this.DataContext = this;
            InitPanelItems();
        }

        ObservableCollection<DragDockPanel> panels = new ObservableCollection<DragDockPanel>();

        public ObservableCollection<DragDockPanel> Panels
        {
            get
            {
                return panels;
            }
        }

        private void InitPanelItems()
        {
            AddPanelContent("仕掛り案件管理", new WPAnkenManageView());
            AddPanelContent("申請者登録情報", new ShinseishaRegistryView());
            AddPanelContent("受信メッセージ", new WSReceivedMsgView());
            // Index 0 is the first panel added, the case management view. ShowPanelMaximize
            // ignores an index past the end.
            ShowPanelMaximize(0);
        }

        private void AddPanelContent(string title, object content)
        {
            DragDockPanel ddp = new DragDockPanel();
            ddp.Margin = new Thickness(THICK_VAL);
            ddp.Header = title;
            ddp.Content = content;
            panels.Add(ddp);
        }

        private void ShowPanelMaximize(int idx)
        {
            if (panels.Count > idx)
            {
                panels[idx].Maximize();
            }
        }
    }
}
