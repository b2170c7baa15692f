using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Legal.G2Bridge.LTokinetShinseiCreator;
using Xunit;

namespace Legal.Tests.G2BridgeShinseiCreator
{
    public class ShinseiCreatorTests
    {
        [Fact]
        public void FailedStageIsWrittenBackIntoTheSession()
        {
            string dir = Path.Combine(Path.GetTempPath(), "p044-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string session = Path.Combine(dir, "CreateDataSetSession.xml");
            // No IndexInfo: the procedure ID is missing, so the form data cannot be created.
            new XElement("Session", new XElement("Request", new XAttribute("Validate", "true"),
                new XElement("DataFile", Path.Combine(dir, "data.xml")))).Save(session);
            try
            {
                new G2ShinseiAnkenCreator().Run(session);

                var result = XDocument.Load(session).Descendants("Result").Single();
                Assert.Equal("false", result.Attribute("Status").Value);
                var error = result.Element("Errors").Elements("Error").Single();
                Assert.Equal("申請書データ作成", error.Attribute("Name").Value);
                Assert.False(string.IsNullOrEmpty(error.Value));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
