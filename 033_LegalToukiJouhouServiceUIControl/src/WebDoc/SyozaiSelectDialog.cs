/*
 * Shows candidate place names in a modal dialog and hands back the chosen one through SyozaiItem.
 * Candidates appear in list order with the first one preselected. OK copies the item at the
 * selected index, and closing with OK while nothing is selected is blocked with a message. Cancel
 * leaves SyozaiItem null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    public partial class SyozaiSelectDialog : Form
    {
        List<SyozaiItem> _cands;

        public SyozaiSelectDialog(
            List<SyozaiItem> cands, string code)
        {
            InitializeComponent();

            if (!String.IsNullOrEmpty(code))
            {
                msgLbl.Text += "(code：" + code + ")";
            }
            
            this.SyozaiItem = null;

            this.timList.Items.Clear();

            // With null or empty cands, _cands stays null and the list stays empty, so OK never
            // indexes it.
            if (cands != null && cands.Count > 0)
            {
                _cands = cands;

                foreach (SyozaiItem tim in cands)
                {
                    // List indexes match cands indexes, and btmOK_Click relies on this to map the
                    // selection back to an item.
                    timList.Items.Add(tim.TJSCharStringValue.ToString());
                }

                timList.SelectedIndex = 0;
            }
        }

        public SyozaiItem SyozaiItem { get; private set; }

        private void btmOK_Click(object sender, EventArgs e)
        {
            if (timList.SelectedIndex >= 0)
                SyozaiItem = _cands[timList.SelectedIndex];
        }

        private void SyozaiSelectDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK && timList.SelectedIndex < 0)
            {
                MessageBox.Show("地名を選択してください。", "地名選択", MessageBoxButtons.OK);
                e.Cancel = true;
            }
        }
     }
}
