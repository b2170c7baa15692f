/*
 * Tests the application-creation step in two ways: the external LTokinetShinseiCreator program
 * driven by a session file, and G2ShinseiAnkenCreator run in process for a failing session.
 * InstallYoshiki has to run after G2Folders.Use, because ResourceInfo takes its feed and resource
 * paths from those folders. The first test writes data.xml, an annex and a session Request into a
 * temporary folder, starts the program, and reads both the Result the program writes back into the
 * same session file and the Shinsei folder it builds. The second test checks that a failure is
 * recorded under the name of its stage in the session's Result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Legal.G2Bridge.LTokinetShinseiCreator;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using Legal.Tests.FENROBEXTokinet;
using Legal.Tests.LegalG2Bridge;
using Xunit;

namespace Legal.Tests.G2BridgeShinseiCreator
{
    [Collection("UserFolders")]
    public class ShinseiCreatorTests
    {
        /// <summary>
        /// The procedure ID names the form's folder and is also the session's TetsudukiID; the two
        /// must match for the program to find this form.
        /// </summary>
        private const string Kenri = "HM0501200110001";

        /// <summary>
        /// The procedure's latest form among this machine's downloaded resources, up to date with the share:
        /// its index.rdf, form and package rule, in the folder that ResourceUpdateManager names.
        /// </summary>
        private static void InstallYoshiki()
        {
            var info = ResourceInfo.Create(DownloadResourceType.Yoshiki);
            var feed = new ResourceFeed { Title = "様式", Published = DateTime.Today, Updated = DateTime.Today, Link = "1" };
            // The same feed is written to both the share path and the local path, so the local
            // copy matches the share.
            feed.SaveTo(info.ShareFeedPath);
            feed.SaveTo(info.LocalFeedPath);
            string folder = Path.Combine(info.CurrentLocalResouceFolder, "様式", "不動産", Kenri);
            // The package rule turns on a size check with the limit 100000, a check of annex marks
            // listing pdf, and a character check.
            string rule = ShinseiFolderMaker.Rule("<SizeCheck check=\"true\">100000</SizeCheck><AnnexMarkCheck check=\"true\"><li>pdf</li></AnnexMarkCheck><CharCheck check=\"true\"/>");
            // The index.rdf is taken from a folder that ShinseiFolderMaker builds, and a fee block
            // with a name reading and a payment amount is inserted just before the signature
            // block.
            string rdf = File.ReadAllText(Path.Combine(ShinseiFolderMaker.Make(Kenri, ""), "index.rdf")).Replace("<署名情報/>",
                "<手数料情報><Resource><氏名フリガナ/><納付情報><Resource><手数料額/></Resource></納付情報></Resource></手数料情報><署名情報/>");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "index.rdf"), rdf);
            // The form's control fields start empty; the test later expects 提出先コード to hold 0101,
            // the 登記所コード given in data.xml.
            File.WriteAllText(Path.Combine(folder, "shinsei.xml"), "<登記申請書><制御情報><提出先コード/><提出先名称/><委任状有無/></制御情報><申請書情報/></登記申請書>");
            File.Copy(rule, Path.Combine(folder, "PackageRule.xml"), true);
        }

        /// <summary>
        /// LTokinetShinseiCreator as 038's ShinseiDataSet starts it, on a rights registration of two applicants
        /// and two properties with an annex.
        /// </summary>
        [Fact]
        public void ProgramBuildsTheApplicationFolderOfTheSessionsProcedure()
        {
            G2Folders.Use();
            InstallYoshiki();
            // Each run works in its own uniquely named temporary folder, which is deleted in the
            // finally block.
            string dir = Path.Combine(Path.GetTempPath(), "p044-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            new XElement("申請データ", new XElement("制御情報", new XElement("委任状有無", "無")),
                new XElement("登記申請書", new XElement("申請書情報",
                    new XElement("申請手続き情報", new XElement("宛先登記所", new XElement("登記所コード", "0101"), new XElement("宛先登記所名", "東京法務局"))),
                    new XElement("申請人情報", new XElement("申請人", new XElement("氏名", "登記 太郎")), new XElement("申請人", new XElement("氏名", "登記 花子"))),
                    new XElement("申請物件", new XElement("物件", new XElement("所在", "千代田区一丁目")), new XElement("物件", new XElement("所在", "千代田区二丁目"))))))
                .Save(Path.Combine(dir, "data.xml"));
            File.WriteAllText(Path.Combine(dir, "ininjo.pdf"), "pdf");
            string session = Path.Combine(dir, "CreateDataSetSession.xml");
            // Validate is on and FenrobexValidate is off; DataFile and the annex are given by name
            // only, so they are found beside the session file.
            new XElement("Session", new XElement("Request", new XAttribute("Validate", "true"), new XAttribute("FenrobexValidate", "false"),
                new XElement("DataFile", "data.xml"),
                new XElement("TenpuFiles", new XElement("TenpuFile", new XAttribute("DocumentType", "annex"), "ininjo.pdf")),
                new XElement("IndexInfo", new XElement("TetsudukiID", Kenri), new XElement("Nofusya", "トウキ タロウ")))).Save(session);
            try
            {
                // The program is expected to sit in the test assembly's base folder.
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LTokinetShinseiCreator.exe");
                using (var p = Process.Start(new ProcessStartInfo(exe, "/SessionFile=\"" + session + "\"") { UseShellExecute = false }))
                {
                    // The program gets at most 60 seconds; if it has not ended by then, the test
                    // fails here.
                    Assert.True(p.WaitForExit(60000), "LTokinetShinseiCreator did not end");
                }

                // Single requires the program to have written exactly one Result element into the
                // session file.
                var result = XDocument.Load(session).Descendants("Result").Single();
                // The whole Result goes into the failure message, so any errors the program wrote
                // show up when this check fails.
                Assert.True("true" == result.Attribute("Status").Value, result.ToString());
                Assert.Equal(Kenri, result.Element("IndexInfo").Element("TetsudukiID").Value);
                Assert.Contains(result.Element("FileInfos").Elements("FileInfo"), f => f.Attribute("DocumentType").Value == "annex" && f.Attribute("About").Value == "ininjo.pdf");
                // The built form is written to a Shinsei subfolder of the session's folder; both
                // applicants and both properties must be in it, with the annex copied beside it.
                var form = XDocument.Load(Path.Combine(dir, "Shinsei", "shinsei.xml"));
                Assert.Equal(2, form.Descendants("申請人").Count());
                Assert.Equal(2, form.Descendants("物件").Count());
                Assert.Equal("0101", form.Root.Element("制御情報").Element("提出先コード").Value);
                Assert.True(File.Exists(Path.Combine(dir, "Shinsei", "ininjo.pdf")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FailedStageIsWrittenBackIntoTheSession()
        {
            string dir = Path.Combine(Path.GetTempPath(), "p044-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string session = Path.Combine(dir, "CreateDataSetSession.xml");
            // No IndexInfo: the procedure ID is missing, so the form data cannot be created.
            new XElement("Session", new XElement("Request", new XAttribute("Validate", "true"),
                new XElement("DataFile", Path.Combine(dir, "data.xml")))).Save(session);
            try
            {
                // Run is expected to record the failure in the session file and return, because
                // the assertions below read that file.
                new G2ShinseiAnkenCreator().Run(session);

                var result = XDocument.Load(session).Descendants("Result").Single();
                Assert.Equal("false", result.Attribute("Status").Value);
                var error = result.Element("Errors").Elements("Error").Single();
                // The error's Name is the stage that failed, 申請書データ作成, and its text must not be
                // empty.
                Assert.Equal("申請書データ作成", error.Attribute("Name").Value);
                Assert.False(string.IsNullOrEmpty(error.Value));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
