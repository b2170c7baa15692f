/*
 * Wraps one box material for display. Name and the export file name are derived from Contents. The
 * flow-document view model and the rename command are created on first read and cached. Renaming
 * writes the new name into the material and notifies both derived properties.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using Legal.TJBView.Material.View;
using Ltkb = Legal.ToukiJouhouBox;

namespace Legal.TJBView.Material
{
    /// <summary>
    /// 登記情報BOXの資料一件のビューモデル
    /// </summary>
    public class MaterialVM : BaseDataVM
    {
        private Ltkb.ToukiJouhouBox _box;
        private FenrobexFlowDocumentVM _flowDoc;
        private ICommand _renameCmd;

        public MaterialVM(Ltkb.ToukiJouhouBox box)
        {
            _box = box;
        }

        /// <summary>
        /// 資料
        /// </summary>
        public Ltkb.ToukiJouhouMaterial Contents { get; set; }

        /// <summary>
        /// 資料名
        /// </summary>
        public string Name
        {
            // Returns an empty string rather than null while no material is set.
            get { return (Contents != null) ? Contents.Name : string.Empty; }
        }

        /// <summary>
        /// 書き出すときのファイル名（資料名、ファイル名に使えない文字は「_」）
        /// </summary>
        public string ExportFileName
        {
            get
            {
                string name = Name;
                // Falls back to the material ID when the name is empty; with no material the
                // result stays empty. For example, "a/b:c" becomes "a_b_c".
                if (string.IsNullOrEmpty(name) && Contents != null) name = Contents.MaterialID;
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    name = name.Replace(c, '_');
                }
                return name;
            }
        }

        /// <summary>
        /// 全部事項の登記情報か
        /// </summary>
        public bool IsToukiJouhou
        {
            // Uses ordinal string equality against the constant defined in MaterialCollectionVM.
            get { return Contents != null && Contents.ContentType == MaterialCollectionVM.CT_TJSZenbujikou; }
        }

        /// <summary>
        /// 登記情報の閲覧・印刷（初回アクセスで作る）
        /// </summary>
        public FenrobexFlowDocumentVM FlowDoc
        {
            get
            {
                if (_flowDoc == null)
                {
                    // The view model receives this item and is built only once, then reused on
                    // every later read.
                    _flowDoc = new FenrobexFlowDocumentVM(this);
                }
                return _flowDoc;
            }
        }

        /// <summary>
        /// 資料名を変える（読み取り専用のときは何もしない）
        /// </summary>
        public ICommand RenameCommand
        {
            get
            {
                if (_renameCmd == null)
                {
                    _renameCmd = new RelayCommand(OnRename);
                }
                return _renameCmd;
            }
        }

        private void OnRename(object parameter)
        {
            if (IsReadOnly || Contents == null) return;
            MaterialNameDialog dialog = new MaterialNameDialog();
            dialog.Owner = Application.Current.MainWindow;
            dialog.Data = Contents.Name;
            // A cancelled dialog or an empty entry leaves the name unchanged.
            if (dialog.ShowDialog() == true && !string.IsNullOrEmpty(dialog.Data))
            {
                Contents.Name = dialog.Data;
                // ExportFileName is notified as well because it is derived from Name.
                OnPropertyChanged("Name");
                OnPropertyChanged("ExportFileName");
            }
        }
    }
}
