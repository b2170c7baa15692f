/*
 * Keeps the box's materials in a list, in the order they were added, and creates them from files.
 * A TJS download folder becomes one full-record material, with its HTML first and any PDFs after
 * it. A single user file becomes a material named after that file. Remove takes a material out and
 * deletes its folder on disk. Serialization writes each material as a Material element, and
 * loading appends to the list, so internalizing into a non-empty collection adds to what is
 * already there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Legal.ToukiJouhouService.DataModel;
using Legal.Util.Externalization;

namespace Legal.ToukiJouhouBox
{
    /// <summary>
    /// 登記情報ボックス中の資料のコレクション。
    /// </summary>
    public class ToukiJouhouMaterialCollection : IEnumerable<ToukiJouhouMaterial>, IXStreamable
    {
        /// <summary>
        /// 全部事項の登記情報の資料種類
        /// </summary>
        private const string CT_TJSZenbujikou = "TJS/Zenbujikou";
        /// <summary>
        /// 利用者が取り込んだファイルの資料種類
        /// </summary>
        private const string CT_UserContents = "User/Contents";

        private const string TN_Material = "Material";

        private ToukiJouhouBox _box;
        private List<ToukiJouhouMaterial> _items = new List<ToukiJouhouMaterial>();

        public ToukiJouhouMaterialCollection(ToukiJouhouBox box)
        {
            _box = box;
        }

        /// <summary>
        /// TJSの取得フォルダ（ToukiJouhouData.html と、あればPDF）を全部事項の資料として取り込む。
        /// </summary>
        /// <param name="tjsDirPath">TJSの取得フォルダ</param>
        public ToukiJouhouMaterial ImportTJSZenbujikouFiles(string tjsDirPath)
        {
            string htmlPath = Path.Combine(tjsDirPath, TJSConstants.ToukiJouhouDataFileName);
            // The check runs before any material is created, so a folder without the HTML throws
            // and leaves the list unchanged.
            if (!File.Exists(htmlPath))
                throw new FileNotFoundException("ファイル(" + htmlPath + ")がありません", htmlPath);

            ToukiJouhouMaterial material = new ToukiJouhouMaterial(_box);
            material.Name = "全部事項";
            material.ContentType = CT_TJSZenbujikou;
            // The HTML goes first, so it is the main attachment.
            material.ImportAttachment(htmlPath);
            // The PDFs come from Directory.GetFiles, whose order is not guaranteed; only the
            // HTML's first place is fixed.
            foreach (string pdf in Directory.GetFiles(tjsDirPath, "*.pdf"))
            {
                material.ImportAttachment(pdf);
            }
            // The material joins the list only after every import succeeds; a failure partway
            // throws before this line is reached.
            _items.Add(material);
            return material;
        }

        /// <summary>
        /// 利用者の指定したファイルを新しい資料として取り込む。
        /// </summary>
        /// <param name="fpath">取り込むファイル</param>
        public ToukiJouhouMaterial ImportNewUserContentsFile(string fpath)
        {
            ToukiJouhouMaterial material = new ToukiJouhouMaterial(_box);
            // For a path such as C:\docs\deed.pdf, the name becomes "deed".
            material.Name = Path.GetFileNameWithoutExtension(fpath);
            material.ContentType = CT_UserContents;
            material.ImportAttachment(fpath);
            _items.Add(material);
            return material;
        }

        /// <summary>
        /// 資料をコレクションから除き、その資料のフォルダを削除する。
        /// </summary>
        public void Remove(ToukiJouhouMaterial material)
        {
            // The folder is deleted only when the material was actually in this list, so removing
            // an unknown or already removed material does nothing.
            if (_items.Remove(material))
            {
                string dir = material.GetMaterialDirPath();
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
        }

        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            foreach (ToukiJouhouMaterial material in _items)
            {
                target.ExternalizeElement(TN_Material, material);
            }
        }

        private void ParseFrom(IXInternalizeStreamElement es)
        {
            // Unlike the material's own fields, this name is compared ignoring case, so an element
            // named "material" also loads.
            if (es.ElementName.Equals(TN_Material, StringComparison.OrdinalIgnoreCase))
            {
                ToukiJouhouMaterial material = new ToukiJouhouMaterial(_box);
                material.InternalizeFrom(es);
                _items.Add(material);
            }
        }

        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            source.ParseFrom(ParseFrom);
        }

        public IEnumerator<ToukiJouhouMaterial> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
