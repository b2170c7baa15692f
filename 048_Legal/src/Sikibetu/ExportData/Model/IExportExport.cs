using System;

namespace Legal.Sikibetu.ExportData.Model
{
    /// <summary>
    /// エクスポート情報のコンテナインターフェイス
    /// </summary>
    public interface IExportExport
    {
        /// <summary>
        /// プロトコルバージョン
        /// </summary>
        string Version
        {
            get;
            set;
        }

        /// <summary>
        /// データ種類
        /// </summary>
        string Syurui
        {
            // Both members declare get and set, so implementers must accept assignment as well as
            // expose values.
            get;
            set;
        }

        /// <summary>
        /// データファイル作成
        /// </summary>
        /// <param name="filepath">作成ファイルフルパス</param>
        void Create(string filepath);
    }
}
