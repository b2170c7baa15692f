// Stand-in for the WPF Toolkit's DataGridTextColumn: shows the bound value in a TextBlock and
// edits it in a TextBox.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Microsoft.Windows.Controls
{
    public class DataGridTextColumn : DataGridColumn
    {
        private BindingBase _binding;

        /// <summary>
        /// The binding to the cell's value; its path also becomes the column's sort path when none
        /// is set.
        /// </summary>
        public BindingBase Binding
        {
            get { return _binding; }
            set
            {
                _binding = value;
                Binding binding = value as Binding;
                if (string.IsNullOrEmpty(SortMemberPath) && binding != null && binding.Path != null)
                {
                    SortMemberPath = binding.Path.Path;
                }
            }
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            TextBlock textBlock = new TextBlock();
            if (_binding != null)
            {
                textBlock.SetBinding(TextBlock.TextProperty, _binding);
            }
            return textBlock;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            TextBox textBox = new TextBox();
            if (_binding != null)
            {
                textBox.SetBinding(TextBox.TextProperty, _binding);
            }
            return textBox;
        }
    }
}
