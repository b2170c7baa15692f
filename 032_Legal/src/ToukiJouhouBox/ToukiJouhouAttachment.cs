/*
 * Stands for one file stored in its material's directory under a generated FileID rather than its
 * original name, which is kept in LogicalFileName. ImportFile sets the ID once and copies the
 * source file in, and GetFullPath rebuilds the stored path from the material directory and the
 * FileID. ExternalizeTo and InternalizeFrom write and read the name, the ID and the creation time
 * under three fixed tag names.
 */
using System;
using System.IO;
using Legal.Util.Externalization;

namespace Legal.ToukiJouhouBox
{
    /// <summary>
    /// TJSファイル、過去所定の事項ファイルを表現する。
    /// </summary>
    public class ToukiJouhouAttachment : IXStreamable
    {
        /// <summary>
        /// These tag names are shared by ExternalizeTo and ParseFrom, so renaming one stops
        /// previously saved data from loading that field.
        /// </summary>
        private const string TN_LogicalFileName = "LogicalFileName";
        private const string TN_FileID = "FileID";
        private const string TN_Created = "Created";

        /// <summary>
        /// このファイルが属しているデータアイテム情報
        /// </summary>
        private ToukiJouhouMaterial _material;

        /// <summary>
        /// このファイルを特定するためのFileID
        /// </summary>
        string _fid;

        /// <summary>
        /// 作成日時
        /// </summary>
        DateTime _createdDT = DateTime.Now;

        /// <summary>
        /// ToukiJouhouAttachmentのコンストラクタ
        /// </summary>
        /// <param name="material">当該TJSデータアイテム</param>
        public ToukiJouhouAttachment(ToukiJouhouMaterial material)
        {
            _material = material;
        }

        /// <summary>
        /// ファイルのオリジナルの論理名を保持する
        /// </summary>
        public string LogicalFileName
        {
            get;
            set;
        }

        /// <summary>
        /// このファイルのFileID
        /// </summary>
        public string FileID
        {
            get
            {
                return _fid;
            }
        }

        /// <summary>
        /// 指定されたFileIDとFileIDが一致しているかどうか
        /// </summary>
        /// <param name="fid">FileID</param>
        /// <returns>一致していればtrue</returns>
        public bool IsMatchFileID(string fid)
        {
            // Compares ignoring case and returns false when either side is null or empty, so two
            // attachments without IDs never match.
            return !string.IsNullOrEmpty(_fid) && !string.IsNullOrEmpty(fid) && fid.Equals(_fid, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// このファイルの作成日時
        /// </summary>
        public DateTime Created
        {
            // Only ParseFrom changes this value; ImportFile leaves it at the time the object was
            // built.
            get
            {
                return _createdDT;
            }
        }

        #region Import

        /// <summary>
        /// 指定された物理的ファイルから、論理的ファイル名とファイルIDを生成する
        /// </summary>
        /// <remarks>
        /// このメソッドは、実際のファイルの読み書きは行わない。
        /// FileIDがすでに設定されているときには使用することはできない。
        /// </remarks>
        /// <param name="fpath">物理的ファイルシステム中のファイル名</param>
        private void SetLogicalAndFileID(string fpath)
        {
            if (string.IsNullOrEmpty(fpath))
                throw new Exception("ファイル名が与えられていない");

            if (!string.IsNullOrEmpty(_fid))
                throw new Exception("既にFileIDが設定されている");

            // For a path ending in "abc.html", LogicalFileName becomes "abc.html" and the ID
            // becomes 32 hex digits followed by ".html". The extension is kept, the original name
            // is not.
            this.LogicalFileName = Path.GetFileName(fpath); 

            //拡張子の取得
            string ext = Path.GetExtension(this.LogicalFileName);

            //ファイルIDの生成（[UUID].拡張子）
            _fid = System.Guid.NewGuid().ToString("N") + ext;
        }

        /// <summary>
        /// 物理的ファイルシステム中のファイルを、ToukiJouhouBoxシステムに取り込む
        /// </summary>
        /// <param name="fpath">物理的ファイルシステム中のファイル名</param>
        public void ImportFile(string fpath)
        {
            if (this.HasFile)
                throw new Exception("既にファイルが設定済みです。");

            if (!File.Exists(fpath))
                throw new FileNotFoundException("ファイル(" + fpath + ")がありません");

            // The ID is assigned before the directory is created and the file copied, so if either
            // step throws, HasFile is already true and another ImportFile call is refused.
            SetLogicalAndFileID(fpath);
            //取り込んだ対象ファイルを収める当該データアイテムのパス取得
            string itemDir = _material.GetMaterialDirPath();
            //当該データアイテム用のDirの存在チェック
            if (!Directory.Exists(itemDir))
                //当該データアイテム用のDirの生成
                Directory.CreateDirectory(itemDir);

            string r = Path.Combine(itemDir, this.FileID); //ファイル名の論理名ではなく、ファイルIDを使用する。
            //指定ファイルを取り込み（物理ファイルにコピー）
            File.Copy(fpath, r);
        }

        #endregion

        /// <summary>
        /// ファイルが存在しているかどうか
        /// </summary>
        public bool HasFile
        {
            get
            {
                //FileIDが設定されていれば、trueを返却する。
                if (_fid != null) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// このアタッチメントファイルのフルパスを取得する
        /// </summary>
        /// <returns>このファイルのフルパス</returns>
        public string GetFullPath()
        {
            if (this.HasFile) {
                // Only builds the path and does not check that the file exists on disk.
                return Path.Combine(_material.GetMaterialDirPath(), this.FileID);
            }

            throw new Exception("ファイルが設定されていない項目です");
        }

        #region Serialize

        /// <summary>
        /// このオブジェクトを外化する
        /// </summary>
        /// <param name="target">出力先要素</param>
        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            ExternalizationUtil.ExternalizeElement(target, TN_LogicalFileName, LogicalFileName);
            // The FileID is left out while still null, so a reload gives an attachment whose
            // HasFile is false.
            if (_fid != null)
                ExternalizationUtil.ExternalizeElement(target, TN_FileID, FileID);

            // Written with the default ToString format and read back with DateTime.Parse, so the
            // pair depends on the parse understanding that same format.
            ExternalizationUtil.ExternalizeElement(target, TN_Created, this.Created.ToString());
        }

        private void ParseFrom(IXInternalizeStreamElement es)
        {
            switch (es.ElementName) {
                case TN_LogicalFileName:
                    this.LogicalFileName = es.ReadString();
                    break;
                case TN_FileID:
                    _fid = es.ReadString();
                    break;
                case TN_Created:
                    try {
                        // A value that fails to parse is ignored, and the time set at construction
                        // remains.
                        _createdDT = DateTime.Parse(es.ReadString());
                    } catch { }
                    break;
            }
        }

        /// <summary>
        /// このオブジェクトを内化する
        /// </summary>
        /// <param name="source">入力元要素</param>
        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            ExternalizationUtil.ParseFrom(source, new ExternalizationUtil.ParseFromCallback(ParseFrom));
        }

        #endregion
    }
}
