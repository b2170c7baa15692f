// Stand-in for the layout of Blacklight's DragDockPanelHost: with a maximized panel, that panel
// takes the left three quarters and the others are stacked in the right quarter; without one,
// the panels share the area in an even grid.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Blacklight.Controls
{
    internal class DragDockLayoutPanel : Panel
    {
        private const double MaximizedShare = 0.75;

        protected override Size MeasureOverride(Size availableSize)
        {
            Size size = new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
            Rect[] cells = Layout(size);
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                InternalChildren[i].Measure(cells[i].Size);
            }
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Rect[] cells = Layout(finalSize);
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                InternalChildren[i].Arrange(cells[i]);
            }
            return finalSize;
        }

        private Rect[] Layout(Size size)
        {
            int count = InternalChildren.Count;
            Rect[] cells = new Rect[count];
            if (count == 0)
            {
                return cells;
            }
            int maximized = -1;
            for (int i = 0; i < count; i++)
            {
                DragDockPanel panel = InternalChildren[i] as DragDockPanel;
                if (panel != null && panel.IsMaximized)
                {
                    maximized = i;
                }
            }
            if (maximized >= 0 && count > 1)
            {
                double mainWidth = size.Width * MaximizedShare;
                double sideHeight = size.Height / (count - 1);
                int row = 0;
                for (int i = 0; i < count; i++)
                {
                    cells[i] = (i == maximized)
                        ? new Rect(0, 0, mainWidth, size.Height)
                        : new Rect(mainWidth, sideHeight * row++, size.Width - mainWidth, sideHeight);
                }
                return cells;
            }
            int columns = (int)Math.Ceiling(Math.Sqrt(count));
            int rows = (int)Math.Ceiling((double)count / columns);
            double width = size.Width / columns;
            double height = size.Height / rows;
            for (int i = 0; i < count; i++)
            {
                cells[i] = new Rect(width * (i % columns), height * (i / columns), width, height);
            }
            return cells;
        }
    }
}
