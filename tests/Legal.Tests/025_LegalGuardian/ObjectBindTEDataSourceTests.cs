/*
 * Checks how ObjectBindTEDataSource resolves 【…】 template paths against objects added under a
 * name. Names and property names are joined by ・, and a list item is picked by a full-width
 * one-based index in 〈〉. 〈数〉 gives the item count as text, and an unknown path yields null and -1
 * unless ForceExistValue is set.
 */
using System;
using Legal.Guardian.AppUpdate;
using Legal.Guardian.Model.ObjectBind;
using Legal.Guardian.Model.SDM;
using Xunit;

namespace Legal.Tests.LegalGuardianTests
{
    public class ObjectBindTEDataSourceTests
    {
        private static KitManifestValue ManifestWithPaths(params string[] paths)
        {
            var m = new KitManifestValue();
            m.Version = new SDMVersionValue(new Version(2, 0));
            foreach (string p in paths)
            {
                var res = new KitResourceValue();
                res.Path = new SDMStringValue(p);
                m.KitResources.Add(res);
            }
            return m;
        }

        [Fact]
        public void TemplatePathsReadPropertiesListItemsByOneBasedIndexAndCounts()
        {
            var ds = new ObjectBindTEDataSource();
            ds.AddObject("キット", ManifestWithPaths("a.dll", "b.dll", "c.dll"));

            // 〈２〉 is one-based, so it selects the second resource, b.dll.
            Assert.Equal("b.dll", ds.GetStringValue("【キット・KitResources〈２〉・Path】"));
            // The version built as new Version(2, 0) reads as "2.0".
            Assert.Equal("2.0", ds.GetStringValue("【キット・Version】"));
            Assert.Equal(3, ds.GetCollectionCount("【キット・KitResources】"));
            Assert.Equal("3", ds.GetStringValue("【キット・KitResources〈数〉】"));
        }

        [Fact]
        public void EraYearMonthOfAReiwaDateNamesItsEra()
        {
            var ds = new ObjectBindTEDataSource();
            ds.AddObject("日付", new SDMDateTimeValue(new DateTime(2020, 5, 1)));

            // 2020 is Reiwa year 2; the text includes the era name, and the digits are full-width.
            Assert.Equal("令和２年５月", ds.GetStringValue("【日付・元号年月】"));
        }

        [Fact]
        public void AnUnknownPathIsNullUnlessValuesAreForcedToExist()
        {
            var ds = new ObjectBindTEDataSource();
            ds.AddObject("キット", ManifestWithPaths("a.dll"));

            Assert.Null(ds.GetStringValue("【キット・NoSuchItem】"));
            Assert.Equal(-1, ds.GetCollectionCount("【キット・NoSuchItem】"));
            ds.ForceExistValue = true;
            Assert.Equal(string.Empty, ds.GetStringValue("【キット・NoSuchItem】"));
            Assert.Equal(0, ds.GetCollectionCount("【キット・NoSuchItem】"));
        }
    }
}
