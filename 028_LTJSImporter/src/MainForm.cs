/*
 * Runs one import from the form: the click handler copies the two folder fields and the selected
 * box type into a new importer, calls DoImport, and reports either success or the exception
 * message in a message box.
 */
using Legal.ToukiJouhouBox;

using System;
using System.Windows.Forms;

namespace LTJSImporter
{
    /// <summary>
    /// /showform=true の画面。コマンドラインのスイッチは使わず、TJSデータのフォルダ、Boxのフォルダと
    /// Boxの種別を画面で指定して取り込む。
    /// </summary>
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
            // The combo box lists every ToukiJouhouBoxType value, so its SelectedItem can be cast
            // back to that enum in the click handler.
            this.cmbBoxType.DataSource = Enum.GetValues(typeof(ToukiJouhouBoxType));
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                ToukiJouhouBoxTJSImporter i = new ToukiJouhouBoxTJSImporter();
                i.TJSDataDirectory = this.txtTjsDir.Text;
                i.BoxDirectory = this.txtBoxDir.Text;
                i.BoxType = (ToukiJouhouBoxType)this.cmbBoxType.SelectedItem;

                i.DoImport();
                MessageBox.Show("取込が完了しました。");
            }
            catch (Exception ex)
            {
                MessageBox.Show("エラー:" + ex.Message);
            }
        }
    }
}
