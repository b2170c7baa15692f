/*
 * Runs a named PkiKit command synchronously, with the parameters copied into a name-value bag and
 * a parent window handle. Built from a Window, it disables that window while the command runs and
 * resolves the handle lazily. Built from a raw handle, it has no Owner and disables nothing.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using Legal.LibComWrapper;
using Legal.LibComWrapper.PKI;
using JalsaLia.NAuth.UI.Util;

namespace JalsaLia.NAuth.UI.Main
{
    class LibComCmdExecutor
    {
        public LibComCmdExecutor(Window owner)
        {
            Owner = owner;
        }
        public LibComCmdExecutor(IntPtr ownerHandle)
        {
            _ownerHandle = ownerHandle;
        }
        private Window Owner { get; set; }

        /// <summary>
        /// Zero means not yet resolved; the getter fills it from Owner on first use.
        /// </summary>
        private IntPtr _ownerHandle = IntPtr.Zero;
        private IntPtr OwnerHandle
        {
            get
            {
                // If Owner is null the handle stays zero, and the lookup repeats on each read.
                if (_ownerHandle == IntPtr.Zero)
                    _ownerHandle = WindowUtil.GetWindowHandle(Owner);
                return _ownerHandle;
            }
        }
        /// <summary>
        /// CmdParamを起動スレッドに渡すためのクラス
        /// </summary>
        private class CmdParam
        {
            public string CommandName { get; set; }
            public Dictionary<string,string> Parameters { get; set; }
            public IntPtr WindowHandle { get; set; }

        }

        /// <summary>
        /// LibComCmdを実行する。
        /// </summary>
        /// <param name="commandName"></param>
        /// <param name="parameters"></param>
        public void DoLibComCmd(string commandName, Dictionary<string,string> parameters)
        {
            try
            {
                // Disabling the window blocks input to it while the command runs.
                if (Owner != null)
                    Owner.IsEnabled = false;
                using (var bag = new NVStrBagSeq())
                {
                    // Null parameters produce an empty bag rather than an error.
                    if (parameters != null)
                    {
                        foreach (var key in parameters.Keys)
                        {
                            bag.setNVStr(key, parameters[key]);
                        }
                    }
                    // The bag is disposed when this call returns or throws.
                    Legal.LibComWrapper.PKI.PkiKit.Instance.doPkiKitCmd(commandName, bag, OwnerHandle);
                }
            }
            finally
            {
                // Re-enabling in finally keeps the window usable even when the command throws.
                if (Owner != null)
                    Owner.IsEnabled = true;
            }
        }

        private void DoBackground(object sender, DoWorkEventArgs e)
        {
            var param = e.Argument as CmdParam;
            using (var bag = new NVStrBagSeq())
            {
                if (param.Parameters != null)
                {
                    foreach (var key in param.Parameters.Keys)
                    {
                        bag.setNVStr(key, param.Parameters[key]);
                    }
                }
                Legal.LibComWrapper.PKI.PkiKit.Instance.doPkiKitCmd(param.CommandName, bag, param.WindowHandle);
            }
        }
        private void DoBackgroundFinished(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Owner != null)
                Owner.IsEnabled = true;
        }
    }

}
