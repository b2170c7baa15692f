// Stand-in for Blacklight's DragDockPanelHost: an ItemsControl of DragDockPanels, laid out by
// DragDockLayoutPanel.
using System.Windows;
using System.Windows.Controls;

namespace Blacklight.Controls
{
    public class DragDockPanelHost : ItemsControl
    {
        static DragDockPanelHost()
        {
            ItemsPanelProperty.OverrideMetadata(typeof(DragDockPanelHost),
                new FrameworkPropertyMetadata(new ItemsPanelTemplate(new FrameworkElementFactory(typeof(DragDockLayoutPanel)))));
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is DragDockPanel;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DragDockPanel();
        }
    }
}
