/*
 * Hands out one shared database provider per connection name, building it on the first request
 * from the stored settings for that name and reusing it afterwards. The configured provider type
 * picks the provider class. Each provider is given the schema repository singleton, so all
 * providers read table definitions from the same cache. The cache check and any creation run under
 * one lock, so concurrent first requests for a name build a single provider.
 */
using System.Collections.Generic;
using JalsaLia.Database;
using JalsaLia.Database.Provider;
using JalsaLia.Util;
using Legal.G2Bridge.G2Storage.Provider;



namespace Legal.G2Bridge.G2Storage
{
    public class G2ConnectionPool : IConnectionPool
    {

        /// <summary>
        /// Keyed by the canonicalized name, while the settings lookups below receive the name
        /// exactly as passed in.
        /// </summary>
        private static Dictionary<string, IDBProvider> _connections = new Dictionary<string, IDBProvider>();

        private static IConnectionPool _instance = null;

        public static IConnectionPool Instance
        {
            get
            {

                if (_instance == null)
                {
                    _instance = new G2ConnectionPool();
                }
                return _instance;
            }
        }

        private G2ConnectionPool()
        {
        }

        private static object _syncObj = new object();
        public IDBProvider GetProvider(string connectionName)
        {
            lock (_syncObj)
            {
                string cannonicalConnectionName = StringUtility.Cannonicate(connectionName);
                if (_connections.ContainsKey(cannonicalConnectionName))
                {
                    return _connections[cannonicalConnectionName];
                }
                IDBProvider provider = null;
                IConnectCtx ctx = StorageSetting.GetDBProviderCtx(connectionName);
                ISchemaRepository schemaRepository = G2DBSchemaRepository.Instance;
                switch (StorageSetting.GetDBProviderType(connectionName))
                {
                case DBProviderType.DaoJet36:
                    provider = new JetDBProvider((IKVBag)ctx, schemaRepository);
                    break;
                case DBProviderType.AdoSQL70:
                    provider = new SqlDBProvider(ctx, schemaRepository);
                    break;
                // An unknown provider type yields null, and null is not cached, so a later call
                // for the same name tries again.
                default:
                    break;
                }

                if (provider != null)
                {
                    _connections.Add(cannonicalConnectionName, provider);
                }
                return provider;
            }
        }
    }
}
