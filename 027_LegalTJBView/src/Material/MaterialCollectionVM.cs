using System;
using System.Collections.ObjectModel;
using System.IO;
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

        private Ltkb.ToukiJouhouBox _box;
        private ObservableCollection<MaterialVM> _items = new ObservableCollection<MaterialVM>();

        public MaterialCollectionVM(Ltkb.ToukiJouhouBox box)
        {
            _box = box;
            foreach (Ltkb.ToukiJouhouMaterial material in box.Materials)
            {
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
            if (att != null && string.Equals(Path.GetExtension(att.FileID), ".pdf", StringComparison.OrdinalIgnoreCase))
            {
                vm = new MaterialPDFVM(_box);
            }
            else
            {
                vm = new MaterialVM(_box);
            }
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
                SelectedItem = Add(_box.Materials.ImportNewUserContentsFile(file));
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
                if (vm.IsToukiJouhou && (last == null || vm.Contents.Created > last.Contents.Created))
                {
                    last = vm;
                }
            }
            return last;
        }
    }
}
