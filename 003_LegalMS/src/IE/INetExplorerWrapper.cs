using TlbIE = Legal.MS.TLB.IE;

namespace Legal.MS.IE
{
    /// <summary>
    /// An INetExplorer over a browser object handed out by IeShellWindows; it owns the reference and
    /// releases it on Dispose.
    /// </summary>
    internal class INetExplorerWrapper : INetExplorer
    {
        internal INetExplorerWrapper(TlbIE.InternetExplorer instance)
            : base(instance, true)
        {
        }
    }
}
