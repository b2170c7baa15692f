/*
 * Reads and writes named sections of two settings files under the Sync folder through
 * G2Storage.StorageSetting: Session.ini, keyed by entity type, and Composition.ini, keyed by
 * component name.
 */
using JalsaLia.Util;
using G2Storage = Legal.G2Bridge.G2Storage;

namespace JalsaLia.Compatibility.G2
{
	/// <summary>
	/// マージ機能のアプリケーション設定をLTNextSync本体と共有ために提供するAPIを提供します。
	/// </summary>
	public class SyncProfile
	{
		/// <summary>
		/// セッション管理情報を取得します
		/// </summary>
		/// <returns></returns>
		public static IKVBag getSessionProfile(string entityType)
		{
			// Both session setters write to this same file and section; they differ only in using
			// SaveSharedProfile or SaveProfile.
			return G2Storage.StorageSetting.LoadProfile(@"Sync\Session.ini", entityType) ;
		}

		/// <summary>
		/// セッション管理情報を保存します。
		/// </summary>
		/// <param name="kvb">登録する情報</param>
		public static void setSessionProfile(string entityType, IKVBag kvb)
		{
           G2Storage.StorageSetting.SaveSharedProfile(@"Sync\Session.ini", entityType, kvb);
		}
        
        
        /// <summary>
        /// ローカルのみのセッション管理情報を保存します
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="kvb"></param>
        public static void setLocalSessionProfile(string entityType, IKVBag kvb)
        {
            // Writes with SaveProfile rather than SaveSharedProfile; Program stores its license
            // reminder flags through this method.
            G2Storage.StorageSetting.SaveProfile(@"Sync\Session.ini", entityType, kvb);
        }

        /// <summary>
        /// コンポジション管理情報を取得します
        /// </summary>
        /// <param name="componentName"></param>
        /// <returns></returns>
        public static IKVBag getCompositionProfile(string componentName)
        {
            return G2Storage.StorageSetting.LoadProfile(@"Sync\Composition.ini", componentName);
        }

        /// <summary>
        /// コンポジション管理情報を保存します
        /// </summary>
        /// <param name="componentName"></param>
        /// <param name="kvb"></param>
        public static void setCompositionProfile(string componentName, IKVBag kvb)
        {
            // Composition settings have only the shared save; no SaveProfile variant is offered
            // for them.
            G2Storage.StorageSetting.SaveSharedProfile(@"Sync\Composition.ini", componentName, kvb);
        }

    }
}
