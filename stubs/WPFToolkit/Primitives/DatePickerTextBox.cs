// Stand-in for the WPF Toolkit's DatePickerTextBox. The framework's DatePickerTextBox is sealed,
// so this is a TextBox.
using System.Windows.Controls;

namespace Microsoft.Windows.Controls.Primitives
{
    public sealed class DatePickerTextBox : TextBox
    {
    }
}
