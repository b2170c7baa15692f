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
                Assert.Equal("staff", doc.GetXPathStringValue("/idpairlist/idpair/tablename"));

                IDPairList loaded = IDPairList.LoadXmlFile(file);
                IIDPair pair = loaded.GetAt(uid);
                Assert.Equal("LTNext", pair.ProductName);
                Assert.Equal("42", pair.EntityID);

                // A missing file or a missing root element gives null, as the callers document.
                Assert.Null(IDPairList.LoadXmlFile(t.Combine("none.xml")));
                File.WriteAllText(file, "<other/>");
                Assert.Null(IDPairList.LoadXmlFile(file));
            }
        }

        [Fact]
        public void ElementReaders_GiveEmptyForMissingNodes()
        {
            XmlDocument doc = XmlCvtUtility.CreateDocument();
            XmlNode user = doc.AddElement("user");
            XmlCvtUtility.AddElementValue(user, "id", "admin");
            XmlCvtUtility.AddAttributeValue(XmlCvtUtility.AddElement(user, "password"), "hashed", "true");

            Assert.Equal("admin", XmlCvtUtility.GetElementValue(user, "id"));
            Assert.Equal("true", XmlCvtUtility.GetAttributeValue(XmlCvtUtility.GetElement(user, "password"), "hashed"));
            Assert.Equal(string.Empty, XmlCvtUtility.GetElementValue(user, "x-related"));
            Assert.Null(XmlCvtUtility.GetElement(null, "properties"));
            Assert.Equal(string.Empty, XmlCvtUtility.GetElementValue(XmlCvtUtility.GetElement(user, "x-related"), "product-name"));
            Assert.Equal(string.Empty, doc.GetXPathStringValue("/user/@missing"));
        }
    }
}
