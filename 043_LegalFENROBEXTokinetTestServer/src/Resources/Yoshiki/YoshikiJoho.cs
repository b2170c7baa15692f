/*
 * Wraps one procedure's form resource folder, opened through SdsShinseiFolder. The procedure
 * identity properties read the management section of the folder's index RDF. The package rule is
 * parsed from PackageRule.xml on first access and then kept. Two file operations copy either the
 * submit items or the whole folder to another directory.
 */
using System.IO;
using System.ServiceModel;
using Legal.FENROBEX.Tokinet.DataModel.Rule;
using Legal.FENROBEX.Tokinet.DataModel;
using System.ServiceModel.Channels;

namespace Legal.FENROBEX.Tokinet.TestServer.Resources.Yoshiki
{
    /// <summary>
    /// 様式情報を取り扱うクラスです。
    /// </summary>
    class YoshikiJoho : IYoshiki
    {
        SdsShinseiFolder _snfolder;
        SdsPackageRule _pkgRule;

        internal YoshikiJoho(string folderPath)
        {
            // The folder is opened at construction, so an unreadable folder fails here rather than
            // on first property access.
            _snfolder = SdsShinseiFolder.Open(folderPath);
        }

        private SdsShinseiFolder YoshikiFolder
        {
            get { return _snfolder; }
        }

        private string GetInputStyleSheetFullPath()
        {
            string fname = YoshikiFolder.IndexRdf.ShinseisyoAttrs.StylesheetFileName;
            string fileBaseName = Path.GetFileNameWithoutExtension(fname);
            string ext = Path.GetExtension(fname);

            fileBaseName += "Input"; // ex. input.xsl から inputInput.xsl

            string filename = fileBaseName + ext;

            return Path.Combine(YoshikiFolder.FolderPath, filename);
        }

        private string GetPackageRuleFullPath()
        {
            return YoshikiFolder.MakeFullPath("PackageRule.xml");
        }

        #region IYoshiki メンバ

        public string TetsuzukiID
        {
            get { return YoshikiFolder.IndexRdf.KanriJoho.TetsuzukiID; }
        }

        public string TetsuzukiMeisho
        {
            get { return YoshikiFolder.IndexRdf.KanriJoho.TetsuzukiMeisho; }
        }

        public string TetsuzukiYoshikiMeisho
        {
            get { return YoshikiFolder.IndexRdf.KanriJoho.TetsuzukiYoshikiMeisho; }
        }

        public string TemplateVersion
        {
            get { return YoshikiFolder.IndexRdf.KanriJoho.TemplateVersion; }
        }

        public void CopySubmitItems(string targetDir)
        {
            // The target directory is created if needed, so callers may pass a path that does not
            // exist yet.
            if (!Directory.Exists(targetDir))
                Directory.CreateDirectory(targetDir);

            SdsSubmitShinseiItemCollection submitItemColl = YoshikiFolder.GetSubmitItems();

            foreach (SdsSubmitFileInfo fileInfo in submitItemColl.GetAllFileInfo())
            {
                // Each file keeps its relative layout. Example: RelPath "sub\a.xml" under target
                // "T" becomes T\sub\a.xml, and T\sub is created first.
                string toEntPath = Path.Combine(targetDir, fileInfo.RelPath);
                string toEntDir = Path.GetDirectoryName(toEntPath);

                if (!Directory.Exists(toEntDir))
                    Directory.CreateDirectory(toEntDir);

                // Existing files at the destination are overwritten.
                File.Copy(fileInfo.FullPath, toEntPath, true);
            }
        }

        public ISdsPackageRule PackageRule
        {
            get 
            {
                // Parsed once on first access; later reads return the same instance.
                if (_pkgRule == null)
                    _pkgRule = SdsPackageRule.Open(GetPackageRuleFullPath());

                return _pkgRule;
            }
        }

        public void ExtractTo(string destinationDir)
        {
            YoshikiFolder.CloneCopyTo(destinationDir);
        }

        #endregion
    }
}
