/*
 * Builds a tree of the files and folders that make up one application submission, each with a
 * kind, a shared root folder and a path relative to that root. File entries record their size when
 * they are created, and folder entries add up their children's sizes and flatten them into a list
 * of files on request. SdsSubmitFolderInfo fills itself by walking the disk below its path. The
 * two collections instead fill themselves from the folder's index.rdf: index.rdf itself, the form,
 * its stylesheet and each attachment. The zip collection differs only in leaving out the
 * stylesheet for some procedure IDs.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// IsAttachment depends on the enum order: every kind at or after AttachmentTop counts as an
    /// attachment.
    /// </summary>
    public abstract class SdsSubmitItemInfo
    {
        /// <summary>
        /// 添付情報かどうか
        /// </summary>
        public bool IsAttachment { get { return (this.Shubetsu >= SdsSubmitItemShubetsu.AttachmentTop); } }

        /// <summary>
        /// 提出アイテムの種別
        /// </summary>
        public SdsSubmitItemShubetsu Shubetsu { get; set; }

        /// <summary>
        /// ルートフォルダ
        /// </summary>
        public string RootFolder { get; set; }

        /// <summary>
        /// ルートフォルダからの相対ファイルパス
        /// </summary>
        public string RelPath { get; set; }

        /// <summary>
        /// ファイルフルパス
        /// </summary>
        public string FullPath { get { return System.IO.Path.Combine(this.RootFolder, this.RelPath); } }

        /// <summary>
        /// サイズを取得する
        /// </summary>
        public abstract long Size { get; }

        /// <summary>
        /// 自分以下全てのファイル情報
        /// </summary>
        public abstract SdsSubmitFileInfo[] GetAllFileInfo();

        /// <summary>
        /// URLエンコードした相対パス
        /// </summary>
        public string UrlEncodedRelPath
        {
            get
            {
                // For example "dir\a b.pdf" becomes "dir/a b.pdf" here and "dir/a%20b.pdf" after
                // escaping.
                var urlRelPath = this.RelPath.Replace('\\', '/');
                var encRelPath = Uri.EscapeUriString(urlRelPath);
                return encRelPath;
            }
        }

        /// <summary>
        /// ctor.
        /// </summary>
        protected SdsSubmitItemInfo(SdsSubmitItemShubetsu shubetsu, string rootFolder, string relFileName)
        {
            // The root and relative path are set once here, and every child built by a folder
            // receives the same root.
            this.Shubetsu = shubetsu;
            this.RelPath = relFileName;
            this.RootFolder = rootFolder;
        }
    }
    
    public class SdsSubmitFileInfo : SdsSubmitItemInfo
    {
        /// <summary>
        /// Captured once in the constructor, so later changes to the file on disk are not
        /// reflected.
        /// </summary>
        private long _size;

        internal SdsSubmitFileInfo(SdsSubmitItemShubetsu shubetsu, string rootFolder, string relFileName)
            : base(shubetsu, rootFolder, relFileName)
        {
            // Reads the file at construction. FileInfo.Length throws FileNotFoundException if the
            // file is absent.
            var fInfo = new FileInfo(this.FullPath);
            this._size = fInfo.Length;
        }

        public override long Size
        {
            get { return this._size; }
        }

        public override SdsSubmitFileInfo[] GetAllFileInfo()
        {
            // A file is a leaf, so its flattened list is just itself.
            var retVal = new SdsSubmitFileInfo[1];
            retVal[0] = this;
            return retVal;
        }
    }

    /// <summary>
    /// 提出物情報のベースクラス
    /// </summary>
    public abstract class SdsSubmitFolderInfoBase : SdsSubmitItemInfo, System.Collections.Generic.IEnumerable<SdsSubmitItemInfo>
    {
        /// <summary>
        /// Direct children only. Deeper entries live in the child folders.
        /// </summary>
        private List<SdsSubmitItemInfo> _subItems = new List<SdsSubmitItemInfo>();

        protected SdsSubmitFolderInfoBase(SdsSubmitItemShubetsu shubetsu, string rootFolder, string relFileName)
            : base(shubetsu, rootFolder, relFileName)
        {
        }

        private void AddItem(SdsSubmitItemInfo itemInfo)
        {
            this._subItems.Add(itemInfo);
        }

        /// <summary>
        /// Recursive total. A folder with no files reports 0.
        /// </summary>
        public override long Size
        {
            get
            {
                long size = 0;
                foreach (var item in this._subItems)
                {
                    size += item.Size;
                }
                return size;
            }
        }

        /// <summary>
        /// Depth-first flattening in child order. Folder entries themselves are never included,
        /// only the files below them.
        /// </summary>
        public override SdsSubmitFileInfo[] GetAllFileInfo()
        {
            var list = new List<SdsSubmitFileInfo>();

            foreach (var item in this._subItems)
            {
                var infos = item.GetAllFileInfo();
                if (infos != null && infos.Length > 0)
                {
                    list.AddRange(infos);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Builds the child against this entry's root, so relFileName must be relative to that root
        /// and not to this folder.
        /// </summary>
        protected void AddFileInfo(SdsSubmitItemShubetsu shubetsu, string relFileName)
        {
            var fileInfo = new SdsSubmitFileInfo(shubetsu, this.RootFolder, relFileName);
            this.AddItem(fileInfo);
        }

        /// <summary>
        /// Building the folder entry immediately scans that directory on disk, as
        /// SdsSubmitFolderInfo's constructor shows.
        /// </summary>
        protected void AddDirectoryInfo(SdsSubmitItemShubetsu shubetsu, string relFileName)
        {
            var dirInfo = new SdsSubmitFolderInfo(shubetsu, this.RootFolder, relFileName);
            this.AddItem(dirInfo);
        }

        /// <summary>
        /// Counts only direct children whose kind is an attachment. Files nested inside attachment
        /// folders are not counted.
        /// </summary>
        public int GetAttachmentCount()
        {
            var ic = 0;
            foreach (var item in this._subItems)
            {
                if (item.IsAttachment)
                {
                    ic += 1;
                }
            }
            return ic;
        }

        /// <summary>
        /// Number of direct children, not of all files below.
        /// </summary>
        public int ItemsCount
        {
            get { return this._subItems.Count; }
        }

        #region IEnumerable<SdsSubmitItemInfo> メンバ

        public IEnumerator<SdsSubmitItemInfo> GetEnumerator()
        {
            return this._subItems.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// 汎用フォルダ提出物情報
    /// </summary>
    public class SdsSubmitFolderInfo : SdsSubmitFolderInfoBase
    {
        /// <summary>
        /// Adds the files first and then the subdirectories, recursing into each. Every descendant
        /// gets this folder's kind.
        /// </summary>
        internal SdsSubmitFolderInfo(SdsSubmitItemShubetsu shubetsu, string rootFolder, string relFileName)
            : base(shubetsu, rootFolder, relFileName)
        {
            // Child paths are joined onto this folder's relative path so that they stay relative
            // to the shared root.
            foreach (var item in System.IO.Directory.GetFiles(this.FullPath))
            {
                var fileName = System.IO.Path.GetFileName(item);
                var childRelFileName = System.IO.Path.Combine(relFileName, fileName);
                this.AddFileInfo(shubetsu, childRelFileName);
            }
            foreach (var item in System.IO.Directory.GetDirectories(this.FullPath))
            {
                var fileName = System.IO.Path.GetFileName(item);
                var childRelFileName = System.IO.Path.Combine(relFileName, fileName);
                this.AddDirectoryInfo(shubetsu, childRelFileName);
            }
        }
    }

    public class SdsSubmitShinseiItemCollection : SdsSubmitFolderInfoBase
    {
        /// <summary>
        /// The root entry uses an empty relative path, so its FullPath is the application folder
        /// itself.
        /// </summary>
        internal SdsSubmitShinseiItemCollection(SdsShinseiFolder shinseiFolder)
            : base(SdsSubmitItemShubetsu.ShinseiFoler, shinseiFolder.FolderPath, string.Empty)
        {
            // index.rdf is always added first, and reading its size requires the file to exist.
            this.AddFileInfo(SdsSubmitItemShubetsu.IndexRDF, "index.rdf");

            var sAttrsInfo = shinseiFolder.IndexRdf.ShinseisyoAttrs;
            var fileName = sAttrsInfo.ShinseisyoFileName;
            if (!string.IsNullOrEmpty(fileName))
            {
                this.AddFileInfo(SdsSubmitItemShubetsu.Shinseisho, fileName);
            }
            fileName = sAttrsInfo.StylesheetFileName;
            if (!string.IsNullOrEmpty(fileName))
            {
                this.AddFileInfo(SdsSubmitItemShubetsu.ShinseishoStylesheet, fileName);
            }

            // Off-document attachments are added as whole folders, and the rest as single files
            // tagged as external fonts or annexes.
            foreach (var attachType in shinseiFolder.IndexRdf.GetAttachmentResources())
            {
                if (attachType.IsOffDoc)
                {
                    this.AddDirectoryInfo(SdsSubmitItemShubetsu.AttachmentOffdoc, attachType.FileName);
                }
                else
                {
                    var tmpShubetsu = SdsSubmitItemShubetsu.AttachmentAnnex;
                    if (attachType.IsExFont)
                    {
                        tmpShubetsu = SdsSubmitItemShubetsu.AttachmentExfont;
                    }
                    this.AddFileInfo(tmpShubetsu, attachType.FileName);
                }
            }
        }
    }

    public class SdsSubmitShinseiZipItemCollection : SdsSubmitFolderInfoBase
    {
        /// <summary>
        /// Same contents as SdsSubmitShinseiItemCollection, except that the stylesheet can be left
        /// out.
        /// </summary>
        internal SdsSubmitShinseiZipItemCollection(SdsShinseiFolder shinseiFolder)
            : base(SdsSubmitItemShubetsu.ShinseiFoler, shinseiFolder.FolderPath, string.Empty)
        {
            this.AddFileInfo(SdsSubmitItemShubetsu.IndexRDF, "index.rdf");

            var sAttrsInfo = shinseiFolder.IndexRdf.ShinseisyoAttrs;
            var fileName = sAttrsInfo.ShinseisyoFileName;
            if (!string.IsNullOrEmpty(fileName))
            {
                this.AddFileInfo(SdsSubmitItemShubetsu.Shinseisho, fileName);
            }

            // The stylesheet is left out when the procedure ID starts with HM07, HM08, HM09, HM10
            // or HM12, compared case-insensitively.
            if (!shinseiFolder.TetsuzukiID.StartsWith("HM08", StringComparison.OrdinalIgnoreCase) &&
                !shinseiFolder.TetsuzukiID.StartsWith("HM12", StringComparison.OrdinalIgnoreCase) &&
                !shinseiFolder.TetsuzukiID.StartsWith("HM09", StringComparison.OrdinalIgnoreCase) &&
                !shinseiFolder.TetsuzukiID.StartsWith("HM07", StringComparison.OrdinalIgnoreCase) &&
                !shinseiFolder.TetsuzukiID.StartsWith("HM10", StringComparison.OrdinalIgnoreCase))
            {
                fileName = sAttrsInfo.StylesheetFileName;
                if (!string.IsNullOrEmpty(fileName))
                {
                    this.AddFileInfo(SdsSubmitItemShubetsu.ShinseishoStylesheet, fileName);
                }
            }

            foreach (var attachType in shinseiFolder.IndexRdf.GetAttachmentResources())
            {
                if (attachType.IsOffDoc)
                {
                    this.AddDirectoryInfo(SdsSubmitItemShubetsu.AttachmentOffdoc, attachType.FileName);
                }
                else
                {
                    var tmpShubetsu = SdsSubmitItemShubetsu.AttachmentAnnex;
                    if (attachType.IsExFont)
                    {
                        tmpShubetsu = SdsSubmitItemShubetsu.AttachmentExfont;
                    }
                    this.AddFileInfo(tmpShubetsu, attachType.FileName);
                }
            }
        }
    }
}
