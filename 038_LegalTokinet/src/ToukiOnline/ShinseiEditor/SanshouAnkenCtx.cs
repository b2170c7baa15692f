/*
 * Holds two OLShinseiID values, RefferID and AnkenID, as settable properties with no logic of
 * their own.
 */
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;
using Legal.Tokinet.OnlineShinsei.Shinsei;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    public class SanshouAnkenCtx
    {
        public OLShinseiID RefferID
        {
            get; set;
        }

        public OLShinseiID AnkenID
        {
            get; set;
        }
    }
}
