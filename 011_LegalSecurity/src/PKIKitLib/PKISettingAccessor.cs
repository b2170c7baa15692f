/*
 * Looks up the signing algorithm for each sign type through PKIKitCmds and keeps each answer in a
 * cache shared by the single instance. Answers are reused until ClearAllCache empties the cache.
 */
using System;
using System.Collections.Generic;

namespace Legal.Security.PKIKitLib
{
    public class PKISettingAccessor
    {
        private static PKISettingAccessor _instance = null;

        private Dictionary<PkiKitSignType, PkiKitSignAlgorithm> _algorithmCache = new Dictionary<PkiKitSignType, PkiKitSignAlgorithm>();


        private PKISettingAccessor() { }

        public static PKISettingAccessor Instance
        {
            get { if (_instance == null) { _instance = new PKISettingAccessor(); } return _instance; }
        }

        public bool IsXmlSignAlgorithmSHA256
        {
            get
            {
                // Only SHA1 yields false, so any other algorithm value counts as SHA256 here.
                if (GetSignAlgorithm(PkiKitSignType.XML) == PkiKitSignAlgorithm.SHA1)
                    return false;
                else
                    return true;
            }
        }

        public PkiKitSignAlgorithm GetSignAlgorithm(PkiKitSignType signType)
        {
            if (!_algorithmCache.ContainsKey(signType))
                _algorithmCache[signType] = PKIKitCmds.GetSignAlgorithm(IntPtr.Zero, signType);

            return _algorithmCache[signType];
        }

        /// <summary>
        /// After clearing, the next request for each type queries PKIKitCmds again.
        /// </summary>
        public void ClearAllCache() { _algorithmCache.Clear(); }

    }
}
