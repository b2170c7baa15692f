/*
 * Returns the native handle of a WPF window, or zero for a null window.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace JalsaLia.NAuth.UI.Util
{
    /// <summary>
    /// Windowに関する汎用ユーティリティ
    /// </summary>
    public static class WindowUtil
    {
        /// <summary>
        ///　引数で指定されたウィンドウのウィンドウハンドルを返す。
        /// </summary>
        /// <param name="window">対象のウィンドウ</param>
        /// <returns></returns>
        public static IntPtr GetWindowHandle(Window window)
        {
            // A non-null window must already have a presentation source, as it does once shown;
            // otherwise the lookup yields null.
            if (window == null)
                return IntPtr.Zero;
            //取得元のウィンドウのハンドルを取得するため
            var source = PresentationSource.FromVisual(window) as HwndSource;
            //IntPtrにして返す
            return source.Handle;
        }
    }
}
