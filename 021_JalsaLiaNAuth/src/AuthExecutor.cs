/*
 * Entry points that run the authentication UI from a context. Execute shows the main window
 * modally with a view model built over it. ExecuteCmd builds the same view model with no window
 * and runs one plugin install or uninstall command, chosen by action name compared
 * case-insensitively; any other name does nothing.
 */
using JalsaLia.NAuth;
using JalsaLia.NAuth.UI.Main;
using System;
using System.Collections.Generic;

namespace JalsaLia.NAuth
{
    /// <summary>
    /// 認証メインウインドウを表示するためのクラスです。
    /// </summary>
    public static class AuthExecutor
    {
        public static void Execute(AuthCtx ctx)
        {
            var dlg = new AuthMainWindow();
            dlg.DataContext = new AuthMainWindowVM(dlg, ctx);
            dlg.ShowDialog();
        }
        /// <summary>
        /// 外部からの認証コマンドを実行します。
        /// </summary>
        /// <param name="ctx">AuthCtx</param>
        /// <param name="action">コマンド名</param>
        /// <param name="parameters">コマンドに対するパラメータ</param>
        public static void ExecuteCmd(AuthCtx ctx, string action, Dictionary<string, string> parameters)
        {
            // No window is created, so the view model is built with a null owner.
            var vm = new AuthMainWindowVM(null, ctx);
            if (action.Equals("AcrPluginInstall", StringComparison.OrdinalIgnoreCase))
            {
                vm.AcrobatPluginInstallVM.ActionCmd.Execute(null);
                return;
            }
            if (action.Equals("AcrPluginUnInstall", StringComparison.OrdinalIgnoreCase))
            {
                // Passing "uninstall" switches the same command to uninstall; null means install.
                vm.AcrobatPluginInstallVM.ActionCmd.Execute("uninstall");
                return;
            }
            if (action.Equals("SkyPluginInstall", StringComparison.OrdinalIgnoreCase))
            {
                vm.SkyPdfPluginInstallVM.ActionCmd.Execute(null);
                return;
            }
            if (action.Equals("SkyPluginUnInstall", StringComparison.OrdinalIgnoreCase))
            {
                vm.SkyPdfPluginInstallVM.ActionCmd.Execute("uninstall");
                return;
            }
        }
    }
}
