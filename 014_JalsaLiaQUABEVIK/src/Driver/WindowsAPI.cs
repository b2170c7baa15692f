/*
 * Declares user32 window calls and an OS version helper.
 */
using System;
using System.Runtime.InteropServices;

namespace JalsaLia.QUABEVIK.Driver {

	public static class WindowsAPI
	{
		public enum ShowWindowEnum
		{
			SW_HIDE = 0,
			SW_NORMAL = 1,
			SW_SHOWMINIMIZED = 2,
			SW_MAXIMIZE = 3,
			SW_SHOWNOACTIVATE = 4,
			SW_SHOW = 5,
			SW_MINIMIZE = 6,
			SW_SHOWMINNOACTIVE = 7,
			SW_SHOWNA = 8,
			SW_RESTORE = 9,
			SW_SHOWDEFAULT = 10,
			SW_MAX = 11
		}

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool ShowWindowAsync(IntPtr hWnd, ShowWindowEnum nCmdShow);

		[DllImport("user32.dll")]
		public static extern bool IsIconic(IntPtr hWnd);

		public static int GetSystemOSVersion() {
			int result = -1;
			OperatingSystem os = Environment.OSVersion;
			if (os.Platform == PlatformID.Win32NT) {
				// The version is encoded as Major*100+Minor, e.g. 6.1 gives 601 and 10.0 gives
				// 1000; non-NT platforms return -1.
				result = os.Version.Major * 100 + os.Version.Minor;
			}
			return result;
		}

	}
}
