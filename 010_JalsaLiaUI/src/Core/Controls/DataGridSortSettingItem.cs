namespace JalsaLia.UI.Core.Controls
{
    /// <summary>
    /// DataGridのソート設定を保持する情報です
    /// </summary>
    public class DataGridSortSettingItem
    {
        /// <summary>
        /// カラムの表示名
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// ソート順(昇順、降順、なし)
        /// </summary>
        public SortOrder SortOrder { get; set; }
    }
}
