namespace JalsaLia.Database
{
    /// <summary>
    /// Hands out the provider registered under a connection name.
    /// </summary>
    public interface IConnectionPool
    {
        IDBProvider GetProvider(string connectionName);
    }
}
