/*
 * Writes a temporary HTML page, starts an Internet Explorer COM instance, wraps the last entry of
 * IeShellWindows as an INetExplorer, navigates it to the page and checks what DocumentCompleted,
 * ReadyState and the loaded HtDocument report.
 */
using System;
using System.IO;
using Legal.MS.HTML;
using Legal.MS.IE;
using Legal.MS.TLB.IE;
using Xunit;

namespace Legal.Tests.LegalMS
{
    /// <summary>
    /// xUnit runs the tests of the Browser collection one at a time, never in parallel with each
    /// other.
    /// </summary>
    [Collection("Browser")]
    public class INetExplorerTests
    {
        [Fact]
        public void OpenBrowserNavigatesAndReportsTheLoadedDocument()
        {
            string page = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(page, "<html><head><title>Nofu</title></head><body><form action=\"http://127.0.0.1/pay\"></form></body></html>");
            InternetExplorerClass ie = new InternetExplorerClass();
            try
            {
                using (IeShellWindows windows = IeShellWindows.CreateInstance())
                using (INetExplorer browser = windows[windows.Count - 1])
                {
                    Uri completed = null;
                    browser.DocumentCompleted += (s, e) => completed = e.Url;
                    browser.Navigate(page);

                    // completed is read right after Navigate returns, so Navigate has to raise
                    // DocumentCompleted before it returns.
                    Assert.Equal(new Uri(page), completed);
                    Assert.Equal(INetExplorer.READYSTATE.READYSTATE_COMPLETE, browser.ReadyState);
                    using (HtDocument doc = browser.Document)
                    {
                        Assert.Equal("Nofu", doc.Title);
                        Assert.Equal("http://127.0.0.1/pay", doc.Forms[0].Action);
                    }
                }
            }
            finally
            {
                // Quit runs in finally so the started browser ends even when an assertion fails.
                ie.Quit();
            }
        }
    }
}
