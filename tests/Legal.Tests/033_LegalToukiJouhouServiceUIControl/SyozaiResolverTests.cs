using System;
using System.Collections.Generic;
using System.Linq;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms;
using Xunit;

namespace Legal.Tests.TJSNavigator
{
    /// <summary>
    /// The location pages of the registry site: each link is a callNextProc anchor, sometimes
    /// with line breaks or character references inside.
    /// </summary>
    public class SyozaiResolverTests
    {
        private static TJSWdSyozaiLinkItem Link(string code, string text)
        {
            string href = "JavaScript:callNextProc('" + code + "', 195)";
            return new TJSWdSyozaiLinkItem(href, "<a href=\"" + href + "\">" + text + "</a>");
        }

        private static SyozaiResolver Resolver(string syozaiText, string tibanCode = null)
        {
            TJSSyozaiCtx ctx = new TJSSyozaiCtx();
            ctx.SyozaiText = syozaiText;
            ctx.TibanCode = tibanCode;
            SyozaiResolver r = new SyozaiResolver();
            r.SetSyozaiCtx(ctx);
            return r;
        }

        private class ListSelector : ITJSSyozaiSelector
        {
            public PrefectureCode Prefecture;
            public string PickText;
            public List<string> Offered = new List<string>();

            public PrefectureCode SelectPrefecture(ITJSSyozaiSelectionCtx ctx)
            {
                return this.Prefecture;
            }

            public TJSWdSyozaiLinkItem SelectLinkItem(ITJSSyozaiSelectionCtx ctx)
            {
                this.Offered = ctx.LinkItems.Select(l => l.TJSCharStringValue.ToPlainFixLenString()).ToList();
                return ctx.LinkItems.FirstOrDefault(l => l.TJSCharStringValue.ToPlainFixLenString().StartsWith(this.PickText));
            }
        }

        [Fact]
        public void ResolvesCityTownAndStreetFromTheLocationText()
        {
            SyozaiResolver r = Resolver("東京都千代田区霞ヶ関一丁目");
            Assert.Equal("東京都", r.GetPrefectureName());

            // The longest link that starts the text wins; markup whitespace is not part of a name.
            TJSWdSyozaiLinkItem[] cities = { Link("101", "千代田"), Link("102", "\r\n  千代田区\r\n"), Link("103", "中央区") };
            Assert.Equal(cities[1].HRef, r.GetSyozaiSentakuHref(cities, TJWdSyozaiSentakuMode.City, false));
            Assert.Equal("霞ケ関一丁目", r.RemainValue);

            // ヶ and ケ compare equal.
            TJSWdSyozaiLinkItem[] towns = { Link("201", "霞ケ関"), Link("202", "永田町") };
            Assert.Equal(towns[0].HRef, r.GetSyozaiSentakuHref(towns, TJWdSyozaiSentakuMode.Town, false));
            Assert.Equal("一丁目", r.RemainValue);

            // Kanji numerals match the site's full-width digits; a character reference is one character.
            TJSWdSyozaiLinkItem[] streets = { Link("301", "１丁目"), Link("302", "２丁目&amp;") };
            Assert.Equal(streets[0].HRef, r.GetSyozaiSentakuHref(streets, TJWdSyozaiSentakuMode.Street, false));
            Assert.Equal(string.Empty, r.RemainValue);
            Assert.Equal("２丁目&", streets[1].TJSCharStringValue.ToPlainFixLenString());
        }

        [Fact]
        public void GlyphImagesAndPrivateUseCharactersMatchTheirPlainForms()
        {
            // A character the site draws as an image is read from the image's file name.
            SyozaiResolver r = Resolver("大阪府茨木市駅前");
            r.GetPrefectureName();
            TJSWdSyozaiLinkItem[] cities = { Link("271", "<img src=\"/gaiji/0000B0F101.jpg\" alt=\"\">木市"), Link("272", "高槻市") };
            Assert.Equal(cities[0].HRef, r.GetSyozaiSentakuHref(cities, TJWdSyozaiSentakuMode.City, false));
            Assert.Equal("駅前", r.RemainValue);

            // A private-use glyph typed in the location text matches the site's plain character.
            SyozaiResolver g = Resolver("兵庫県\uE363屋市");
            g.GetPrefectureName();
            TJSWdSyozaiLinkItem[] hyogo = { Link("281", "芦屋市"), Link("282", "西宮市") };
            Assert.Equal(hyogo[0].HRef, g.GetSyozaiSentakuHref(hyogo, TJWdSyozaiSentakuMode.City, false));
        }

        [Fact]
        public void ParcelCodeMatchesByLinkCodeAndZerosEndTheSelection()
        {
            SyozaiResolver r = Resolver(null, "13101001000");
            Assert.Equal("東京都", r.GetPrefectureName());

            TJSWdSyozaiLinkItem[] cities = { Link("102", "中央区"), Link("101", "千代田区") };
            Assert.Equal(cities[1].HRef, r.GetSyozaiSentakuHref(cities, TJWdSyozaiSentakuMode.City, false));
            Assert.Equal("001000", r.RemainValue);

            // Two codes that both start the remainder but lead to different pages are ambiguous;
            // the same page twice is not.
            TJSWdSyozaiLinkItem same1 = Link("001", "一番町");
            TJSWdSyozaiLinkItem same2 = Link("001", "一番町（続き）");
            Assert.Equal(same1.HRef, r.GetSyozaiSentakuHref(new[] { same1, same2 }, TJWdSyozaiSentakuMode.Town, false));
            Assert.Equal("000", r.RemainValue);

            // A remainder of zeros ends the selection where the page allows it.
            Assert.Equal("選択終了", r.GetSyozaiSentakuHref(new[] { Link("555", "x") }, TJWdSyozaiSentakuMode.Street, true));
        }

        [Fact]
        public void NextRequestWithLocationTextMatchesByNameAfterAParcelCode()
        {
            // The engine keeps one resolver and hands it each request's location in turn.
            SyozaiResolver r = Resolver(null, "13101001000");
            TJSSyozaiCtx next = new TJSSyozaiCtx();
            next.SyozaiText = "東京都千代田区一番町";
            r.SetSyozaiCtx(next);
            Assert.Equal("東京都", r.GetPrefectureName());

            TJSWdSyozaiLinkItem[] cities = { Link("102", "中央区"), Link("101", "千代田区") };
            Assert.Equal(cities[1].HRef, r.GetSyozaiSentakuHref(cities, TJWdSyozaiSentakuMode.City, false));
            Assert.Equal("一番町", r.RemainValue);
        }

        [Fact]
        public void AmbiguousOrUnknownLocationCancelsTheRequestWithoutASelector()
        {
            SyozaiResolver r = Resolver("東京都千代田区");
            r.GetPrefectureName();
            TJSWdSyozaiLinkItem[] twins = { Link("101", "千代田区"), Link("109", "千代田区") };
            // The request ends as cancelled (an internal TJSNavigationException with CancelSeikyuu).
            Exception e = Assert.ThrowsAny<Exception>(
                () => r.GetSyozaiSentakuHref(twins, TJWdSyozaiSentakuMode.City, false));
            Assert.Equal("TJSNavigationException", e.GetType().Name);
            Assert.Equal("所在が特定できませんでした", e.Message);

            SyozaiResolver none = Resolver("どこか");
            Assert.Equal("都道府県が特定できませんでした",
                Assert.ThrowsAny<Exception>(() => none.GetPrefectureName()).Message);
        }

        [Fact]
        public void SelectorIsAskedWhenTheTextDoesNotDecide()
        {
            ListSelector sel = new ListSelector { Prefecture = PrefectureCode.SplitSyozai("大阪府").Prefecture, PickText = "北区" };
            SyozaiResolver r = Resolver("梅田");
            r.SetSyozaiSelector(sel);
            Assert.Equal("大阪府", r.GetPrefectureName());

            TJSWdSyozaiLinkItem[] cities = { Link("271", "北区"), Link("272", "中央区") };
            Assert.Equal(cities[0].HRef, r.GetSyozaiSentakuHref(cities, TJWdSyozaiSentakuMode.City, true));
            // The user is also offered to end the selection; the pick uses up the text.
            Assert.Equal(new[] { "北区", "中央区", "選択終了/〔次候補〕" }, sel.Offered);
            Assert.Equal(string.Empty, r.RemainValue);

            sel.PickText = "選択終了";
            Assert.Equal("選択終了", r.GetSyozaiSentakuHref(cities, TJWdSyozaiSentakuMode.Town, true));
        }
    }
}
