/*
 * Tests CommonDataAccessor, which reads and writes common data as XML: property entries (bukken),
 * involved parties (kanyosya), family links between parties, and documents (syorui) with their
 * anchors. One test reads a parsed sample through the accessors. A second builds data in code,
 * serializes XmlContent and parses it back. A third checks how MensekiUtility converts area
 * strings to and from the plain decimal common format.
 */
using System.Linq;
using System.Xml.Linq;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using Xunit;

namespace Legal.Tests.JalsaLiaExternalAccess
{
    public class CommonDataAccessorTests
    {
        /// <summary>Common data as an application sends it: properties, people, a family and a document with its anchor.</summary>
        private const string Sample = @"<commonData>
  <summary><title>相続登記</title></summary>
  <bukken><type>Toti</type><syozai>千代田区霞が関一丁目</syozai><bango>1番2</bango><timoku>宅地</timoku><tiseki>123.45</tiseki></bukken>
  <bukken><type>Kubun</type><syozai>千代田区丸の内二丁目</syozai><tatemonoBango>2番3の101</tatemonoBango><yukamenseki>65.2</yukamenseki></bukken>
  <kanyosya elementId='k1'><type>Kojin</type><shi>山田</shi><mei>一郎</mei><address>東京都千代田区</address><buildingNumber>101号</buildingNumber></kanyosya>
  <kanyosya elementId='k2'><shi>山田</shi><mei>花子</mei></kanyosya>
  <kanyosya elementId='k3'><shi>山田</shi><mei>太郎</mei></kanyosya>
  <kanyosya elementId='k4'><shi>株式会社山田商事</shi></kanyosya>
  <family><isSingle>false</isSingle>
    <spouseList><link><id>k1</id></link><link><id>k2</id></link></spouseList>
    <childList><link><id>k3</id></link></childList>
  </family>
  <syorui><title>遺産分割協議書</title><fileType>pdf</fileType>
    <anchor><appId>JALBEVIK</appId><service>document</service><paramKey>documentid:d-9</paramKey></anchor>
  </syorui>
</commonData>";

        [Fact]
        public void SampleCommonDataReadsThroughTheAccessors()
        {
            // Reading starts from an already parsed XElement; each child element of the sample
            // shows up in the matching list in document order.
            var data = new CommonDataAccessor(XElement.Parse(Sample));

            Assert.Equal("相続登記", data.Summary.Title);
            Assert.Equal(2, data.BukkenList.Count);
            var toti = data.BukkenList[0];
            Assert.Equal(BukkenType.Toti, toti.Type);
            Assert.Equal("123.45", toti.Tiseki);
            // The Toti entry leaves SikitikenList null, while the Kubun entry gets a list even
            // though the sample gives it no such element, so the list depends on the type.
            Assert.Null(toti.SikitikenList);
            Assert.Equal(BukkenType.Kubun, data.BukkenList[1].Type);
            Assert.NotNull(data.BukkenList[1].SikitikenList);

            var ichiro = data.KanyosyaList[0];
            // Name joins shi and mei with a full-width space, and AddressLine joins address and
            // buildingNumber in the same way.
            Assert.Equal("山田　一郎", ichiro.Name);
            Assert.Equal("東京都千代田区　101号", ichiro.AddressLine);
            // Neither k3 nor k4 has a type element, so GuessTypeByName decides from the name text
            // alone: k4 comes out Hojin and k3 comes out Kojin.
            Assert.Equal(KanyosyaType.Hojin, data.KanyosyaList[3].GuessTypeByName());
            Assert.Equal(KanyosyaType.Kojin, data.KanyosyaList[2].GuessTypeByName());

            // k1 and k2 share one spouseList, so GetSpouses for k1 returns the other member only,
            // k2, and not k1 itself.
            Assert.Equal(new[] { "k2" }, data.GetSpouses(ichiro).Select(k => k.ElementId));
            // With both parents given, the childList of their family yields k3; with null as the
            // second parent this two-spouse family yields nothing, while the write test below
            // shows a one-spouse family where null does find the child.
            Assert.Equal(new[] { "k3" }, data.GetChildren(ichiro, data.KanyosyaList[1]).Select(k => k.ElementId));
            Assert.Empty(data.GetChildren(ichiro, null));
            // A party counts as in a family when any family list links to it, as the childList
            // links k3; k4 is linked from no list.
            Assert.True(data.IsExistKanyosyaInFamily(data.KanyosyaList[2]));
            Assert.False(data.IsExistKanyosyaInFamily(data.KanyosyaList[3]));

            var syorui = data.SyoruiList.Single();
            Assert.Equal("遺産分割協議書", syorui.Title);
            Assert.Equal("JALBEVIK", syorui.Anchor.AppId);
            // The anchor's paramKey documentid:d-9 is split at the colon into a ParamList entry
            // whose key is documentid and whose value is d-9.
            Assert.Equal("d-9", syorui.Anchor.ParamList["documentid"]);
        }

        [Fact]
        public void WrittenCommonDataStoresAreasInTheCommonFormatAndReadsBack()
        {
            // The parameterless constructor starts with empty lists that can be filled and then
            // serialized through XmlContent.
            var data = new CommonDataAccessor();
            var bukken = new BukkenAccessor(BukkenType.Tatemono);
            // Two lines in display formats with full-width digits: ４５㎡６７ and ３０平方メートル, which the
            // read-back assertion expects as 45.67 and 30.
            bukken.Yukamenseki = "４５㎡６７\n３０平方メートル";
            bukken.Tiseki = "１２３㎡４５";
            data.BukkenList.Add(bukken);
            var father = new KanyosyaAccessor(KanyosyaType.Kojin) { ElementId = "p1", Shi = "佐藤", Mei = "一" };
            var son = new KanyosyaAccessor(KanyosyaType.Kojin) { ElementId = "p2", Shi = "佐藤", Mei = "二郎" };
            data.KanyosyaList.Add(father);
            data.KanyosyaList.Add(son);
            var family = new FamilyAccessor { IsSingle = true };
            family.SpouseList.Add(new LinkItemAccessor<KanyosyaAccessor> { LinkItem = father });
            family.ChildList.Add(new LinkItemAccessor<KanyosyaAccessor> { LinkItem = son });
            data.FamilyList.Add(family);

            var xml = XElement.Parse(data.XmlContent.ToString());
            // The serialized XML itself is checked, which shows the conversion happens on write:
            // １２３㎡４５ is stored as 123.45.
            Assert.Equal("123.45", xml.Element("bukken").Element("tiseki").Value);

            var read = new CommonDataAccessor(xml);
            // The Replace lets the assertion hold whether the stored line break comes back as CRLF
            // or LF; each line is converted on its own.
            Assert.Equal("45.67\n30", read.BukkenList[0].Yukamenseki.Replace("\r\n", "\n"));
            Assert.Equal(BukkenType.Tatemono, read.BukkenList[0].Type);
            // Family links survive the round trip: p1 is the only spouse, so GetChildren with a
            // null second parent finds p2, whose Name is again joined with a full-width space.
            Assert.Equal("佐藤　二郎", read.GetChildren(read.KanyosyaList[0], null).Single().Name);
        }

        [Fact]
        public void AreaFormatsConvertFromTheCommonFormat()
        {
            // ToCommonFormat turns full-width digits into ASCII and a centre ㎡ into a decimal
            // point, drops a trailing unit, and leaves a bare integer when nothing follows the ㎡.
            Assert.Equal("123.45", MensekiUtility.ToCommonFormat("１２３㎡４５"));
            Assert.Equal("123.45", MensekiUtility.ToCommonFormat("123.45平方メートル"));
            Assert.Equal("123", MensekiUtility.ToCommonFormat("123㎡"));

            // CenterUnit puts ㎡ where the decimal point was, so 123.45 becomes 123㎡45, and a whole
            // number gets a trailing ㎡, so 123 becomes 123㎡.
            Assert.Equal("123㎡45", MensekiUtility.ToFormat("123.45", MensekiFormat.CenterUnit, false));
            Assert.Equal("123㎡", MensekiUtility.ToFormat("123", MensekiFormat.CenterUnit, false));
            // ToFormat accepts input that is not yet in the common format, so １２３㎡４５ is normalized
            // first and then given the trailing unit.
            Assert.Equal("123.45㎡", MensekiUtility.ToFormat("１２３㎡４５", MensekiFormat.EndUnit, false));
            // EndUnitJP appends the spelled-out unit, and NoneUnit gives the bare decimal.
            Assert.Equal("123.45平方メートル", MensekiUtility.ToFormat("123.45", MensekiFormat.EndUnitJP, false));
            Assert.Equal("123.45", MensekiUtility.ToFormat("123㎡45", MensekiFormat.NoneUnit, false));
            // Passing true as the last argument gives full-width digits in the output.
            Assert.Equal("１２３㎡４５", MensekiUtility.ToFormat("123.45", MensekiFormat.CenterUnit, true));
        }
    }
}
