using JalsaLia.Util;

namespace JalsaLia.Database.Provider
{
    /// <summary>
    /// Connection settings kept as key/value entries, named by the connection they open.
    /// </summary>
    public interface IConnectCtx : IKVBag
    {
        string ConnectionName { get; set; }
        string ToConnectString();
    }
}
