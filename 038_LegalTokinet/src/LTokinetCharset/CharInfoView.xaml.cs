/*
 * Code-behind for the character information view; it only loads the XAML-defined content and has
 * no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.LTokinetCharset
{
    /// <summary>
    /// CharInfoView.xaml の相互作用ロジック
    /// </summary>
    public partial class CharInfoView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CharInfoView()
        {
            InitializeComponent();
        }
    }
}
