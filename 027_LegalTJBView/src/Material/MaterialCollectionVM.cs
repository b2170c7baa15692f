/*
 * Keeps one view model per box material, in box order, along with the current selection. Add picks
 * a PDF view model when the main attachment's file ID ends in .pdf in any letter case, and
 * registers each item as a child. The diff command lists the full-record entries and lets the user
 * tick two. It then orders them by creation time and opens a side-by-side view on freshly built
 * documents.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using Legal.TJBView.Material.View;
using Legal.ToukiJouhouService.UI.Controls.Toukibo;
using Ltkb = Legal.ToukiJouhouBox;

namespace Legal.TJBView.Material
{
    /// <summary>
    /// 登記情報BOXの関連資料のコレクションのビューモデル
    /// </summary>
    public class MaterialCollectionVM : BaseDataVM
    {
        /// <summary>
        /// 全部事項の登記情報の資料種類
        /// </summary>
        internal const string CT_TJSZenbujikou = "TJS/Zenbujikou";

        /// <summary>
        /// The same box is handed to every item view model, and imported files are added to it.
        /// </summary>
        private Ltkb.ToukiJouhouBox _box;
        private ObservableCollection<MaterialVM> _items = new ObservableCollection<MaterialVM>();

        public MaterialCollectionVM(Ltkb.ToukiJouhouBox box)
        {
            _box = box;
            foreach (Ltkb.ToukiJouhouMaterial material in box.Materials)
            {
                // Going through Add gives loaded materials the same view-model choice and child
                // registration as imported ones.
                Add(material);
            }
        }

        /// <summary>
        /// 資料
        /// </summary>
        public ObservableCollection<MaterialVM> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// 選択中の資料
        /// </summary>
        private MaterialVM _selectedItem;
        public MaterialVM SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        private MaterialVM Add(Ltkb.ToukiJouhouMaterial material)
        {
            MaterialVM vm;
            Ltkb.ToukiJouhouAttachment att = material.GetMainAttachment();
            // For example, a file ID of "a.PDF" gives a MaterialPDFVM, while "a.html" or a missing
            // attachment gives a plain MaterialVM.
            if (att != null && string.Equals(Path.GetExtension(att.FileID), ".pdf", StringComparison.OrdinalIgnoreCase))
            {
                vm = new MaterialPDFVM(_box);
            }
            else
            {
                vm = new MaterialVM(_box);
            }
            // The constructors take only the box, so the material is assigned here, before the
            // item is added and registered.
            vm.Contents = material;
            _items.Add(vm);
            AddChild(vm);
            return vm;
        }

        /// <summary>
        /// ファイルを資料として登記情報BOXに取り込む。読み取り専用のときは取り込まない。
        /// 取り込んだ最後の資料を選択する。
        /// </summary>
        /// <param name="files">取り込むファイル</param>
        public void ImportFiles(string[] files)
        {
            if (IsReadOnly || files == null) return;
            foreach (string file in files)
            {
                if (!File.Exists(file)) continue;
                // Each import sets SelectedItem, so after several files the last existing one
                // stays selected; paths that do not exist are skipped without an error.
                SelectedItem = Add(_box.Materials.ImportNewUserContentsFile(file));
            }
        }

        /// <summary>
        /// 名前がnameの資料を選ぶ（同じ名前が複数あるときは最後のもの）。ないときは選択を変えない。
        /// </summary>
        public void Select(string name)
        {
            foreach (MaterialVM vm in _items)
            {
                // The loop does not stop at a match, which is why the last item with the name
                // wins; an empty or null name never matches.
                if (!string.IsNullOrEmpty(name) && vm.Name == name) SelectedItem = vm;
            }
        }

        /// <summary>
        /// 作成日時が最も新しい全部事項の登記情報。ないときはnull。
        /// </summary>
        public MaterialVM GetLastToukiJouhouMaterial()
        {
            MaterialVM last = null;
            foreach (MaterialVM vm in _items)
            {
                // The strict comparison keeps the earlier item when two items have the same
                // Created time.
                if (vm.IsToukiJouhou && (last == null || vm.Contents.Created > last.Contents.Created))
                {
                    last = vm;
                }
            }
            return last;
        }

        /// <summary>
        /// 全部事項の登記情報を二つ選んで、新しい方と古い方を並べて見比べる
        /// </summary>
        private ICommand _diffCmd;
        public ICommand DiffCommand
        {
            get
            {
                if (_diffCmd == null)
                {
                    _diffCmd = new RelayCommand(OnDiff);
                }
                return _diffCmd;
            }
        }

        private void OnDiff(object parameter)
        {
            DiffSelectVM select = new DiffSelectVM();
            foreach (MaterialVM vm in _items)
            {
                if (vm.IsToukiJouhou) select.Items.Add(new DiffSelectItemVM(vm));
            }
            DiffSelectDialog dialog = new DiffSelectDialog();
            dialog.Owner = Application.Current.MainWindow;
            dialog.DataContext = select;
            // If the picker is cancelled or closed, the command ends without showing anything.
            if (dialog.ShowDialog() != true) return;
            if (!select.Check())
            {
                MessageBox.Show("比較する登記情報を二つ選んでください。", "比較");
                return;
            }
            DiffSelectItemVM[] pair = select.GetSelectedItems();
            // The two picks are reordered by Created so that the newer one always goes into
            // NewFlow; when the times are equal, the first pick is treated as the newer one.
            MaterialVM newer = pair[0].Material;
            MaterialVM older = pair[1].Material;
            if (newer.Contents.Created < older.Contents.Created)
            {
                newer = pair[1].Material;
                older = pair[0].Material;
            }
            // 表示中の資料の文書は別のビューアに置けないので、比較用に作り直す
            ToukiboFlowDocumentCreator creator = new ToukiboFlowDocumentCreator();
            DiffViewDialog view = new DiffViewDialog();
            view.Owner = Application.Current.MainWindow;
            view.DataContext = new DiffVM(creator.Create(newer.Contents), creator.Create(older.Contents));
            view.ShowDialog();
        }
    }
}
