/*
 * Read-and-append contract for an indexed sequence of bags; KVBagList meets it through
 * List<IKVBag>.
 */
using System.Collections.Generic;

namespace JalsaLia.Util
{
    /// <summary>
    /// IKVBag の並び（レコードの一覧など）
    /// </summary>
    public interface IKVBagList : IEnumerable<IKVBag>
    {
        int Count { get; }

        IKVBag this[int index] { get; }

        void Add(IKVBag kvb);
    }
}
