namespace JalsaLia.UI.Core.Controls
{
    /// <summary>
    /// データグリッドのエクスポート対象情報。DataGridExportHelperが対象のグリッドを結び付ける
    /// </summary>
    public class DataGridExportContents
    {
        /// <summary>
        /// エクスポート対象のデータグリッド
        /// </summary>
        public Microsoft.Windows.Controls.DataGrid TargetDataGrid { get; set; }
    }
}
