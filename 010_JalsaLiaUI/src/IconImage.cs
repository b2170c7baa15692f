/*
 * Builds icon file paths from a fixed folder layout under the application's startup folder.
 * IconImage exposes one shared CRUDImage for the "Common" key. Each CRUDImage property yields an
 * ImagePair for one named subfolder, and the pair gives the full paths of that subfolder's master
 * and mono images. Only paths are combined; no file is checked or opened.
 */
using System.IO;
using JalsaLia.Util.IO;

namespace JalsaLia.UI
{
    public class IconImage
    {
        /// <summary>
        /// Computed once and shared by every caller of Common.
        /// </summary>
        private static string _basePath = Path.Combine(FileUtility.GetAppStartupPath(), "AppResource\\Icons");
        private static CRUDImage _common = new CRUDImage(_basePath, "Common");

        public static JalsaLia.UI.CRUDImage Common
        {
            get { return _common; }
        }

        public IconImage()
        {
        }
    }

    /// <summary>
    /// createNew(新規), readOnly(参照), Update(更新), Delete(削除)
    /// の画像フルパスを取得するプロパティ類。
    /// </summary>
    public class CRUDImage
    {
        private string _basePath = string.Empty;
        private string _key = string.Empty;

        private const string PATH_DEFAULT = "Default";
        private const string PATH_NEW = "New";
        private const string PATH_EDIT = "Edit";
        private const string PATH_DELETE = "Delete";
        private const string PATH_SEARCH = "Search";

        private string getCurrentPathName()
        {
            return Path.Combine(_basePath, _key);
        }

        /// <summary>
        /// A failure in Path.Combine, such as a null key, yields an empty string, so the pair's
        /// paths become the bare file names.
        /// </summary>
        private string getPathName(string Literal)
        {
            try
            {
                string retPath = Path.Combine(this.getCurrentPathName(), Literal);
                return retPath;
            }
            catch
            {
                return string.Empty;
            }
        }

        public CRUDImage(string basePath, string key)
        {
            _basePath = basePath;
            _key = key;
        }
        /// <summary>
        /// Each read builds a new ImagePair. Common.NewImage.Master resolves to the startup folder
        /// followed by AppResource\Icons\Common\New\master.png.
        /// </summary>
        public ImagePair DefaultImage
        {
            get { return new ImagePair(this.getPathName(PATH_DEFAULT)); }
        }
        public ImagePair NewImage
        {
            get { return new ImagePair(this.getPathName(PATH_NEW)); }
        }
        public ImagePair EditImage
        {
            get { return new ImagePair(this.getPathName(PATH_EDIT)); }
        }
        public ImagePair DeleteImage
        {
            get { return new ImagePair(this.getPathName(PATH_DELETE)); }
        }
        public ImagePair SearchImage
        {
            get { return new ImagePair(this.getPathName(PATH_SEARCH)); }
        }
        public ImagePair GetCustomImage(string Key)
        {
            return new ImagePair(this.getPathName(Key));
        }
    }

    public class ImagePair
    {
        private string MASTER_FILE_NAME = "master.png";
        private string MONO_FILE_NAME = "mono.png";
        private string _path = string.Empty;

        public ImagePair(string path)
        {
            _path = path;
        }
        public string Master
        {
            get { return Path.Combine(_path, MASTER_FILE_NAME); }
        }
        public string Mono
        {
            get { return Path.Combine(_path, MONO_FILE_NAME); }
        }
    }
}
