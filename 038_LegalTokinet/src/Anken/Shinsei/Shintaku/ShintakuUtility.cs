/*
 * Resolves a file to preview and opens it with the program associated with its type, first copying
 * it into a work folder when one is given. A single shared instance is created on first use.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Legal.Tokinet.Anken.Shinsei.Shintaku
{
    /// <summary>
    /// 信託ファイルの表示
    /// </summary>
    public class ShintakuUtility
    {
        private static ShintakuUtility _instance = null;
        public static ShintakuUtility Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ShintakuUtility();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 表示するファイルのパスを返します。作業フォルダがあればそこへ複写したもの（既にあれば複写しない）です。
        /// </summary>
        public string GetPreviewFile(PreviewCtx ctx)
        {
            string file = Path.Combine(ctx.Folderpath, ctx.FileName);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException(file);
            }
            if (string.IsNullOrEmpty(ctx.WorkFolder))
            {
                return file;
            }
            // The full path is compared with the work folder's full path, so a name such as ..\x,
            // which resolves to C:\x for work folder C:\w, is rejected.
            string copypath = Path.GetFullPath(Path.Combine(ctx.WorkFolder, ctx.FileName));
            // 作業フォルダの外になる名前は扱いません。
            if (!copypath.StartsWith(Path.GetFullPath(ctx.WorkFolder), StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(ctx.FileName);
            }
            // Creates any subfolders the file name carries.
            Directory.CreateDirectory(Path.GetDirectoryName(copypath));
            // An existing copy is reused as it is, so later changes to the source file are not
            // copied over.
            if (!File.Exists(copypath))
            {
                File.Copy(file, copypath, true);
            }
            return copypath;
        }

        /// <summary>
        /// ファイルを既定のプログラムで開きます。
        /// </summary>
        public void ShowPreview(PreviewCtx ctx)
        {
            Process.Start(GetPreviewFile(ctx));
        }
    }
}
