using System;

namespace Legal.G2Bridge.G2Storage.Provider
{
    /// <summary>
    /// レコードセットクラス
    /// </summary>
    public interface IG2Recordset : IDisposable
    {
        /// <summary>
        /// 編集可能フラグ取得
        /// </summary>
        bool IsEditable
        {
            // Indicates whether the recordset was opened with editable set to true in
            // OpenRecordset.
            get;
        }
        /// <summary>
        /// フィールド値取得文字列
        /// </summary>
        /// <param name="name">フィールド名</param>
        /// <param name="value">フィールド値</param>
        /// <returns>エラーがあった場合はfalseを返す。</returns>
        bool GetValue(string name, out string value);

        /// <summary>
        /// フィールド値取得文字列
        /// </summary>
        /// <param name="name">フィールド名</param>
        /// <returns>フィールド値</returns>
        string GetValue(string name);

        /// <summary>
        /// フィールド値設定
        /// </summary>
        /// <param name="name">フィールド名</param>
        /// <param name="value">フィールド値</param>
        /// <returns>エラーがあった場合はfalseを返す。</returns>
        bool SetValue(string name, string value);

        /// <summary>
        /// レコードセット終了判定
        /// </summary>
        bool IsEnd
        {
            // The end check is a property, so loops test it before each read and call NextElement
            // to move on.
            get;
        }

        /// <summary>
        /// 次レコードへ移動取得
        /// </summary>
        /// <returns>エラーがあった場合はfalseを返す。</returns>
        bool NextElement();

        /// <summary>
        /// レコード追加
        /// </summary>
        /// <returns>エラーがあった場合はfalseを返す。</returns>
        bool CreateNewElement();

        /// <summary>
        /// レコード削除
        /// </summary>
        /// <returns>エラーがあった場合はfalseを返す。</returns>
        bool RemoveCurrentElement();

        /// <summary>
        /// 列の数取得
        /// </summary>
        long ColumnCount
        {
            // Column count is a long, so the index passed to GetColumnName is a long as well.
            get;
        }

        /// <summary>
        /// 列の名称を取得
        /// </summary>
        /// <param name="index">列のインデックス</param>
        /// <returns></returns>
        string GetColumnName(long index);
    }
}
