/*
 * Saves an edited OkugakiTemplate to a temporary file and checks that a new instance loads the
 * same position, size and text.
 */
using Legal.Tests.JalsaLiaUtil;
using Legal.Tokinet.Anken.Okugaki;
using Xunit;

namespace Legal.Tests.LegalTokinet
{
    /// <summary>
    /// /Action=OkugakiOption: the endorsement template that OkugakiDialog edits is saved and read back.
    /// </summary>
    public class OkugakiTemplateTests
    {
        [Fact]
        public void An_edited_template_is_saved_and_loaded_back()
        {
            using (var t = new TempDir())
            {
                string file = t.Combine("okugaki.xml");
                // Y has a fractional part, so the check shows it is not rounded. The text is
                // checked with Contains, so how its line break comes back is not tested.
                var edited = new OkugakiTemplate() { X = 20, Y = 250.5, Size = 9, Text = "【文書名】の写し\r\n【日付】" };
                edited.Save(file);

                var loaded = new OkugakiTemplate();
                loaded.Load(file);
                Assert.Equal(20d, loaded.X);
                Assert.Equal(250.5d, loaded.Y);
                Assert.Equal(9d, loaded.Size);
                Assert.Contains("【文書名】の写し", loaded.Text);
            }
        }
    }
}
