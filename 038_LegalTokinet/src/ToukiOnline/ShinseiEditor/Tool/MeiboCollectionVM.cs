/*
 * Holds the MeiboVM rows for a selection tool; Items returns the one live collection, so each Add
 * is announced at once to any view bound to it.
 */
using System.Collections.ObjectModel;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// 名簿の一覧（選択結果は SelectedItems）
    /// </summary>
    public class MeiboCollectionVM : BaseCollectionVM
    {
        private ObservableCollection<MeiboVM> items = new ObservableCollection<MeiboVM>();

        public ObservableCollection<MeiboVM> Items
        {
            get { return this.items; }
        }

        public void Add(MeiboVM item)
        {
            this.items.Add(item);
        }
    }
}
