/*
 * Holds the BukkenVM rows for a selection tool; Items returns the one live collection, so each Add
 * is announced at once to any view bound to it.
 */
using System.Collections.ObjectModel;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// 物件の一覧（選択結果は SelectedItems）
    /// </summary>
    public class BukkenCollectionVM : BaseCollectionVM
    {
        private ObservableCollection<BukkenVM> items = new ObservableCollection<BukkenVM>();

        public ObservableCollection<BukkenVM> Items
        {
            get { return this.items; }
        }

        public void Add(BukkenVM item)
        {
            this.items.Add(item);
        }
    }
}
