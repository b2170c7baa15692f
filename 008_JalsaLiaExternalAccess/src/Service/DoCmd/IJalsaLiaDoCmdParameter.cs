using System.Collections.Generic;

namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>アプリケーション要求パラメタ情報のインターフェース
    /// </summary>
    public interface IJalsaLiaDoCmdParameter
    {
        /// <summary>引数要求クエリパラメタのディクショナリ</summary>
        Dictionary<string, string> Items { get; }
    }
}
