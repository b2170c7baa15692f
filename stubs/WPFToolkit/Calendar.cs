// Stand-in for the WPF Toolkit's Calendar: the framework's Calendar.
namespace Microsoft.Windows.Controls
{
    public class Calendar : System.Windows.Controls.Calendar
    {
    }
}
