/*
 * Holds one material in a box: a folder ID, a name, a content type, a creation time and an ordered
 * attachment collection. ImportAttachment has the collection create an entry, has that entry take
 * in the file, and only then adds it, which is why the first import becomes the main attachment.
 * ExternalizeTo writes the fields as named elements. InternalizeFrom reads them back by element
 * name, overwriting the defaults the constructor set, including the generated ID.
 */
using System;
using System.IO;
using JalsaLia.Util;
using Legal.Util.Externalization;

namespace Legal.ToukiJouhouBox
{
    /// <summary>
    /// 登記情報ボックスに収められた資料一件。添付ファイルは資料ごとのフォルダ（ボックスのルート直下、MaterialID名）に置く。
    /// </summary>
    public class ToukiJouhouMaterial : IXStreamable
    {
        private const string TN_MaterialID = "MaterialID";
        private const string TN_Name = "Name";
        private const string TN_ContentType = "ContentType";
        private const string TN_Created = "Created";
        private const string TN_Attachments = "Attachments";

        private ToukiJouhouBox _box;
        private string _materialId;
        private ToukiJouhouAttachmentCollection _attachments;

        /// <summary>
        /// ToukiJouhouMaterialのコンストラクタ
        /// </summary>
        /// <param name="box">この資料が属するボックス</param>
        public ToukiJouhouMaterial(ToukiJouhouBox box)
        {
            _box = box;
            // The "N" format yields 32 hex digits with no hyphens, which makes the value usable as
            // a folder name.
            _materialId = Guid.NewGuid().ToString("N");
            _attachments = new ToukiJouhouAttachmentCollection(this);
            Created = DateTime.Now;
            Name = string.Empty;
            ContentType = string.Empty;
        }

        /// <summary>
        /// 資料フォルダの名前
        /// </summary>
        public string MaterialID
        {
            get { return _materialId; }
        }

        /// <summary>
        /// 資料名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 資料の種類（全部事項の登記情報は "TJS/Zenbujikou"）
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// 作成日時
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// 添付ファイル
        /// </summary>
        public ToukiJouhouAttachmentCollection Attachments
        {
            get { return _attachments; }
        }

        /// <summary>
        /// 最初に取り込んだ添付ファイル（全部事項では登記情報のHTML）。ないときはnull。
        /// </summary>
        public ToukiJouhouAttachment GetMainAttachment()
        {
            // The loop returns on its first pass, so the result is whatever item the collection
            // enumerates first.
            foreach (ToukiJouhouAttachment att in _attachments)
            {
                return att;
            }
            return null;
        }

        /// <summary>
        /// この資料の添付ファイルを収めるフォルダのパス
        /// </summary>
        public string GetMaterialDirPath()
        {
            // The path is computed on each call, not stored, so it follows the box's current root
            // and any _materialId that InternalizeFrom has read in.
            return Path.Combine(_box.RootDirectry, _materialId);
        }

        /// <summary>
        /// 指定のファイルを添付ファイルとして取り込む
        /// </summary>
        /// <param name="fpath">取り込むファイル</param>
        internal ToukiJouhouAttachment ImportAttachment(string fpath)
        {
            ToukiJouhouAttachment att = _attachments.CreateNewAttachment();
            att.ImportFile(fpath);
            // Add comes after ImportFile, so if the import throws, no entry is left in the
            // collection.
            _attachments.Add(att);
            return att;
        }

        #region Serialize

        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            target.ExternalizeElement(TN_MaterialID, _materialId);
            target.ExternalizeElement(TN_Name, Name);
            target.ExternalizeElement(TN_ContentType, ContentType);
            // Created is written as an ISO 8601 string, and ParseFrom reads it back with
            // FromIso8601; the two sides must keep that pairing.
            target.ExternalizeElement(TN_Created, DateTimeUtility.ToIso8601(Created));
            target.ExternalizeElement(TN_Attachments, _attachments);
        }

        private void ParseFrom(IXInternalizeStreamElement es)
        {
            switch (es.ElementName)
            {
                case TN_MaterialID:
                    _materialId = es.ReadString();
                    break;
                case TN_Name:
                    Name = es.ReadString();
                    break;
                case TN_ContentType:
                    ContentType = es.ReadString();
                    break;
                case TN_Created:
                    Created = DateTimeUtility.FromIso8601(es.ReadString());
                    break;
                case TN_Attachments:
                    // Attachments are read into the collection the constructor created, which
                    // keeps its link to this material.
                    _attachments.InternalizeFrom(es);
                    break;
            }
        }

        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            source.ParseFrom(ParseFrom);
        }

        #endregion
    }
}
