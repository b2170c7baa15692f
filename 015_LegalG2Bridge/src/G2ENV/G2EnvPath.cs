/*
 * Finds which computer holds the data root folder by expanding $(LglDataRootDir) through SymbolMap
 * and taking the host part of a UNC path.
 */
using System;

namespace Legal.G2Bridge.G2ENV
{
    /// <summary>
    /// リーガル運用環境のパスから得る情報です。
    /// </summary>
    public static class G2EnvPath
    {
        /// <summary>
        /// データフォルダ ($(LglDataRootDir)) のあるサーバー名。UNC パス (\\server\share\...) ならその
        /// サーバー名、ローカルパスならこのコンピューターの名前を返します。
        /// </summary>
        public static string GetServerNameFromDataRootDir()
        {
            string root = SymbolMap.Instance.GetEvalString("$(LglDataRootDir)") ?? string.Empty;
            if (root.StartsWith("\\\\") || root.StartsWith("//"))
            {
                string rest = root.Substring(2);
                // The name ends at the first separator of either kind: \\srv\share\data gives srv,
                // and \\srv alone gives srv.
                int end = rest.IndexOfAny(new[] { '\\', '/' });
                return end < 0 ? rest : rest.Substring(0, end);
            }
            // Local paths, an empty value and a symbol left unexpanded all end up here.
            return Environment.MachineName;
        }
    }
}
