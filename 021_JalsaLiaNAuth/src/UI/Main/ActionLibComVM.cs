/*
 * Actions that run a named PkiKit command through LibComCmdExecutor. ActionLibComVM fixes the
 * command name and picks the window handle, using OwnerHandle when set and the owner window's
 * handle otherwise. ActionPluginInstallVM builds the parameters for installing or uninstalling the
 * plugin from the context's title and version and an application type.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using JalsaLia.NAuth.Model;
using JalsaLia.Util.Logging;
using Legal.LibComWrapper;
using Legal.LibComWrapper.PKI;
using JalsaLia.NAuth.UI.Util;

namespace JalsaLia.NAuth.UI.Main
{
    /// <summary>
    /// LibComコマンドを実行するアクションのベースクラスです。
    /// </summary>
    public class ActionLibComVM : ActionBaseVM
    {
        // ロガー
        protected static ILog Log = Logger.GetLog(typeof(ActionLibComVM));

        public ActionLibComVM(ActionSetting setting, string commandName, Window owner)
            : base(setting, owner)
        {
            CommandName = commandName;

            // 条件を明示しておく
            OwnerHandle = IntPtr.Zero;
        }
        private string CommandName { get; set; }
        public IntPtr OwnerHandle { get; set; }

        protected override void OnActionCmd(object par)
        {
            // Plain actions send no parameters, which the executor turns into an empty bag.
            DoLibComCmd(null);
        }

        protected void DoLibComCmd(Dictionary<string, string> parameters)
        {
            IntPtr wrapHandle;
            if (OwnerHandle == IntPtr.Zero)
                wrapHandle = WindowUtil.GetWindowHandle(_owner);
            else
                wrapHandle = OwnerHandle;

            // Built from a handle, the executor has no Owner, so it does not disable any window
            // while the command runs.
            LibComCmdExecutor exe = new LibComCmdExecutor(wrapHandle);
            exe.DoLibComCmd(CommandName, parameters);
        }
    }
    /// <summary>
    /// プラグインのインストールコマンド
    /// </summary>
    public class ActionPluginInstallVM : ActionLibComVM
    {
        private string _appType;
        private AuthCtx _ctx;
        public ActionPluginInstallVM(ActionSetting setting, string commandName, Window owner, string appType, AuthCtx ctx)
            : base(setting, commandName, owner)
        {
            _appType = appType;
            _ctx = ctx;
            // With AuthAppType.Std the action starts disabled, so its command cannot execute.
            if (_ctx.AppType == AuthAppType.Std)
                IsEnable = false;
        }
        /// <summary>
        /// Example: appType "acr" gives app_type=acr, no=AppVersion, title1=AppTitle and a fixed
        /// title2.
        /// </summary>
        public static Dictionary<string, string> CreatePluginIniFileSetting(AuthCtx ctx, string appType)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["app_type"] = appType;
            dic["no"] = ctx.AppVersion;
            dic["title1"] = ctx.AppTitle;
            dic["title2"] = "リーガル署名プラグイン";
            return dic;
        }
        protected override void OnActionCmd(object par)
        {
            var isInstall = par as string;
            bool doInstall = true;
            // Only "uninstall", in any case, selects uninstall; null, "nomsg" or any other value
            // installs.
            if ("uninstall".Equals(isInstall, StringComparison.OrdinalIgnoreCase))
                doInstall = false;

            var dic = CreatePluginIniFileSetting(_ctx, _appType);

            if (doInstall)
            {
                dic["action"] = "インストール";
            }
            else
            {
                dic["action"] = "アンインストール";
            }
            if ("nomsg".Equals(isInstall, StringComparison.OrdinalIgnoreCase))
            {
                // Because "nomsg" is not "uninstall", the nomsg entry is only ever added to an
                // install.
                dic["nomsg"] = "2";
            }
            DoLibComCmd(dic);
        }

    }
}
