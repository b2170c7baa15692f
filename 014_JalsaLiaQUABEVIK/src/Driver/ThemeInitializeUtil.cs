/*
 * Initialize has an empty body, so calling it changes nothing.
 */
using System.Data.SqlTypes;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows;
using Legal.G2Bridge.G2Storage;
using Legal.G2Bridge.G2Touki;
using Legal.G2Bridge.G2Storage.G2Serv;
using Legal.G2Bridge.G2ENV;

namespace JalsaLia.QUABEVIK.Driver {
    class ThemeInitializeUtil {

        #region EventHandlers

        #endregion

        public static void Initialize() {
        }
    }
}
