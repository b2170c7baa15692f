/*
 * Contract for a string-to-string map that can be enumerated as pairs, merged and cloned; KVBag
 * implements it.
 */
using System.Collections.Generic;

namespace JalsaLia.Util
{
    /// <summary>
    /// キーと文字列値の組（キーは大文字小文字を区別しない）
    /// </summary>
    public interface IKVBag : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// 値の取得・設定。無いキーの取得は null
        /// </summary>
        string this[string key] { get; set; }

        int Count { get; }

        ICollection<string> Keys { get; }

        ICollection<string> Values { get; }

        bool ContainsKey(string key);

        /// <summary>
        /// Returns whether the key exists, unlike the indexer, which returns null both for a
        /// missing key and for a stored null.
        /// </summary>
        bool GetValue(string key, out string value);

        void SetValue(string key, string value);

        void Add(string key, string value);

        /// <summary>
        /// 他のバッグの全ての組を上書きで取り込む
        /// </summary>
        void CopyFrom(IKVBag other);

        IKVBag CloneKVBag();
    }
}
