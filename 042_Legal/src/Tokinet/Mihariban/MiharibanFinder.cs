using System;
using System.Runtime.InteropServices;
using Legal.G2Bridge.G2ENV;

namespace Legal.Tokinet.Mihariban
{
    /// <summary>
    /// 見張り番のウィンドウを、そのタイトルで他のプロセスから探す／閉じる (user32 FindWindow,
    /// PostMessage WM_CLOSE).
    /// </summary>
    public static class MiharibanFinder
    {
        private const uint WM_CLOSE = 0x0010;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 見張り番のウィンドウタイトル
        /// </summary>
        public static string GuardTitle
        {
            get { return LglTopicsService.Instance.AppName + "見張り番"; }
        }

        /// <summary>
        /// 指定タイトルのウィンドウが存在するか
        /// </summary>
        public static bool IsExistWindow(string title)
        {
            return FindWindow(null, title) != IntPtr.Zero;
        }

        /// <summary>
        /// 見張り番のウィンドウをすべて閉じる
        /// </summary>
        public static void AllClose()
        {
            IntPtr hWnd;
            // A window that does not close within about ten seconds is left open.
            for (int i = 0; i < 50 && (hWnd = FindWindow(null, GuardTitle)) != IntPtr.Zero; i++)
            {
                PostMessage(hWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                System.Threading.Thread.Sleep(200);
            }
        }
    }
}
