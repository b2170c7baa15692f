using System.IO;
using Legal.FENROBEX.Tokinet.WSClient.Extension;
using Legal.G2Bridge.LTokinetShoriJokyo;
using Legal.Tests.LegalG2Bridge;
using Xunit;

namespace Legal.Tests.Legal045
{
    /// <summary>
    /// The inquiry's error report: what the retriever and the engine report through
    /// ShoriJokyoAppErrorReport during one run lands in the report file when the program ends.
    /// </summary>
    [Collection("UserFolders")]
    public class ErrorReportTests
    {
        public ErrorReportTests()
        {
            G2Folders.Use();
            if (File.Exists(ShoriJokyoAppErrorReportWriter.FilePath))
            {
                File.Delete(ShoriJokyoAppErrorReportWriter.FilePath);
            }
        }

        [Fact]
        public void ErrorsOfARun_AreWrittenWhenItFinishes()
        {
            ShoriJokyoAppErrorReportWriter.Init();
            ShoriJokyoAppErrorReport.AddError("通信エラー");
            ShoriJokyoAppErrorReportWriter.AddErrorMessage("未処理の例外");
            Assert.False(File.Exists(ShoriJokyoAppErrorReportWriter.FilePath));

            ShoriJokyoAppErrorReportWriter.Finish();

            string text = File.ReadAllText(ShoriJokyoAppErrorReportWriter.FilePath);
            Assert.Contains("\t通信エラー\r\n", text);
            Assert.Contains("\t未処理の例外\r\n", text);
        }

        [Fact]
        public void ARunWithoutErrors_WritesNothing()
        {
            ShoriJokyoAppErrorReportWriter.Init();
            ShoriJokyoAppErrorReportWriter.Finish();
            Assert.False(File.Exists(ShoriJokyoAppErrorReportWriter.FilePath));
        }
    }
}
