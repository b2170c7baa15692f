/*
 * Holds the contents of export.xml, the package index: a version, a data kind and a list of form
 * entries. SetYousikiJouhou adds entries one at a time and links related entries of kubun "2" or
 * "3" by their file-name timestamps. Create writes the list as XML, and Import appends entries
 * read back from such a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Legal.Sikibetu.ExportData.Model
{
    public class ExportExportCtx
    {
        #region export要素
        /// <summary>バージョン </summary>
        public string Version { get; set; }

        /// <summary>データ種類 </summary>
        public string Syurui { get; set; }

        /// <summary>Yousiki </summary>
        public List<IExportYousikiJouhou> YousikiList
        {
            get
            {
                if (null == this._YousikiList)
                    this._YousikiList = new List<IExportYousikiJouhou>();
                return this._YousikiList;
            }
        }
        private List<IExportYousikiJouhou> _YousikiList = new List<IExportYousikiJouhou>();

        #endregion

        public void SetYousikiJouhou(IExportYousikiJouhou yousiki)
        {
            // The argument must be an ExportYousikiJouhou, because its kubun and timestamp are
            // read through this cast.
            ExportYousikiJouhou eyj = yousiki as ExportYousikiJouhou;
            // 登記申請関係様式の場合の合致確認-取下書の場合は、関連の様式だけで良い前提
            if (eyj.YousikiKubun == "2" || eyj.YousikiKubun == "3")
            {
                // A new kubun 2 or 3 entry links to any earlier, still unlinked kubun 2 or 3 entry
                // with the same file-name timestamp. Once linked, its KanrenTsuban is no longer
                // empty, so each entry gets at most one partner. For example, adding Tsuban 004
                // with stamp 20130409160059 after an unlinked 002 with the same stamp sets 002's
                // KanrenTsuban to 004 and the new entry's to 002.
                foreach (ExportYousikiJouhou ed in this._YousikiList)
                {
                    if (ed.YousikiKubun == "2" || ed.YousikiKubun == "3")
                    {
                        // ファイル名のタイムスタンプ部分が等しいは、他ファイルと関連している
                        if (string.IsNullOrEmpty(eyj.KanrenTsuban) && string.IsNullOrEmpty(ed.KanrenTsuban) && (ed.TimeStampByFileName == eyj.TimeStampByFileName))
                        {
                            ed.KanrenTsuban = eyj.Tsuban;
                            eyj.KanrenTsuban = ed.Tsuban;
                        }
                    }
                }
            }

            // Every entry is added, whatever its kubun and whether or not it was linked.
            this._YousikiList.Add(yousiki);
        }

        public void Create(string filepath)
        {
            // An empty list writes no file at all.
            if (0 == this._YousikiList.Count)
                return;

            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("export"));

            XmlNode wknode = null;
            wknode = node.AppendChild(doc.CreateElement("バージョン"));
            wknode.InnerText = this.Version;

            wknode = node.AppendChild(doc.CreateElement("データ種類"));
            // A missing data kind defaults to 登記識別関係様式, and the default is also stored back into
            // Syurui.
            if (string.IsNullOrEmpty(this.Syurui))
                this.Syurui = "登記識別関係様式";
            wknode.InnerText = this.Syurui;

            foreach (ExportYousikiJouhou eyj in this._YousikiList)
            {
                wknode = node.AppendChild(doc.CreateElement("登記識別関係様式"));
                XmlNode wknode2 = wknode.AppendChild(doc.CreateElement("ファイル名"));
                wknode2.InnerText = eyj.FileName;
                
                wknode2 = wknode.AppendChild(doc.CreateElement("関係様式区分"));
                wknode2.InnerText = eyj.YousikiKubun;

                // 関連通番 appears only for linked entries.
                if (!string.IsNullOrEmpty(eyj.KanrenTsuban))
                {
                    wknode2 = wknode.AppendChild(doc.CreateElement("関連通番"));
                    wknode2.InnerText = eyj.KanrenTsuban;
                }
            }

            doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.Save(filepath);
        }

        public void Import(string filepath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filepath);

            if (null == doc)
                return;

            // Each value comes from the first element with that tag anywhere in the document, and
            // stays unchanged when the tag is absent.
            if (0 < doc.GetElementsByTagName("バージョン").Count)
                this.Version = doc.GetElementsByTagName("バージョン")[0].InnerText;

            if (0 < doc.GetElementsByTagName("データ種類").Count)
                this.Syurui = doc.GetElementsByTagName("データ種類")[0].InnerText;

            // Entries are appended without clearing the list and without the pairing done in
            // SetYousikiJouhou. Only file name and kubun are read, so Tsuban and KanrenTsuban stay
            // unset, while the FileName setter still derives the timestamp.
            foreach (XmlElement node in doc.GetElementsByTagName("登記識別関係様式"))
            {
                ExportYousikiJouhou item = new ExportYousikiJouhou();

                if (0 < node.GetElementsByTagName("ファイル名").Count)
                    item.FileName = node.GetElementsByTagName("ファイル名")[0].InnerText;

                if (0 < node.GetElementsByTagName("関係様式区分").Count)
                    item.YousikiKubun = node.GetElementsByTagName("関係様式区分")[0].InnerText;

                this._YousikiList.Add(item);
            }
        }
    }
}
