/*
 * Lazily creates one BasicTJSUdcAlternativeMap and returns it, typed as ITJSUdcAlternativeMap,
 * through a static property.
 */
namespace Legal.ToukiJouhouService.DataModel
{
    public static class BuiltinTJSUdcAlternativeMap
    {
        static BasicTJSUdcAlternativeMap _instance;
        public static ITJSUdcAlternativeMap Instance
        {
            get
            {
                // Built on first read; later reads return that same object.
                if (_instance == null)
                {
                    _instance = new BasicTJSUdcAlternativeMap();
                }
                return _instance;
            }
        }
    }
}
