/*
 * Lets the user pick one location link item from a list and hands it back to the caller. The
 * caller first calls SetSelectionCtx, which sets the title and prompt for the selection mode and
 * binds the items. The Button or Hyperlink handler then stores the choice and sets DialogResult to
 * true, which closes a modal dialog. Afterwards the caller reads SelectedSyozaiLinkItem.
 */
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Legal.TJSNavigator.UI.Controls.TJSNaviBrowser
{
    public partial class SyozaiItemSelectDialog : Window
    {
        /// <summary>
        /// Stays null until a choice is stored, so the property returns null if the dialog closes
        /// without one.
        /// </summary>
        TJSWdSyozaiLinkItem _selItem = null ;
        public SyozaiItemSelectDialog()
        {
            InitializeComponent();
        }
        public void SetSelectionCtx( ITJSSyozaiSelectionCtx ctx )
        {
            var it = ctx.LinkItems ;
            var mode = ctx.SentakuMode  ;
            // For any mode other than these three, the title and prompt keep their XAML values,
            // but the items are still bound.
            switch( mode )
            {
                case TJWdSyozaiSentakuMode.City:
                    this.Title = "市町村選択" ;
                    this.Comment.Content = "市町村を選択してください" ;
                    break;
                case TJWdSyozaiSentakuMode.Town:
                    this.Title = "町名・大字選択" ;
                    this.Comment.Content = "町名・大字を選択してください" ;
                    break;
                case TJWdSyozaiSentakuMode.Street:
                    this.Title = "丁目・字選択" ;
                    this.Comment.Content = "丁目・字を選択してください" ;
                    break;
            }

            this.SyozaiItemSelector.ItemsSource = it;
        }

        public TJSWdSyozaiLinkItem SelectedSyozaiLinkItem
        {
            get { return _selItem; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _selItem = (TJSWdSyozaiLinkItem)this.SyozaiItemSelector.SelectedItem;
            // With nothing selected, DialogResult stays unset, so the dialog remains open after
            // the message.
            if( _selItem != null ) this.DialogResult = true;
            else System.Windows.MessageBox.Show( "選択されていません" );
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hl = sender as Hyperlink;
            if( hl != null )
            {
                // Takes the item from the hyperlink's DataContext instead of the selector's
                // selection.
                _selItem = hl.DataContext as TJSWdSyozaiLinkItem;
                if ( _selItem != null ) this.DialogResult = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try 
            {
                // Focuses the selector, then moves focus to the next element. Any exception is
                // swallowed, so loading still completes.
                this.SyozaiItemSelector.Focus();
                this.SyozaiItemSelector.MoveFocus( new TraversalRequest( FocusNavigationDirection.Next ) );                
            }
            catch 
            {
            }
        }

    }
}
