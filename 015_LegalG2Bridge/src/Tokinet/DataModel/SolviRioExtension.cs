/*
 * Supplies version-update hooks and launches the Mihariban executable. The factory returns the G2
 * handler, which stops the running Mihariban when an update starts and starts its WhatsNew action
 * when the next apps run. The base handler's hooks do nothing. MiharibanExecutor starts
 * LTokinetMihari.exe from the directory of the executing assembly, passing the action as a
 * /Action= argument.
 */
using System;
using System.IO;
using JalsaLia.Util.Logging;
using JalsaLia.Util;
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    #region SolviRioExtensionFactoryクラス
    /// <summary>
    /// SolviRioExtensionFactory
    /// </summary>
    public static class SolviRioExtensionFactory
    {
        /// <summary>
        /// SolviRioExtension用のハンドラクラスを作成する
        /// </summary>
        /// <returns>作成したハンドラ</returns>
        public static SolviRioExtensionHandler CreateNewHandler()
        {
            // Each call returns a new handler instance typed as the abstract base.
            return new G2SolviRioExtensionHandler();
        }
    }
    #endregion

    #region SolviRioExtensionHandlerクラス
    /// <summary>
    /// SolviRioExtensionHandler
    /// </summary>
    public abstract class SolviRioExtensionHandler
    {
        /// <summary>
        /// ISolviRioオブジェクト
        /// </summary>
        public ISolviRio AppUpdater
        {
            get;
            set;
        }

        /// <summary>
        /// VupProcess開始時
        /// </summary>
        public virtual void OnStartVupProcess()
        {
        }

        /// <summary>
        /// VupProcess終了時
        /// </summary>
        public virtual void OnEndVupProcess()
        {
        }

        /// <summary>
        /// 次アプリ起動
        /// </summary>
        public virtual void RunNextApps()
        {
        }

    }
    #endregion

    #region G2SolviRioExtensionHandlerクラス
    /// <summary>
    /// G2SolviRioExtensionHandler
    /// </summary>
    class G2SolviRioExtensionHandler : SolviRioExtensionHandler
    {
        #region Overrideメソッド

        /// <summary>
        /// VupProcess開始時
        /// </summary>
        public override void OnStartVupProcess()
        {
            // Launches the executable with the KillMihariban action before the base hook runs.
            // Process.Start returns once the process has started, so this does not wait for
            // Mihariban to exit.
            MiharibanExecutor.ExecKillMihariban();
            base.OnStartVupProcess();
        }

        /// <summary>
        /// VupProcess終了時
        /// </summary>
        public override void OnEndVupProcess()
        {
            // Adds nothing beyond the base hook.
            base.OnEndVupProcess();
        }

        /// <summary>
        /// 次アプリ起動
        /// </summary>
        public override void RunNextApps()
        {
            // Starts the WhatsNew action after the update, before the base hook runs.
            MiharibanExecutor.ExecWhatsNew();
            base.RunNextApps();
        }
        #endregion
    }
    #endregion

    #region MiharibanExecutorクラス
    /// <summary>
    /// 見張り番実行クラス
    /// </summary>
    public class MiharibanExecutor
    {
        /// <summary>
        /// 見張り番実行
        /// </summary>
        public static void ExeclMihariban()
        {
            // An empty action launches the executable with no arguments.
            ExecMihariban("");
        }

        /// <summary>
        /// 見張り番強制終了
        /// </summary>
        public static void ExecKillMihariban()
        {
            ExecMihariban("KillMihariban");
        }

        /// <summary>
        /// WhatsNewView実行
        /// </summary>
        public static void ExecWhatsNewView()
        {
            ExecMihariban("WhatsNewView");
        }

        /// <summary>
        /// WhatsNew実行
        /// </summary>
        public static void ExecWhatsNew()
        {
            ExecMihariban("WhatsNew");
        }

        /// <summary>
        /// 見張り番実行
        /// </summary>
        public static void ExecMihariban(string action)
        {
            // The executable is looked up next to the assembly containing this code, not in the
            // current directory.
            System.Reflection.Assembly ass = System.Reflection.Assembly.GetExecutingAssembly();
            string modName = ass.Location;
            string exeDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(modName), "LTokinetMihari.exe");

            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = "\"" + exeDir + "\"";
            if (!string.IsNullOrEmpty(action))
            {
                // For example, the action WhatsNew becomes the argument /Action=WhatsNew.
                proc.StartInfo.Arguments = "/Action=" + action;
            }
            // Returns without waiting for the started process to exit.
            proc.Start();
        }
    }
    #endregion
}
