// Stand-in for Blacklight's DragDockPanel: a headed panel of a DragDockPanelHost that can be
// maximized, which puts it in the host's main area.
using System.Windows;
using System.Windows.Controls;

namespace Blacklight.Controls
{
    public class DragDockPanel : HeaderedContentControl
    {
        internal static readonly DependencyProperty IsMaximizedProperty =
            DependencyProperty.Register("IsMaximized", typeof(bool), typeof(DragDockPanel),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsParentMeasure));

        internal bool IsMaximized
        {
            get { return (bool)GetValue(IsMaximizedProperty); }
            set { SetValue(IsMaximizedProperty, value); }
        }

        /// <summary>
        /// Maximizes this panel; another panel of the same host that was maximized is restored.
        /// </summary>
        public void Maximize()
        {
            Panel parent = VisualParent as Panel;
            if (parent != null)
            {
                foreach (UIElement child in parent.Children)
                {
                    DragDockPanel other = child as DragDockPanel;
                    if (other != null && other != this)
                    {
                        other.IsMaximized = false;
                    }
                }
            }
            IsMaximized = true;
        }
    }
}
