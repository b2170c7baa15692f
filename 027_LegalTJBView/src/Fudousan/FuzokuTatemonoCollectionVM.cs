/*
 * Wraps a TkrFuzokuTatemonoCollection for binding: the constructor keeps the collection it is
 * given, and Collection returns that same reference with no copy and no null check.
 */
using Legal.ToukiJouhouBox.Bukken;

namespace Legal.TJBView.Fudousan
{
    /// <summary>
    /// 附属建物の一覧のビューモデル
    /// </summary>
    public class FuzokuTatemonoCollectionVM : BaseDataVM
    {
        public FuzokuTatemonoCollectionVM(TkrFuzokuTatemonoCollection collection)
        {
            this.Collection = collection;
        }

        /// <summary>
        /// 附属建物
        /// </summary>
        public TkrFuzokuTatemonoCollection Collection { get; private set; }
    }
}
