/*
 * Declares P/Invoke calls into user32.dll for bringing a window forward, showing it in a given
 * state and testing whether it is minimized, plus a helper that packs the NT version into one
 * integer. ShowWindowEnum values are passed to ShowWindowAsync as its show command.
 */
using System;
using System.Runtime.InteropServices;

namespace JalsaLia.Util.Win32
{
    /// <summary>
    /// ウインドウ操作とOSバージョンのWin32 API
    /// </summary>
    public static class Win32API
    {
        public enum ShowWindowEnum
        {
            Hide = 0,
            Normal = 1,
            ShowMinimized = 2,
            Maximize = 3,
            ShowNoActivate = 4,
            Show = 5,
            Minimize = 6,
            ShowMinNoActive = 7,
            ShowNA = 8,
            Restore = 9,
            ShowDefault = 10,
        }

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, ShowWindowEnum nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// major*100+minor (6.1 なら 601)。Windows NT 系以外では -1。
        /// </summary>
        public static int GetSystemOSVersion()
        {
            // On any platform other than Win32NT the result stays -1.
            int result = -1;
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform == PlatformID.Win32NT)
            {
                // Version 6.1 gives 6*100+1 = 601 and 10.0 gives 1000, so a larger number means a
                // later version as long as the minor part stays below 100.
                result = os.Version.Major * 100 + os.Version.Minor;
            }
            return result;
        }
    }
}
