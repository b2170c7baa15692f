/*
 * Implements ITJSSyozaiSelector with modal dialogs owned by the application's main window: one for
 * a prefecture, and one for a location link item built from the selection context. Each method
 * returns the choice only when DialogResult is true, and null on cancel or close.
 */
using System.Windows;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;

namespace Legal.TJSNavigator.UI.Controls.TJSNaviBrowser
{
    class SyozaiDialogSelector : ITJSSyozaiSelector
    {
        public ToukiJouhouService.DataModel.PrefectureCode SelectPrefecture(ITJSSyozaiSelectionCtx ctx)
        {
            var dlg = new PrefectureSelectDialog();
            dlg.Owner = System.Windows.Application.Current.MainWindow;
            dlg.ShowDialog();
            if (dlg.DialogResult == true)
            {
                return dlg.SelectedPrefectureCode;
            }
            return null;
        }

        public ToukiJouhouService.UI.Controls.TJSNavigator.TJSWdSyozaiLinkItem SelectLinkItem(ITJSSyozaiSelectionCtx ctx)
        {
            var dlg = new SyozaiItemSelectDialog();
            dlg.Owner = System.Windows.Application.Current.MainWindow;
            // The context is given before ShowDialog, so the dialog has its choices when it opens.
            dlg.SetSelectionCtx(ctx);
            dlg.ShowDialog();
            if (dlg.DialogResult == true)
            {
                return dlg.SelectedSyozaiLinkItem;
            }
            return null;
        }
    }
}
