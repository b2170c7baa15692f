using System;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    /// <summary>
    /// リソース種別毎のファイルの情報
    /// </summary>
    internal interface IWebResource : IDisposable
    {
        /// <summary>
        /// ファイルのGMT時刻
        /// </summary>
        DateTime? Published { get; }

        /// <summary>
        /// 情報の更新
        /// </summary>
        /// <param name="file"></param>
        void DownloadResource(string file);
    }
}
