/*
 * Holds a single process-wide IJalsaLiaExternalDriverProvider in a static field. InitProvider sets
 * it and Provider reads it.
 */
using JalsaLia.ExternalAccess.Driver.Provider;

namespace JalsaLia.ExternalAccess.Driver
{
    /// <summary>
    /// 外部アクセス情報プロバイダーの初期配置を行うクラス
    /// </summary>
    public class ExternalDriverProviderManager
    {
        private static object _lock=new object();

        /// <summary>外部アクセス情報プロバイダの管理オブジェクト</summary>
        private static IJalsaLiaExternalDriverProvider _provider = null;

        /// <summary>外部アクセス情報プロバイダーを設定する</summary>
        /// <param name="provider"></param>
        /// <remarks>各DLLのモジュールが初期化時に設定を行う。
        /// 業務AP側が実装を変える場合は、この後に上書きする。</remarks>
        public static void InitProvider(IJalsaLiaExternalDriverProvider provider)
        {
            // Double-checked lock: only a call that still finds the field null stores its
            // provider. Once a non-null provider is set, every later call returns without change.
            // Passing null leaves the field empty for a later call to fill.
            if (_provider == null)
            {
                lock ( _lock)
                {
                    if (_provider == null)
                    {
                        _provider = provider;
                    }
                }
            }
        }

        /// <summary>
        /// 外部プロバイダーを取得する
        /// </summary>
        public static IJalsaLiaExternalDriverProvider Provider
        {
            get
            {
                // Returns null until InitProvider has stored a non-null provider.
                return _provider;
            }
        }
    }
}
