using System.Collections.Generic;

namespace JalsaLia.Database
{
    /// <summary>
    /// Table schemas by database and table name, as the providers look up primary keys.
    /// </summary>
    public interface ISchemaRepository
    {
        IList<DBSchema> GetSchemas(string dbName);
        SchemaTable GetSchemaTable(string tableName);
        Dictionary<string, SchemaField> GetPrimaryKeys(string tableName);
    }
}
