// Stand-in for the WPF Toolkit's DatePicker: the framework's DatePicker, whose watermark text
// comes from the toolkit's string table (SR) where that table has one.
using System.Reflection;
using System.Windows.Controls;

namespace Microsoft.Windows.Controls
{
    public class DatePicker : System.Windows.Controls.DatePicker
    {
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            SetWatermark();
        }

        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            SetWatermark();
        }

        private void SetWatermark()
        {
            string text = SR.Get("DatePicker_WatermarkText");
            object textBox = GetTemplateChild("PART_TextBox");
            // The framework keeps the watermark in a non-public property of its text box.
            PropertyInfo watermark = textBox == null ? null
                : textBox.GetType().GetProperty("Watermark", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (text != null && watermark != null)
            {
                watermark.SetValue(textBox, text, null);
            }
        }
    }
}
