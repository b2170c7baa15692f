// Stand-in for the WPF Toolkit's string table: the strings its controls show, read from the
// "ExceptionStringTable" resources of this assembly through _resourceManager.
using System.Resources;

namespace Microsoft.Windows.Controls
{
    internal static class SR
    {
        private static ResourceManager _resourceManager = new ResourceManager("ExceptionStringTable", typeof(SR).Assembly);

        /// <summary>
        /// The string of that name, or null where the table has none (this assembly ships no
        /// strings of its own, so a control then keeps the framework's text).
        /// </summary>
        internal static string Get(string name)
        {
            try
            {
                return _resourceManager.GetString(name);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
