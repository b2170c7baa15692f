using System;

namespace Legal.G2Bridge.G2Storage.Provider
{
    /// <summary>
    /// データベースクラス
    /// </summary>
    public interface IG2Database : IDisposable
    {
        /// <summary>
        /// レコードセット取得
        /// </summary>
        /// <param name="sqlString">SQL文またはテーブル名</param>
        /// <param name="editable">編集可/不可</param>
        /// <returns>レコードセット</returns>
        IG2Recordset OpenRecordset(string sqlString, bool editable);

        /// <summary>
        /// SQL実行
        /// </summary>
        /// <param name="sqlString">SQL文</param>
        /// <returns></returns>
        bool Execute(string sqlString);

        /// <summary>
        /// トランザクション開始
        /// </summary>
        /// <returns>エラーがあった場合はfalseを返す。</returns>
        bool StartTransaction();

        /// <summary>
        /// トランザクションコミット
        /// </summary>
        /// <returns>エラーがあった場合はfalseを返す。</returns>
        bool CommitTransaction();

        /// <summary>
        /// トランザクションロールバック
        /// </summary>
        /// <returns>エラーがあった場合はfalseを返す。</returns>
        bool RollbackTransaction();

        /// <summary>
        /// ドライバー種類取得
        /// </summary>
        bool IsDAO
        {
            // Tells callers which driver type is behind the database, so they can branch on it.
            get;
        }
    }
}
