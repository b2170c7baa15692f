/*
 * Names the fixed set of work files used by the database sync, all placed directly under one base
 * directory. That directory's existence is checked once, at construction. Each property joins the
 * base path with a constant file name on every access, and nothing checks whether the file itself
 * exists.
 */
using System.IO;
using JalsaLia.Util.IO;

namespace JalsaLia.Sync
{
    /// <summary>
    /// MmrDB同期で利用するファイル名をここでまとめて返す
    /// </summary>
    /// <remarks>
    /// ファイル同期需要拡大のため。端折ったｗ
    /// </remarks>
    public class SyncFileMap
    {
        /// <summary>
        /// The two-digit prefixes make the six files sort by name from 00 to 05.
        /// </summary>
        private const string EXPORTED = "00export.xml";
        private const string DBSAVED = "01dbsaved.xml";
        private const string DBUPDATED = "02dbupdated.xml";
        private const string DBIDFILE = "03nextid.xml";

        private const string G2IMPORT = "04import.xml";
        private const string G2IDFILE = "05expertid.xml";

        private string _basePath = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="basePath">対象を保存すべき場所</param>
        public SyncFileMap(string basePath)
        {
            // A missing directory throws DirectoryNotFoundException, so every path built later
            // points into a folder that existed when the object was created.
            if (!FileUtility.DirectoryExists(basePath))
            {
                throw new DirectoryNotFoundException("string basePath");
            }

            _basePath = basePath;
        }

        #region properties

        public string BasePath
        {
            get
            {
                return _basePath;
            }
        }

        /// <summary>
        /// For example, a base path of work gives Path.Combine(work, 00export.xml): work, then the
        /// directory separator, then the file name.
        /// </summary>
        public string Exported
        {
            get
            {
                return Path.Combine(_basePath, EXPORTED);
            }
        }

        public string DBSaved
        {
            get
            {
                return Path.Combine(_basePath, DBSAVED);
            }
        }

        public string DBUpdated
        {
            get
            {
                return Path.Combine(_basePath, DBUPDATED);
            }
        }

        public string G2Import
        {
            get
            {
                return Path.Combine(_basePath, G2IMPORT);
            }
        }

        public string DBID
        {
            get
            {
                return Path.Combine(_basePath, DBIDFILE);
            }
        }

        public string G2ID
        {
            get
            {
                return Path.Combine(_basePath, G2IDFILE);
            }
        }

        #endregion
    }

}
