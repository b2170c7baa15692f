using Legal.Sikibetu.Teikyou.Model;
using Legal.Sikibetu.Teikyou.UI.BoxSikibetu;
using Xunit;

namespace Legal.Tests.Sikibetu
{
    /// <summary>
    /// A row of the list of identification entries held in a box (AppendByBoxSikibetu): the reception
    /// or rank number as the user reads it, and the code in four groups of three.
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

            Assert.Equal("平成25年3月12日第123-4号（あ）", row.SikibetuInfo);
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

            Assert.Equal("平成25年3月12日", new SikibetuSelectVM(data).SikibetuInfo);
        }
    }
}
