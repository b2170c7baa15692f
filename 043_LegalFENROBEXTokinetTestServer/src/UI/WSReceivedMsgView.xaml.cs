/*
 * A user control that lists messages received by the test web server, newest first, and keeps at
 * most MAX_MSG of them. Outside the designer, its constructor subscribes to the server's
 * ReceiveMsg event and makes the control its own DataContext. Each event is moved onto the UI
 * thread, where older entries are trimmed and the new message is inserted at the top.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Legal.FENROBEX.Tokinet.TestServer.WServer;

namespace Legal.FENROBEX.Tokinet.TestServer.UI
{
    /// <summary>
    /// WSReceivedMsgView.xaml の相互作用ロジック
    /// </summary>
    public partial class WSReceivedMsgView : UserControl
    {
        private int MAX_MSG = 200;
        private ObservableCollection<WSReceivedMsg> _msgs = new ObservableCollection<WSReceivedMsg>();

        public WSReceivedMsgView()
        {
            InitializeComponent();

            // In the designer, the control neither subscribes to the server nor sets its
            // DataContext.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            ModelManager.Instance.TokinetWServer.ReceiveMsg += new EventHandler<WSReceivedMsgEventArgs>(TokinetWServer_ReceiveMsg);

            this.DataContext = this;
        }

        void TokinetWServer_ReceiveMsg(object sender, WSReceivedMsgEventArgs e)
        {
            // Invoke blocks the raising thread until the message is in the collection.
            this.Dispatcher.Invoke(new Action<WSReceivedMsg>(OnReceivedMsg), e.ReceivedMsg);
        }

        void OnReceivedMsg(WSReceivedMsg msg)
        {
            // New messages go in at index 0, so the last index holds the oldest one. Example: with
            // 200 entries, index 199 is removed and the count stays 200 after the insert.
            while (_msgs.Count >= MAX_MSG)
            {
                _msgs.RemoveAt(MAX_MSG - 1);
            }

            _msgs.Insert(0, msg);
        }

        public ObservableCollection<WSReceivedMsg> ReceivedMessages
        {
            get
            {
                return _msgs;
            }
        }
    }
}
