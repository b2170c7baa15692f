/*
 * A user control that only loads its layout.
 */
using System.Windows.Controls;

namespace JalsaLia.UI.Core.Controls
{
    public partial class OneLineSearch : UserControl
    {
        public OneLineSearch()
        {
            InitializeComponent();
        }
    }
}
