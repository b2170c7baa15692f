/*
 * Loads database schema definitions from XML files and caches them under lower-cased names, so
 * lookups ignore case. GetSchemas reads one file per database name and indexes every table in it.
 * Table, field-name and primary-key queries then read from those indexes and build their own
 * caches on first use. A table lookup that misses reloads every database already loaded and tries
 * once more before throwing, so a table added to a loaded file can still be found later.
 */
using Legal.G2Bridge.G2ENV;
using JalsaLia.Database;
using JalsaLia.Util;
using Legal.G2Bridge.G2Storage.Provider;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Legal.G2Bridge.G2Storage
{
    public class G2DBSchemaRepository : ISchemaRepository, ISchemaRepositoryUtil
    {
        static G2DBSchemaRepository _instance = null;

        public static G2DBSchemaRepository Instance
        {
            get
            {
                if (_instance == null) _instance = new G2DBSchemaRepository();
                return _instance;
            }
        }

        /// <summary>
        /// スキーマのロード
        /// </summary>
        public static IList<DBSchema> Schemas(string dbName)
        {
            // The static helpers go through the lazily created singleton, so they share its
            // caches.
            return Instance.GetSchemas(dbName);
        }

        /// <summary>
        /// テーブルのスキーマ定義を取得
        /// </summary>
        public static SchemaTable GetTableDef(string tableName)
        {
            return Instance.GetSchemaTable(tableName);
        }

        /// <summary>
        /// プライマリーキーが設定されているフィールドのみ
        /// </summary>
        public static Dictionary<string, SchemaField> GetPrimaryKeyDef(string tableName)
        {
            return Instance.GetPrimaryKeys(tableName);
        }

        /// <summary>
        /// スキーマのロード
        /// パスは$(LglOrgFilesDir)\SysData\DataSetup\SchemaDef\[dbName].xml
        /// </summary>
        private static IList<DBSchema> loadSchemas(string dbName)
        {
            List<DBSchema> schemas = new List<DBSchema>();
            // For dbName "Legal" the path ends in SchemaDef\Legal.xml. SymbolMap expands the
            // $(LglOrgFilesDir) symbol before the existence check.
            string path = "$(LglOrgFilesDir)\\SysData\\DataSetup\\SchemaDef\\" + dbName + ".xml";
            string filePath = SymbolMap.Instance.GetEvalString(path);
            // A missing file gives an empty list rather than null, and GetSchemas caches that
            // empty result like any other.
            if (File.Exists(filePath))
            {
                DBSchema schema = new DBSchema();
                schema.LoadFrom(filePath);
                schemas.Add(schema);
            }
            return schemas;
        }

        private Dictionary<string, IList<DBSchema>> _schemaMap = new Dictionary<string, IList<DBSchema>>();

        private Dictionary<string, SchemaTable> _tableMap = new Dictionary<string, SchemaTable>();

        private Dictionary<string, Dictionary<string, SchemaField>> _pkeyMap = new Dictionary<string, Dictionary<string, SchemaField>>();

        /// <summary>
        /// Per table, maps each lower-cased field name to its declared spelling. ReloadSchemas does
        /// not clear this map.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _fieldMap = new Dictionary<string, Dictionary<string, string>>();


        public void ReloadSchemas()
        {
            // The names are copied before the maps are cleared, so the same databases can be
            // loaded again from their files.
            var schemaNames = new List<string>(_schemaMap.Keys);
            _pkeyMap.Clear();
            _tableMap.Clear();
            _schemaMap.Clear();

            foreach (var dbName in schemaNames)
            {
                GetSchemas(dbName);
            }
        }

        public IList<DBSchema> GetSchemas(string dbName)
        {
            //dbNameを大文字、小文字を区別しない形にして、キーとする。
            string cannonicalDBName = dbName.ToLower();
            if (_schemaMap.Keys.Contains(cannonicalDBName) == false)
            {
                IList<DBSchema> schemas = loadSchemas(dbName);
                if (schemas != null)
                {
                    _schemaMap.Add(cannonicalDBName, schemas);
                    foreach (DBSchema schema in schemas)
                    {
                        foreach (SchemaTable table in schema.Catalog.Tables)
                        {
                            string tableName = table.Name.ToLower();
                            // One table index is shared across all databases, so a table name that
                            // appears in two loaded files makes Add throw.
                            _tableMap.Add(tableName, table);
                        }
                    }
                }
            }
            return _schemaMap[cannonicalDBName];
        }

        public SchemaTable GetSchemaTable(string tableName)
        {
            string cannonicalTableName = tableName.ToLower();
            if (_tableMap.Keys.Contains(cannonicalTableName))
            {
                return _tableMap[cannonicalTableName];
            }
            // This refreshes only databases already requested through GetSchemas. A table in a
            // database that was never loaded still ends in the exception below.
            this.ReloadSchemas();
            if (_tableMap.Keys.Contains(cannonicalTableName))
            {
                return _tableMap[cannonicalTableName];
            }
            throw new Exception("テーブルが見つかりません。");
        }

        public IDictionary<string, string> FieldMap(string tableName)
        {
            Dictionary<string, string> result = null;
            try
            {
                // For a table that declares field CustID, the cached map holds "custid" →
                // "CustID", so callers can recover the declared spelling from any casing.
                if (!_fieldMap.ContainsKey(tableName.ToLower()))
                {
                    SchemaTable schema = this.GetSchemaTable(tableName);
                    if (schema == null) return null;
                    Dictionary<string, string> fMap = new Dictionary<string, string>();
                    foreach (SchemaField field in schema.Fields)
                    {
                        fMap.Add(field.Name.ToLower(), field.Name);
                    }
                    _fieldMap.Add(tableName.ToLower(), fMap);
                }
                result = _fieldMap[tableName.ToLower()];
            }
            catch { }
            return result;
        }

        public bool IsFieldExist(string tableName, string fieldName)
        {
            if (StringUtility.IsBlank(tableName)) return false;
            if (StringUtility.IsBlank(fieldName)) return false;

            IDictionary<string, string> fieldMap = this.FieldMap(tableName);
            if (fieldMap == null) return false;
            // The check ignores case because the map keys were lower-cased when the map was built.
            if (fieldMap.ContainsKey(fieldName.ToLower())) return true;

            return false;
        }

        public Dictionary<string, SchemaField> GetPrimaryKeys(string tableName)
        {
            string cannonicalTableName = tableName.ToLower();
            if (_pkeyMap.Keys.Contains(cannonicalTableName))
            {
                return _pkeyMap[cannonicalTableName];
            }

            SchemaTable table = GetSchemaTable(tableName);
            if (table == null)
                return null;

            Dictionary<string, SchemaField> pkeys = new Dictionary<string, SchemaField>();

            // A table without a primary key gets an empty dictionary, which is cached like any
            // other result.
            if (table.PrimaryKey != null)
            {
                //プライマリーキーを先に登録
                foreach (string fieldName in table.PrimaryKey.Fields)
                {
                    // Entries are added in the order of PrimaryKey.Fields. A key field that names
                    // no field in the table is left out.
                    foreach (SchemaField sf in table.Fields)
                    {
                        if (StringUtility.IsEqual(fieldName, sf.Name))
                        {
                            pkeys.Add(fieldName.ToLower(), sf);
                            break;
                        }
                    }
                }
            }
            if (!_pkeyMap.ContainsKey(cannonicalTableName))
            {
                _pkeyMap.Add(cannonicalTableName, pkeys);
            }
            return pkeys;
        }
    }
}
