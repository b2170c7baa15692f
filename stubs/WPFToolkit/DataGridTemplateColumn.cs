// Stand-in for the WPF Toolkit's DataGridTemplateColumn: shows each row's item through
// CellTemplate.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Microsoft.Windows.Controls
{
    public class DataGridTemplateColumn : DataGridColumn
    {
        public DataTemplate CellTemplate { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            ContentPresenter presenter = new ContentPresenter();
            presenter.ContentTemplate = CellTemplate;
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding());
            return presenter;
        }

        /// <summary>
        /// Unlike the toolkit, this stub has no CellEditingTemplate: editing reuses CellTemplate.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return GenerateElement(cell, dataItem);
        }
    }
}
