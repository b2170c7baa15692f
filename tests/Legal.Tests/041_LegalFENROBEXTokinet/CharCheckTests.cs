using Legal.FENROBEX.Tokinet.DataModel;
using Xunit;

namespace Legal.Tests.FENROBEXTokinet
{
    public class CharCheckTests
    {
        [Fact]
        public void Form_text_passes_with_JIS_X_0208_kanji_and_kana_and_fails_on_other_characters()
        {
            Assert.True(CharCheckUtil.CheckShinseishoXml("東京都千代田区霞が関一丁目１番１号　山田太郎　ヤマダ", false).IsOk);
            // JIS X 0208's cent, pound and not signs pass; its wave dash, double bar and minus are refused in a form
            Assert.True(CharCheckUtil.CheckShinseishoXml("¢£¬", false).IsOk);
            Assert.Equal("〜,‖,−", CharCheckUtil.CheckShinseishoXml("１〜２‖−", false).GetErrorCharsString());
            // half-width kana, ASCII, tab and line breaks are allowed in the form
            Assert.True(CharCheckUtil.CheckShinseishoXml("ｱｲｳ abc\t123\r\n", false).IsOk);

            var r = CharCheckUtil.CheckShinseishoXml("髙橋﨑𠮷", false);
            Assert.False(r.IsOk);
            Assert.Contains("髙", r.GetErrorCharsString());
            Assert.Contains("﨑", r.GetErrorCharsString());
        }

        [Fact]
        public void Circled_numbers_pass_only_for_real_estate_registration()
        {
            Assert.False(CharCheckUtil.CheckShinseishoXml("①", false).IsOk);
            Assert.True(CharCheckUtil.CheckShinseishoXml("①", true).IsOk);
        }

        [Fact]
        public void Attachment_names_refuse_half_width_kana_that_the_form_allows()
        {
            Assert.True(CharCheckUtil.CheckTempuFileName("委任状_1.pdf", false).IsOk);
            Assert.False(CharCheckUtil.CheckTempuFileName("ｲﾆﾝ.pdf", false).IsOk);
        }
    }
}
