/*
 * Checks that TSJTeikyouRequestCtx.CreateSikibetuDataXMLImpl writes SikibetuData.xml into a
 * per-test temporary folder, which Dispose removes. Two calls for the same reception date and
 * number with different property numbers must leave two Sikibetu nodes in call order, so the
 * second call adds to the file instead of replacing the first node.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Legal.Sikibetu.Teikyou.Model;
using Xunit;

namespace Legal.Tests.Sikibetu
{
    /// <summary>
    /// SikibetuData.xml of the offer-form editor: one Sikibetu node a property and reception.
    /// </summary>
    public class SikibetuDataXmlTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "sikibetu048_" + Guid.NewGuid().ToString("N"));

        public SikibetuDataXmlTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Only HdoBangou differs between calls; the reception date 20130409 and number 123 stay
        /// the same, making both properties part of one reception.
        /// </summary>
        private TSJTeikyouData ByNumber(string hdoBangou)
        {
            return new TSJTeikyouData
            {
                WorkPath = _dir,
                Mokuteki = "所有権移転",
                GimusyaSimei = "登記太郎",
                BukkenSyubetu = "土地",
                BukkenKind = "不動産番号",
                HdoBangou = hdoBangou,
                UketukeDate = "20130409",
                UketukeHonban = "123",
            };
        }

        [Fact]
        public void TwoPropertiesOfOneReceptionByNumberKeepTheirOwnNodes()
        {
            var ctx = new TSJTeikyouRequestCtx { WorkPath = _dir, Mokuteki = "所有権移転", GimusyaSimei = "登記太郎" };

            ctx.CreateSikibetuDataXMLImpl(ByNumber("1234567890123"));
            ctx.CreateSikibetuDataXMLImpl(ByNumber("9876543210987"));

            var nodes = XDocument.Load(Path.Combine(_dir, "SikibetuData.xml")).Root.Elements("Sikibetu");
            Assert.Equal(new[] { "1234567890123", "9876543210987" },
                nodes.Select(n => n.Element("Data").Element("Bukken").Element("HdoBangou").Value).ToArray());
        }
    }
}
