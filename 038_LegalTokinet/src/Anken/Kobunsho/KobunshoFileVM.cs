/*
 * Wraps one official-document PDF path for display and printing; FileName is derived from that
 * path on each read.
 */
using System.IO;
using JalsaLia.UI.Core.Util;

namespace Legal.Tokinet.Anken.Kobunsho
{
    /// <summary>
    /// 公文書PDF1件
    /// </summary>
    public class KobunshoFileVM : VMBase
    {
        public KobunshoFileVM(string filePath)
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// 公文書PDFのフルパス
        /// </summary>
        public string FilePath { get; private set; }

        public string FileName
        {
            get { return Path.GetFileName(this.FilePath); }
        }
    }
}
