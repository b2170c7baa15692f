using System.Collections.Generic;

namespace Legal.G2Bridge.G2Storage
{
    /// <summary>
    /// Schema lookups for a given table, so callers can check fields without opening a recordset.
    /// </summary>
    public interface ISchemaRepositoryUtil
    {
        /// <summary>
        /// 特定テーブルのFieldMap関数の置き換え
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <returns>項目名と項目タイトルのマップ</returns>
        IDictionary<string, string> FieldMap(string tableName);

        /// <summary>
        /// 特定テーブルの特定項目が存在するかを返す
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="fieldName">項目名</param>
        /// <returns>項目の存在可否</returns>
        bool IsFieldExist(string tableName, string fieldName);
    }
}
