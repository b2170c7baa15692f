/*
 * Reads a database schema from XML into tables, fields, keys and indexes. DBSchema.LoadFrom loads
 * a file and hands its root element to SchemaCatalog, which either follows import elements into
 * further files or reads each tables/table element into a SchemaTable. A SchemaTable reads its
 * name and primary key at once but keeps the XML element and parses fields, unique keys and
 * indexes only on first access, caching the lists until ReadFrom is called again. Every element
 * class implements ShemaBase.ReadFrom, which fills the object from one element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace JalsaLia.Database
{
    /// <summary>
    /// Each subclass overwrites its own state from the given element; SchemaField, SchemaKey and
    /// SchemaIndex do not accept a null element.
    /// </summary>
    public abstract class ShemaBase
    {
        public abstract void ReadFrom(XmlElement element);
    }

    //==========================================================================
    public class DBSchema
    {
        public SchemaCatalog Catalog { get; set; }

        /// <summary>
        /// XmlResolver is set to null so external entities and DTDs referenced by the file are not
        /// fetched. Each call builds a new catalog and replaces the previous one.
        /// </summary>
        public void LoadFrom(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file);

            //  create catalog object
            this.Catalog = new SchemaCatalog();
            //  reading content from xml
            this.Catalog.ReadFrom(doc.DocumentElement);
        }
    }

    //==========================================================================
    public class SchemaCatalog : ShemaBase
    {
        public SchemaCatalog()
        {
            Tables = new List<SchemaTable>();
        }

        public List<SchemaTable> Tables { get; private set; }

        /// <summary>
        /// Clears the list once before the recursive read, so imported files all add to the same
        /// list instead of replacing each other.
        /// </summary>
        public override void ReadFrom(XmlElement element)
        {
            Tables.Clear();
            this.ReadFromImpl(element);
        }

        private void ReadFromImpl(XmlElement element)
        {
            if (element == null)
                return;

            // A catalog_merge root, matched without regard to case, holds no tables itself. Each
            // import child names a file, which is read recursively so that imported files may be
            // merges too. Imports must not form a cycle, since each one is followed.
            if (element.Name.Equals("catalog_merge", StringComparison.OrdinalIgnoreCase))
            {
                XmlNodeList importnodes = element.SelectNodes("import");
                if (importnodes != null)
                {
                    // Import paths are resolved against the directory of the document that
                    // contains them; e.g. a merge file at C:\s\all.xml with file="a.xml" loads
                    // C:\s\a.xml.
                    Uri bu = new Uri(element.BaseURI);
                    string pathname = Path.GetDirectoryName(bu.LocalPath);
                    foreach (XmlNode import in importnodes)
                    {
                        //  "file" attribute must be set
                        string file = import.Attributes["file"].Value;
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(Path.Combine(pathname, file));
                        this.ReadFromImpl(doc.DocumentElement);
                    }
                }
            }
            else
            {
                // Any other root is read as a catalog: each tables/table child becomes a
                // SchemaTable, appended in document order.
                XmlNodeList tablelist = element.SelectNodes("tables/table");
                if (tablelist != null)
                {
                    foreach (XmlNode n in tablelist)
                    {
                        SchemaTable st = new SchemaTable();
                        st.ReadFrom(n as XmlElement);
                        Tables.Add(st);
                    }
                }
            }
        }
    }

    //==========================================================================
    public class SchemaTable : ShemaBase
    {
        public SchemaTable() { }

        public string Name { get; set; }

        List<SchemaField> _fields = null;
        public List<SchemaField> Fields
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the list exists, and
                // the inner test stops a second thread that waited on the lock from building it
                // again.
                if (_fields == null)
                {
                    lock (_lock)
                    {
                        if (_fields == null)
                        {
                            List<SchemaField> fields = new List<SchemaField>();
                            // Before any ReadFrom there is no element, so an empty list is cached;
                            // ReadFrom later clears that cache.
                            if (_element != null)
                            {
                                XmlNodeList itemlist = _element.SelectNodes("fields/field");
                                if (itemlist != null)
                                {
                                    foreach (XmlNode n in itemlist)
                                    {
                                        SchemaField i = new SchemaField();
                                        i.ReadFrom(n as XmlElement);
                                        // Built into a local list; _fields is set only once it is
                                        // complete.
                                        fields.Add(i);
                                    }
                                }
                            }
                            _fields = fields;
                        }
                    }
                }

                return _fields;
            }
        }

        /// <summary>
        /// Set directly by ReadFrom from the pkey element; null when the table has none.
        /// </summary>
        public SchemaKey PrimaryKey { get; private set; }

        private List<SchemaKey> _unniqueKeys = null;
        public List<SchemaKey> UnniqueKeys
        {
            get
            {
                if (_unniqueKeys == null)
                {
                    lock (_lock)
                    {
                        // Same double-checked scheme as Fields. The list is assigned only once it
                        // is complete, so readers outside the lock never see it half filled.
                        if (_unniqueKeys == null)
                        {
                            List<SchemaKey> keys = new List<SchemaKey>();

                            if (_element != null)
                            {
                                XmlNodeList itemlist = _element.SelectNodes("ukeys/ukey");
                                if (itemlist != null)
                                {
                                    foreach (XmlNode n in itemlist)
                                    {
                                        SchemaKey i = new SchemaKey();
                                        i.ReadFrom(n as XmlElement);
                                        keys.Add(i);
                                    }
                                }
                            }
                            _unniqueKeys = keys;
                        }
                    }
                }
                return _unniqueKeys;
            }
        }

        private List<SchemaIndex> _indexes = null;
        public List<SchemaIndex> Indexes
        {
            get
            {
                if (_indexes == null)
                {
                    lock (_lock)
                    {
                        if (_indexes == null)
                        {
                            List<SchemaIndex> indexes = new List<SchemaIndex>();

                            if (_element != null)
                            {
                                XmlNodeList itemlist = _element.SelectNodes("indexes/index");
                                if (itemlist != null)
                                {
                                    foreach (XmlNode n in itemlist)
                                    {
                                        SchemaIndex i = new SchemaIndex();
                                        i.ReadFrom(n as XmlElement);
                                        indexes.Add(i);
                                    }
                                }
                            }
                            _indexes = indexes;
                        }
                    }
                }
                return _indexes;
            }
        }

        /// <summary>
        /// Compares with both sides lowered, and a field counts as unique if it appears in any
        /// unique key, composite ones included: with a key on a,b, IsUnique("B") is true. The
        /// primary key is not consulted, and a null fieldName throws.
        /// </summary>
        public bool IsUnique(string fieldName)
        {
            foreach (SchemaKey k in UnniqueKeys)
                foreach (string f in k.Fields)
                {
                    if (f.ToLower() == fieldName.ToLower())
                        return true;
                }

            return false;
        }

        /// <summary>
        /// Collects field names from the primary key, then the unique keys, then the indexes,
        /// keeping the first occurrence of each; the duplicate test is case-sensitive. Example:
        /// pkey id, ukey code,id and index Code give id, code, Code.
        /// </summary>
        public string[] GetIndexStrings()
        {
            List<string> results = new List<string>();

            if (this.PrimaryKey != null)
            {
                foreach (string fn in this.PrimaryKey.Fields)
                {
                    if (results.IndexOf(fn) < 0)
                        results.Add(fn);
                }
            }

            foreach (SchemaKey k in UnniqueKeys)
            {
                foreach (string fn in k.Fields)
                {
                    if (results.IndexOf(fn) < 0)
                        results.Add(fn);
                }
            }

            foreach (SchemaIndex si in Indexes)
            {
                foreach (string fn in si.Fields)
                {
                    if (results.IndexOf(fn) < 0)
                        results.Add(fn);
                }
            }

            return results.ToArray();
        }


        /// <summary>
        /// A null element leaves the table unchanged. Otherwise the name and primary key are read
        /// now, and the three lazy caches are cleared so their next read parses the new element.
        /// </summary>
        public override void ReadFrom(XmlElement element)
        {
            if (element != null)
            {
                this.Name = element.GetAttribute("name");    //  table
                this.PrimaryKey = null;
                XmlElement pk_el = element.SelectSingleNode("pkey") as XmlElement;
                if (pk_el != null)
                {
                    this.PrimaryKey = new SchemaKey();
                    this.PrimaryKey.ReadFrom(pk_el);
                }

                _element = element;
                _fields = null;
                _unniqueKeys = null;
                _indexes = null;
            }
        }

        //  for lazy evaluation
        private static object _lock = new object();
        /// <summary>
        /// The element kept for lazy parsing; the lock above is static, so all SchemaTable
        /// instances share one lock.
        /// </summary>
        private XmlElement _element = null;

    }

    //==========================================================================
    public class SchemaField : ShemaBase
    {
        /// <summary>
        /// FieldType starts as MEMO and CharCount at 0; both keep these values when the type
        /// attribute is missing or cannot be parsed.
        /// </summary>
        public SchemaField()
        {
            this.FieldType = SchemaFieldType.MEMO;
        }

        public string Name { get; set; }
        public SchemaFieldType FieldType { get; set; }

        public bool NotNull { get; set; }
        public string Default { get; set; }
        public int CharCount { get; set; }

        public override void ReadFrom(XmlElement element)
        {
            this.Name = element.GetAttribute("name");

            try
            {
                // A type such as varchar:50 is upper-cased to VARCHAR:50 and split at the first
                // colon into VARCHAR and 50. VARCHAR is then matched against SchemaFieldType names
                // with Enum.Parse, which is case-sensitive here.
                string _type = element.GetAttribute("type");
                if (!JalsaLia.Util.StringUtility.IsBlank(_type))
                    _type = _type.ToUpper();

                int _count = 0;
                if (_type.IndexOf(':') >= 0)
                {
                    _count = int.Parse(_type.Substring(_type.IndexOf(':') + 1));
                    _type = _type.Substring(0, _type.IndexOf(':'));
                }
                this.FieldType = (SchemaFieldType)System.Enum.Parse(typeof(SchemaFieldType), _type);

                // A count of 0 or less, or no colon at all, leaves CharCount as it was.
                if (_count > 0)
                {
                    this.CharCount = _count;
                }
            }
            catch
            {
            }

            // GetAttribute returns an empty string when the attribute is absent, so Default is
            // never null.
            this.Default = element.GetAttribute("default");

            // bool.Parse accepts true or false in any case; a missing or other value throws, the
            // exception is caught, and NotNull stays as it was.
            try
            {
                this.NotNull = bool.Parse(element.GetAttribute("notnull"));
            }
            catch
            {
            }
        }
    }

    //==========================================================================
    public class SchemaKey : ShemaBase
    {
        public SchemaKey()
        {
            Fields = new List<string>();
        }

        public string Name { get; set; }
        public List<string> Fields { get; private set; }

        /// <summary>
        /// Joins the field names with commas, the reverse of the split in ReadFrom: fields a and b
        /// give a,b.
        /// </summary>
        public string GetFieldsString()
        {
            string _ret = string.Empty;

            foreach(string fn in this.Fields)
            {
                if(!string.IsNullOrEmpty(_ret))
                {
                    _ret += ",";
                }

                _ret += fn;
            }

            return _ret;
        }

        /// <summary>
        /// Splits the fields attribute on commas without trimming, so "a, b" yields a and " b", and
        /// "a,,b" keeps an empty middle entry. An empty or absent attribute leaves the list empty.
        /// </summary>
        public override void ReadFrom(XmlElement element)
        {
            this.Name = element.GetAttribute("name");
            this.Fields.Clear();
            string sv = element.GetAttribute("fields");
            if (!string.IsNullOrEmpty(sv))
            {
                foreach (string s in sv.Split(new char[] { ',' }))
                {
                    this.Fields.Add(s);
                }
            }
        }
    }

    //==========================================================================
    public class SchemaIndex : ShemaBase
    {
        /// <summary>
        /// Parsed the same way as SchemaKey; Fields also has a public setter, so it can be replaced
        /// outright.
        /// </summary>
        public SchemaIndex()
        {
            Fields = new List<string>();
        }

        public string Name { get; set; }
        public List<string> Fields { get; set; }

        public string GetFieldsString()
        {
            string _ret = string.Empty;

            foreach(string fn in this.Fields)
            {
                if(!string.IsNullOrEmpty(_ret))
                {
                    _ret += ",";
                }

                _ret += fn;
            }

            return _ret;
        }


        public override void ReadFrom(XmlElement element)
        {
            this.Name = element.GetAttribute("name");
            this.Fields.Clear();
            string sv = element.GetAttribute("fields");
            if (!string.IsNullOrEmpty(sv))
            {
                foreach (string s in sv.Split(new char[] { ',' }))
                {
                    this.Fields.Add(s);
                }
            }
        }
    }

}
