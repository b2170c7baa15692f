/*
 * Exposes one shared ITJSUdcAlternativeMap, built as a FASyozaiUdcAlternativeMapImpl the first
 * time Instance is read.
 */
namespace Legal.ToukiJouhouService.DataModel
{
    public static class FASyozaiUdcAlternativeMap
    {
        static FASyozaiUdcAlternativeMapImpl _instance = null;

        public static ITJSUdcAlternativeMap Instance
        {
            get
            {
                // Later reads skip construction and return the same stored object.
                if (_instance == null)
                {
                    _instance = new FASyozaiUdcAlternativeMapImpl();
                }
                return _instance;
            }
        }
    }
}
