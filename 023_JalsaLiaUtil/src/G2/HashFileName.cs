/*
 * Turns a file or folder name into a fixed-length name built from its MD5 hash: the constructor
 * stores the name with null turned into empty, and MakeHashFileName uppercases it, hashes its
 * UTF-8 bytes, writes the 16 hash bytes as 32 uppercase hex digits and appends the original
 * extension.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JalsaLia.Util.G2
{
    /// <summary>
    /// G2 データフォルダ内の名前を、元の名前のハッシュから作る（同じ名前は常に同じハッシュ名になる）。
    /// 拡張子は残す。014 が関与者ファイル (kanyosya&lt;id&gt;.xml) と名簿フォルダ ("TOUKIBO"+id) の名前に使う。
    /// </summary>
    public class HashFileName
    {
        private readonly string _name;

        /// <param name="name">元のファイル名（またはフォルダ名）</param>
        public HashFileName(string name)
        {
            // Null becomes empty so MakeHashFileName can uppercase and hash the name without a
            // null check.
            _name = name ?? string.Empty;
        }

        /// <summary>
        /// 元の名前（大文字小文字を区別しない）の MD5 を16進で表し、元の拡張子を付けた名前
        /// </summary>
        public string MakeHashFileName()
        {
            byte[] hash;
            using (var md5 = MD5.Create())
            {
                // Uppercasing first makes names that differ only in letter case, such as a.xml and
                // A.XML, hash to the same result.
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(_name.ToUpperInvariant()));
            }
            var sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash) { sb.Append(b.ToString("X2")); }
            // Path.GetExtension keeps the dot, so kanyosya12.xml becomes 32 hex digits followed by
            // .xml; a folder name without an extension gets no suffix.
            return sb.ToString() + Path.GetExtension(_name);
        }
    }
}
