/*
 * Code-behind for the rights-holder editor window; its DataContext is set to a KenrisyaCtxVM by
 * LTSKenrisyaAppCtx.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Kenrisya.UI
{
    /// <summary>
    /// TodokedeEditorWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class TodokedeEditorWindow : Window
    {
        /// <summary>
        /// ctor
        /// </summary>
        public TodokedeEditorWindow()
        {
            InitializeComponent();
        }
    }
}
