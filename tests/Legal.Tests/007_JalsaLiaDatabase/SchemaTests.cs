/*
 * Tests that DBSchema.LoadFrom reads a table catalog from XML on disk. The XML can be a single
 * catalog file or a catalog_merge file whose import entries are resolved against the merge file's
 * own folder. Each test instance gets its own temporary folder: the constructor creates it and
 * Dispose deletes it with its contents. Write places each XML string in that folder before it is
 * loaded.
 */
using System;
using System.IO;
using System.Linq;
using JalsaLia.Database;
using Xunit;

namespace Legal.Tests.JalsaLiaDatabase
{
    public class SchemaTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance keeps runs apart, and because xUnit builds a new instance for
        /// every fact, each test starts with an empty folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "schema-" + Guid.NewGuid().ToString("N"));

        public SchemaTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The name may include a subfolder, as the merge test's sub/staff.xml does, but that
        /// subfolder must already exist because File.WriteAllText does not create folders.
        /// </summary>
        private string Write(string name, string xml)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, xml);
            return path;
        }

        /// <summary>
        /// One table with a primary key, a two-field unique key, a two-field index that repeats the
        /// primary key field, and three fields whose types cover a sized varchar and a type name
        /// the loader has no mapping for.
        /// </summary>
        private const string StaffXml =
            "<catalog><tables>"
            + "<table name=\"Staff\">"
            + "<pkey fields=\"StaffID\"/>"
            + "<ukeys><ukey name=\"u1\" fields=\"Code,Mail\"/></ukeys>"
            + "<indexes><index name=\"i1\" fields=\"Name,StaffID\"/></indexes>"
            + "<fields>"
            + "<field name=\"StaffID\" type=\"long\" notnull=\"true\"/>"
            + "<field name=\"Name\" type=\"varchar:50\" default=\"none\"/>"
            + "<field name=\"Memo\" type=\"blob\"/>"
            + "</fields></table>"
            + "</tables></catalog>";

        [Fact]
        public void LoadFrom_ReadsTablesFieldsAndKeys()
        {
            DBSchema schema = new DBSchema();
            schema.LoadFrom(Write("db.xml", StaffXml));

            SchemaTable table = schema.Catalog.Tables.Single();
            Assert.Equal("Staff", table.Name);
            Assert.Equal(new[] { "StaffID" }, table.PrimaryKey.Fields);

            SchemaField id = table.Fields[0], name = table.Fields[1], memo = table.Fields[2];
            Assert.Equal(SchemaFieldType.LONG, id.FieldType);
            Assert.True(id.NotNull);
            Assert.Equal(SchemaFieldType.VARCHAR, name.FieldType);
            // The type text varchar:50 is split at the colon into the VARCHAR type and a CharCount
            // of 50.
            Assert.Equal(50, name.CharCount);
            Assert.Equal("none", name.Default);
            Assert.False(name.NotNull);
            // An unknown type name keeps the MEMO default.
            Assert.Equal(SchemaFieldType.MEMO, memo.FieldType);

            // GetIndexStrings lists each key field once, in key order: StaffID from the primary
            // key, Code and Mail from u1, then Name from i1, with i1's second StaffID left out as
            // a duplicate.
            Assert.Equal(new[] { "StaffID", "Code", "Mail", "Name" }, table.GetIndexStrings());
            // IsUnique matches without regard to case, so mail finds Mail in unique key u1, while
            // Name, which appears only in a plain index, is not unique.
            Assert.True(table.IsUnique("mail"));
            Assert.False(table.IsUnique("Name"));
        }

        [Fact]
        public void LoadFrom_CatalogMerge_ImportsFilesRelativeToTheMergeFile()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "sub"));
            // The import path sub/staff.xml resolves against main.xml's folder, so it is found
            // under the test folder and not under the working directory.
            Write(Path.Combine("sub", "staff.xml"), StaffXml);
            Write("box.xml", "<catalog><tables><table name=\"Box\"><fields><field name=\"lngBoxID\" type=\"int\"/></fields></table></tables></catalog>");
            string merge = Write("main.xml", "<catalog_merge><import file=\"sub/staff.xml\"/><import file=\"box.xml\"/></catalog_merge>");

            DBSchema schema = new DBSchema();
            schema.LoadFrom(merge);

            // Tables come out in import order, so Staff is first and Box is second; the second
            // table's int type maps to INT.
            Assert.Equal(new[] { "Staff", "Box" }, schema.Catalog.Tables.Select(t => t.Name));
            Assert.Equal(SchemaFieldType.INT, schema.Catalog.Tables[1].Fields.Single().FieldType);
        }
    }
}
