// Stand-in for the WPF Toolkit's DataGridColumn: the base of the toolkit's columns, on the
// framework's DataGridColumn.
namespace Microsoft.Windows.Controls
{
    public abstract class DataGridColumn : System.Windows.Controls.DataGridColumn
    {
    }
}
