using System;

namespace JalsaLia.Util.Zip
{
    /// <summary>
    /// ファイルを集めてzipにする
    /// </summary>
    public interface IZipCreator : IDisposable
    {
        /// <summary>
        /// ファイルを加える
        /// </summary>
        /// <param name="fullPath">加えるファイル</param>
        /// <param name="directoryPathInArchive">zip内のフォルダ。空ならzipの直下。</param>
        void AddItem(string fullPath, string directoryPathInArchive);

        void Save(string zipFileName);
    }
}
