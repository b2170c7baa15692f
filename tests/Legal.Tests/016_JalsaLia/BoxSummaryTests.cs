using System;
using JalsaLia.Util;
using Xunit;
using BoxSelectSummary = JalsaLia.QUABEVIK.Box.BoxSelect.BoxSummary;

namespace Legal.Tests.JalsaLia016
{
    /// <summary>
    /// The rows of the BOX picker: BoxSelectVM turns each record of the BOX table into a BoxSummary
    /// (the view model itself holds a WPF collection view and cannot load under Mono).
    /// </summary>
    public class BoxSummaryTests
    {
        [Fact]
        public void ABoxRecordReadsAsItsSummary()
        {
            var kvb = new KVBag();
            kvb.SetValue("lngBoxNo", "1203");
            kvb.SetValue("strTitle", "売買");
            kvb.SetValue("strIraisyaName", "山田");
            kvb.SetValue("strTantousyaName", "佐藤");
            kvb.SetValue("lngCreateDate", "20240305");

            var summary = BoxSelectSummary.Attatch(kvb);

            Assert.Equal(1203, summary.BoxNo);
            Assert.Equal("売買", summary.Title);
            Assert.Equal("山田", summary.Iraisya);
            Assert.Equal("佐藤", summary.Tantousya);
            Assert.Equal(new DateTime(2024, 3, 5), summary.CreateDate);
            Assert.Same(kvb, summary.Content);
        }

        [Fact]
        public void MissingOrBrokenFieldsReadAsEmpty()
        {
            var kvb = new KVBag();
            kvb.SetValue("lngBoxNo", "x");
            kvb.SetValue("lngCreateDate", "2024");

            var summary = BoxSelectSummary.Attatch(kvb);

            Assert.Equal(0, summary.BoxNo);
            Assert.Equal(string.Empty, summary.Title);
            Assert.Null(summary.CreateDate);
            Assert.Null(BoxSelectSummary.Attatch(null));
        }
    }
}
