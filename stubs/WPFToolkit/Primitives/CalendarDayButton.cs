// Stand-in for the WPF Toolkit's CalendarDayButton. The framework's CalendarDayButton is sealed,
// so this is a Button, and IsSelectedProperty is the framework day button's own property.
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Windows.Controls.Primitives
{
    public sealed class CalendarDayButton : Button
    {
        public static readonly DependencyProperty IsSelectedProperty =
            System.Windows.Controls.Primitives.CalendarDayButton.IsSelectedProperty;
    }
}
