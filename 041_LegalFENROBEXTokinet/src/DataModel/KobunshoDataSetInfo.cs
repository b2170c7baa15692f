/*
 * Identifies a data set only by its folder name, which is built from an existing folder or read
 * from and written to XML. MakeClone gives an independent copy because the only field is an
 * immutable string.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 公文書(またはオフライン提出書類)のデータセット1件。データセットは1フォルダで、フォルダ名で識別する。
    /// </summary>
    public class KobunshoDataSetInfo
    {
        /// <summary>
        /// データセットのフォルダ名
        /// </summary>
        public string DirectoryName { get; set; }

        /// <summary>
        /// 指定フォルダをデータセットとする情報を作る。フォルダが無ければ DirectoryNotFoundException。
        /// </summary>
        public static KobunshoDataSetInfo CreateFromDirectory(string dirPath)
        {
            if (string.IsNullOrEmpty(dirPath) || !Directory.Exists(dirPath))
            {
                throw new DirectoryNotFoundException(dirPath);
            }
            KobunshoDataSetInfo info = new KobunshoDataSetInfo();
            // Trailing separators are trimmed first, since GetFileName would otherwise return an
            // empty string; C:\k\A\ gives A.
            info.DirectoryName = Path.GetFileName(dirPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            return info;
        }

        public void SetXElementValues(XElement src)
        {
            this.DirectoryName = src.GetStringValue("DirectoryName");
        }

        public object[] GetXElementValues()
        {
            List<object> lst = new List<object>();
            // A null name is written as an empty element rather than left out.
            lst.Add(new XElement("DirectoryName", this.DirectoryName ?? string.Empty));
            return lst.ToArray();
        }

        public KobunshoDataSetInfo MakeClone()
        {
            return (KobunshoDataSetInfo)this.MemberwiseClone();
        }
    }
}
