/*
 * Tests that SikibetuSelectVM turns a TSJTeikyouData entry into its display text and grouped code,
 * and that the offer-form check stops on a missing field and names it in its message.
 * Reception-number rows show an era date, the number with its branch, and the same-rank sign.
 * Rank-number rows show the rank and sign with no date. With a blank main number only the date is
 * left. The check is called through reflection on the class's Instance, ValidationOfferform and
 * ErrMessage members.
 */
using System;
using Legal.Sikibetu.Teikyou.Model;
using Legal.Sikibetu.Teikyou.UI.BoxSikibetu;
using Xunit;

namespace Legal.Tests.Sikibetu
{
    /// <summary>
    /// A row of the list of identification entries held in a box (AppendByBoxSikibetu): the reception
    /// or rank number as the user reads it, and the code in four groups of three; and the check of
    /// an entry before its offer form is made (SikibetuSakuseiUtil, whose message the check lists).
    /// </summary>
    public class SikibetuSelectTests
    {
        [Fact]
        public void ReceptionNumberRow_ShowsJapaneseDateNumberBranchAndSameRankSign()
        {
            var data = new TSJTeikyouData
            {
                UketukeSyubetu = "受付番号",
                UketukeDate = "20130312",
                UketukeHonban = "123",
                UketukeEdaban = "4",
                UketukeDoujuniHugou = "（あ）",
                InitializedTokiShikibetsuJoho = "ABC123def456",
            };
            var row = new SikibetuSelectVM(data);

            // The eight-digit date becomes a Heisei date (2013 gives year 25), UketukeHonban 123
            // and UketukeEdaban 4 are joined as 第123-4号, and the sign follows.
            Assert.Equal("平成25年3月12日第123-4号（あ）", row.SikibetuInfo);
            // The twelve characters are cut into four groups of three with hyphens between them,
            // and letter case is kept.
            Assert.Equal("ABC-123-def-456", row.FormatTokiShikibetsuJoho);
        }

        [Fact]
        public void RankNumberRow_ShowsRankAndSignWithoutDate()
        {
            var data = new TSJTeikyouData
            {
                UketukeSyubetu = "順位番号",
                UketukeDate = "20130312",
                UketukeJuniBangou = "5",
                UketukeDoujuniHugou = "（い）",
            };

            // UketukeDate is set here, yet the rank form leaves it out of the text.
            Assert.Equal("5（い）", new SikibetuSelectVM(data).SikibetuInfo);
        }

        [Fact]
        public void ReceptionWithoutNumberShowsOnlyTheDate()
        {
            var data = new TSJTeikyouData
            {
                UketukeSyubetu = "受付番号",
                UketukeDate = "20130312",
                UketukeHonban = "",
                UketukeEdaban = "4",
            };

            // An empty UketukeHonban drops the whole number part, so the branch 4 is not shown
            // either.
            Assert.Equal("平成25年3月12日", new SikibetuSelectVM(data).SikibetuInfo);
        }

        [Fact]
        public void OfferFormCheck_ThatStopsOnAMissingLotNumberReportsThisEntry()
        {
            // Passing true to GetType makes the test fail at once if the class cannot be found.
            Type type = typeof(SikibetuSelectVM).Assembly.GetType("Legal.Sikibetu.Util.Private.SikibetuSakuseiUtil", true);
            object util = type.GetProperty("Instance").GetValue(null);
            Func<TSJTeikyouData, bool> check = d => (bool)type.GetMethod("ValidationOfferform").Invoke(util, new object[] { d });
            Func<string> message = () => (string)type.GetMethod("ErrMessage").Invoke(util, null);

            // GimusyaSimei is the one required field left unset in this entry.
            var noName = new TSJTeikyouData { BukkenSyubetu = "土地", Syozai = "千代田区", Tiban = "1番", GimusyaJuusyo = "東京都", CryptSikibetu = "x" };
            Assert.False(check(noName));
            Assert.Contains("申請者氏名が未入力です", message());

            var noLot = new TSJTeikyouData { BukkenSyubetu = "土地", Syozai = "千代田区", Tiban = null, GimusyaSimei = "甲野太郎", GimusyaJuusyo = "東京都", CryptSikibetu = "x" };
            Assert.False(check(noLot));
            Assert.Contains("所在または地番家屋番号が未入力です", message());
            // The earlier entry's error is no longer in the message, so each check starts its
            // message afresh.
            Assert.DoesNotContain("申請者氏名", message());
        }
    }
}
