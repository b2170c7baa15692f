/*
 * Declares a downloader that takes an XML request and a target file name and reports success as a
 * bool.
 */
using System.Xml;

namespace JalsaLia.Sync.Http
{
    /// <summary>
    /// ダウンローダー
    /// </summary>
    public interface INextDownloadClient
    {
        string Service { get; }

        bool Download(XmlDocument request, string fileName);
    }
}
