// Stand-in for the WPF Toolkit's DataGridSelectionMode.
namespace Microsoft.Windows.Controls
{
    public enum DataGridSelectionMode
    {
        Single,
        Extended
    }
}
