using System.Collections.Generic;

namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>DoCmdで受け渡す電文（ヘッダ部と本文部）のインターフェース
    /// </summary>
    public interface IJalsaLiaDoCmdData
    {
        /// <summary>電文ヘッダ部</summary>
        Dictionary<string, string> Header { get; set; }

        /// <summary>電文本文部</summary>
        string Body { get; set; }
    }
}
