/*
 * Round-trips an IDPairList through an XML file in a TempDir. It checks the element path the file
 * is written with, and that an entry is found again by its Uid after loading.
 */
using System;
using System.IO;
using System.Xml;
using JalsaLia.Sync.IDMap;
using JalsaLia.Util.Xml;
using Xunit;

namespace Legal.Tests.JalsaLiaUtil
{
    public class XmlCvtUtilityTests
    {
        [Fact]
        public void IDPairList_SavesUnderItsRootPathAndLoadsBack()
        {
            using (var t = new TempDir())
            {
                string file = t.Combine("idmap.xml");
                Guid uid = Guid.NewGuid();
                var list = new IDPairList();
                list.Add(new IDPair { Uid = uid, ProductName = "LTNext", TableName = "staff", EntityID = "42" });

                Assert.True(IDPairList.SaveXmlFile(file, list));
                var doc = new XmlDocument();
                doc.Load(file);
                // Element names are lower case under the idpairlist root; this XPath is checked
                // against the raw file, not through LoadXmlFile.
                Assert.Equal("staff", doc.GetXPathStringValue("/idpairlist/idpair/tablename"));

                IDPairList loaded = IDPairList.LoadXmlFile(file);
                // GetAt finds the pair by the Uid given at Add.
                IIDPair pair = loaded.GetAt(uid);
                Assert.Equal("LTNext", pair.ProductName);
                Assert.Equal("42", pair.EntityID);

                // A missing file or a missing root element gives null, as the callers document.
                Assert.Null(IDPairList.LoadXmlFile(t.Combine("none.xml")));
                File.WriteAllText(file, "<other/>");
                Assert.Null(IDPairList.LoadXmlFile(file));
            }
        }

    }
}
