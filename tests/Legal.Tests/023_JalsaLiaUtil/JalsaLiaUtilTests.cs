using System;
using System.IO;
using JalsaLia.Model.UserAccount;
using JalsaLia.Util;
using Legal.Guardian.Model.SDM;
using Xunit;

namespace Legal.Tests.JalsaLiaUtil
{
    public class WarekiTests
    {
        [Theory]
        [InlineData(2019, 4, 30, "平成31年4月30日")]
        [InlineData(2019, 5, 1, "令和1年5月1日")]
        [InlineData(1989, 1, 7, "昭和64年1月7日")]
        [InlineData(1989, 1, 8, "平成1年1月8日")]
        public void EraChangesOnItsFirstDay(int y, int m, int d, string expected)
        {
            Assert.Equal(expected, DateTimeUtility.GetWarekiDateString(new DateTime(y, m, d)));
        }

        [Fact]
        public void DateTimeAndNull()
        {
            Assert.Equal("令和6年3月5日 9時7分", DateTimeUtility.GetWarekiDateTimeString(new DateTime(2024, 3, 5, 9, 7, 0)));
            Assert.Equal(string.Empty, DateTimeUtility.GetWarekiDateString(null));
        }

        [Fact]
        public void SdmDateShowsFullWidthEraYear()
        {
            SDMDateTimeValue value = new SDMDateTimeValue(new DateTime(2024, 12, 25));
            Assert.Equal("６", value.Nen);
            Assert.Equal("１２", value.Tsuki);
            Assert.Equal("２５", value.Hi);
        }
    }

    public class SimpleDateTests
    {
        [Fact]
        public void SimpleStringsRoundTripAndRejectOtherText()
        {
            DateTime? dt = new DateTime(2024, 12, 31, 23, 59, 58);
            Assert.Equal("20241231235958", dt.GetSimpleDateTimeString());
            Assert.Equal("20241231", DateTimeUtility.GetSimpleDateString(dt));
            Assert.Equal(dt, "20241231235958".GetDateTimeFromSimpleDateTimeString());
            Assert.Equal(new DateTime(2024, 12, 31), DateTimeUtility.GetDateTimeFromSimpleDateString("20241231"));
            Assert.Null(DateTimeUtility.GetDateTimeFromSimpleDateString("20241332"));
            Assert.Null(DateTimeUtility.GetDateTimeFromSimpleDateString(""));
            Assert.Equal(string.Empty, DateTimeUtility.GetSimpleDateTimeString(null));
        }

        [Fact]
        public void DigitFormKeepsTheSecond()
        {
            DateTime dt = new DateTime(2023, 1, 2, 3, 4, 5);
            Assert.Equal(20230102030405L, CastUtility.TimeToDigit(dt));
            Assert.Equal(dt, CastUtility.TimeFromDigit(CastUtility.ToLong("20230102030405")));
            Assert.Equal(DateTime.MinValue, CastUtility.TimeFromDigit(CastUtility.ToLong("abc")));
            Assert.Equal(-1, CastUtility.ToInt("x"));
            Assert.Equal(7, CastUtility.ToInt(" 7 ", -1));
        }
    }

    public class WidthTests
    {
        [Theory]
        [InlineData("ｶﾞｯｺｳ ﾊﾟﾝ 12-A", "ガッコウ　パン　１２－Ａ")]
        [InlineData("ｳﾞｨｰﾅｽ｡", "ヴィーナス。")]
        [InlineData("東京都千代田区1丁目", "東京都千代田区１丁目")]
        public void HankakuAndZenkakuConvertBothWays(string hankaku, string zenkaku)
        {
            Assert.Equal(zenkaku, StringUtility.HankakuToZenkaku(hankaku));
            Assert.Equal(hankaku, zenkaku.ZenkakuToHankaku());
        }

        [Fact]
        public void LoneSoundMarksAndKanaCase()
        {
            Assert.Equal("ア゛", "ｱﾞ".HankakuToZenkaku());
            Assert.Equal("やまだ　たろう", "ヤマダ　タロウ".ToHiragana());
            Assert.Equal("ヤマダ　タロウ", "やまだ　たろう".ToKatakana());
        }

        [Fact]
        public void CanonicalKeysAndQuotes()
        {
            Assert.Equal("searchexecution", " SearchExecution ".Cannonicate());
            Assert.Equal("C:\\a b", "\"C:\\a b\"".DeQuote("\""));
            Assert.Equal("'x'", StringUtility.EnQuote("x"));
            Assert.True(StringUtility.IsEqual(null, string.Empty));
        }
    }

    public class KVBagXmlTests
    {
        [Fact]
        public void BagRoundTripsThroughXmlWithKeysMatchedWithoutCase()
        {
            string path = Path.GetTempFileName();
            try
            {
                KVBag bag = new KVBag();
                bag["PasswordHeader"] = "<a & \"b\">　全角";
                bag["Span"] = "30";
                bag.SetValue("Empty", "");
                KVBag.SaveXmlFile(path, bag);

                KVBag loaded = KVBag.LoadXmlFile(path);
                Assert.Equal(3, loaded.Count);
                Assert.Equal("<a & \"b\">　全角", loaded["passwordheader"]);
                Assert.Equal("", loaded["EMPTY"]);
                Assert.Null(loaded["missing"]);
                string span;
                Assert.True(loaded.GetValue("span", out span));
                Assert.Equal("30", span);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AuthorityRolesSurviveTheKVBagListFile()
        {
            string path = Path.GetTempFileName();
            try
            {
                Authority auth = new Authority("user01");
                auth.AddRole(AuthorityMember.ROLE_ADMIN);
                auth.AddRole(AuthorityMember.ROLE_USER);
                KVBagList.SaveXmlFile(path, auth.ToKVBagList());

                KVBagList list = KVBagList.LoadXmlFile(path);
                Assert.Equal(2, list.Count);
                Authority loaded = new Authority("user01");
                loaded.FromKVBagList(list);
                Assert.Equal(new[] { AuthorityMember.ROLE_ADMIN, AuthorityMember.ROLE_USER }, loaded.Role);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void CopyFromOverlaysAndCloneIsIndependent()
        {
            KVBag bag = new KVBag();
            bag["user"] = "admin";
            bag["path"] = "a.mdb";
            KVBag other = new KVBag();
            other["PATH"] = "b.mdb";
            bag.CopyFrom(other);
            Assert.Equal("admin", bag["user"]);
            Assert.Equal("b.mdb", bag["path"]);

            IKVBag clone = bag.CloneKVBag();
            clone["user"] = "x";
            Assert.Equal("admin", bag["user"]);
        }
    }
}
