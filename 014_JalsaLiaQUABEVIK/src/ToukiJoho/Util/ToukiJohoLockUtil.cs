/*
 * Builds a lock ID string by putting a fixed tag, chosen by the LockTarget value, in front of one
 * of the two given IDs.
 */
using Legal.G2Bridge.G2ENV;

namespace JalsaLia.QUABEVIK.ToukiJoho.Util
{
    /// <summary>
    /// 登記情報事務所に対するロックユーティリティクラスです
    /// </summary>
    class ToukiJohoLockUtil
    {
        /// <summary>
        /// LockIDを取得します
        /// </summary>
        /// <param name="target">ロック情報</param>
        /// <param name="toukiJohoID">登記情報事務所連携ID</param>
        /// <param name="expertID">強制ロック専用ID</param>
        /// <returns></returns>
        public static string GetLockID(LockTarget target, string toukiJohoID, string expertID)
        {
            // The first four targets use toukiJohoID, so Lock_Syougyou with "15" gives
            // "tj_meibo15". The three below use expertID instead, and the other argument is
            // ignored. A null ID leaves only the tag.
            switch (target)
            {
                case LockTarget.Lock_Fudousan:
                    return string.Format("tkbukken{0}", toukiJohoID);
                case LockTarget.Lock_Syougyou:
                    return string.Format("tj_meibo{0}", toukiJohoID);
                case LockTarget.Navigator_Fudousan:
                    return string.Format("TJNavigatorF{0}", toukiJohoID);
                case LockTarget.Navigator_Syogyou:
                    return string.Format("TJNavigatorS{0}", toukiJohoID);

                case LockTarget.Lock_Bukken:
                    return string.Format("bukken{0}", expertID);
                case LockTarget.Lock_Meibo:
                    return string.Format("meibo{0}", expertID);
                case LockTarget.Kinko:
                    return string.Format("TJUser{0}", expertID);

                // Any other target yields an empty string rather than an exception.
                default :
                    return string.Empty;
            }
        }
    }
}
