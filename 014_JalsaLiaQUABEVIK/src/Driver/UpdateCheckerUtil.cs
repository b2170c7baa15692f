/*
 * Blocks work while the data store is being updated: CheckDSVersion throws when LglTopicsService
 * reports IsUpdatedDSVersion, and wraps any failure in reading that flag in its own exception with
 * the original inside.
 */
using System;
using Legal.G2Bridge.G2ENV;

namespace JalsaLia.QUABEVIK.Driver {
    public class UpdateCheckerUtil {

        /// <summary>QuabeVik.dbのバージョンチェック</summary>
        /// <exception cref="Exception">QuabeVik.dbがアップデート中です</exception>
        public static void CheckDSVersion() {
            bool isUpdated = false;
            try {
                isUpdated = LglTopicsService.Instance.IsUpdatedDSVersion;
            } catch (Exception ex) {
                throw new Exception("“権”のバージョン確認中にエラーが発生しました。", ex);
            }

            if (isUpdated) {
                throw new Exception("“権”のバージョンアップ中はご利用いただけません。" 
                    + Environment.NewLine + "“権”のバージョンアップ完了後、アプリケーションを再起動してご利用ください。");
            }
        }
    }
}
