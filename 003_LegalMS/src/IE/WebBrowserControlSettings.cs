using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Legal.MS.IE
{
    /// <summary>
    /// Settings of the WebBrowser control hosted by this program: the program's pages are rendered
    /// in IE11 document mode instead of the control's IE7 default.
    /// </summary>
    public static class WebBrowserControlSettings
    {
        private const string BrowserEmulationKey =
            @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

        /// <summary>
        /// IE11 edge mode.
        /// </summary>
        private const int BrowserEmulationIE11 = 11001;

        /// <summary>
        /// Writes the emulation value for the running executable under the current user, unless it
        /// is already set to it.
        /// </summary>
        public static void CheckAndInit()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry == null)
            {
                return;
            }
            string exeName = Path.GetFileName(entry.Location);

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BrowserEmulationKey))
            {
                object current = key.GetValue(exeName);
                if (!(current is int) || (int)current != BrowserEmulationIE11)
                {
                    key.SetValue(exeName, BrowserEmulationIE11, RegistryValueKind.DWord);
                }
            }
        }
    }
}
