using System.IO;

namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>ストリームを本文に持てるDoCmd電文のインターフェース
    /// </summary>
    public interface IJalsaLiaDoCmdStream
    {
        /// <summary>ストリーム本文</summary>
        Stream StreamBody { get; set; }
    }
}
