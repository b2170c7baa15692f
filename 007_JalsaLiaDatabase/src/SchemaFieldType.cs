namespace JalsaLia.Database
{
    /// <summary>
    /// Field types of the schema XML; SchemaField parses the upper-cased "type" attribute, e.g.
    /// "varchar:50", against these names.
    /// </summary>
    public enum SchemaFieldType
    {
        VARCHAR,
        MEMO,
        INT,
        LONG
    }
}
