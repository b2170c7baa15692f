/*
 * Attaches a DataGridExportContents object to an element. When that element is a
 * Microsoft.Windows.Controls.DataGrid, the object's TargetDataGrid is pointed at the grid. The
 * first read creates and stores a new contents object, and storing it runs the change handler, so
 * a plain get is enough to link a grid.
 */
using System.Windows;

namespace JalsaLia.UI.Core.Controls
{
    /// <summary>
    /// データグリッドのエクスポートを支援するヘルパークラス
    /// </summary>
    public static class DataGridExportHelper
    {
        /// <summary>
        /// エクスポート対象情報を読み書きします
        /// </summary>
        public static readonly DependencyProperty ExportContentsProperty =
            DependencyProperty.RegisterAttached("ExportContents", typeof(DataGridExportContents), typeof(DataGridExportHelper), 
            new PropertyMetadata(null, OnExportContentsChanged));

        /// <summary>
        /// エクスポート対象情報を取得します
        /// </summary>
        public static DataGridExportContents GetExportContents(DependencyObject dpo)
        {
            DataGridExportContents ec = (DataGridExportContents)dpo.GetValue(ExportContentsProperty);
            if (ec == null)
            {
                ec = new DataGridExportContents();
                // Storing the new object raises OnExportContentsChanged, which links it to this
                // element if the element is a grid.
                dpo.SetValue(ExportContentsProperty, ec);
            }
            return ec;
        }

        /// <summary>
        /// エクスポート対象情報を設定します
        /// </summary>
        public static void SetExportContents(DependencyObject dpo, DataGridExportContents value)
        {
            dpo.SetValue(ExportContentsProperty, value);
        }

        /// <summary>
        /// エグスポート対象情報が更新された時のハンドラです
        /// </summary>
        private static void OnExportContentsChanged(DependencyObject dpo, DependencyPropertyChangedEventArgs e)
        {
            DataGridExportContents ec = (DataGridExportContents)e.NewValue;
            // Clearing the value does nothing here, so a previously attached object keeps its
            // TargetDataGrid.
            if (ec == null) return;

            // Other element types can hold the property, but their contents object is never
            // linked.
            if (!(dpo is Microsoft.Windows.Controls.DataGrid)) return;
            Microsoft.Windows.Controls.DataGrid grid = (Microsoft.Windows.Controls.DataGrid)dpo;

            ec.TargetDataGrid = grid;
        }
    }
}
