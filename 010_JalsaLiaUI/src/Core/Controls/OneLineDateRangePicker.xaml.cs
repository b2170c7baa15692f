/*
 * Hosts a date-range layout and lets callers show or hide its RangedCheckBox through a plain
 * property.
 */
using System.Windows.Controls;
using System.Windows;
using Microsoft.Win32;

namespace JalsaLia.UI.Core.Controls
{
    public partial class OneLineDateRangePicker : UserControl
    {
        public OneLineDateRangePicker()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Not a dependency property, so it cannot be bound or styled.
        /// </summary>
        public System.Windows.Visibility RangedCheckBoxVisibility
        {
            set { this.RangedCheckBox.Visibility = value; }
            get { return this.RangedCheckBox.Visibility; }
        }
    }

}
