/*
 * Builds the export package for a session folder. Load reads the session request XML and turns
 * each listed external file into an info object with its display stylesheet. Export then writes
 * one zip per info object plus an export.xml index, and zips them all into a single timestamped
 * archive. Init must run first, because it creates the list and the index object and fixes the
 * folder paths both later calls use. Index entries collect in an ExportExportCtx, which pairs
 * related forms as each entry is added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.ExportData.Model
{
    public class ExportCtx
    {
        private string _SessionDir = string.Empty;
        private string _ExtDir = string.Empty;
        private string _StyleSheetDir = string.Empty;
        private ExportExportCtx _Export;
        private List<IExportInfo> _List;

        /// <summary>
        /// Upper bound on zips per export. It also keeps the sequence prefix at three digits, since
        /// i.ToString("000") gives four digits for 1000.
        /// </summary>
        private int _CONST_MAX_KENSUU = 999; // 最大９９９通

        public void Init(string sessiondir)
        {
            this._Export = new ExportExportCtx();
            this._List = new List<IExportInfo>();
            this._SessionDir = sessiondir;
            this._ExtDir = System.IO.Path.Combine(this._SessionDir, "ExtSyorui");
            this._StyleSheetDir = SikibetuUtil.SikibetuYousikiFolder();
        }

        public void Load()
        {
            // 要求ファイルの読み込み
            string reqfile = System.IO.Path.Combine(this._SessionDir, "SikibetuSession.xml");
            XmlDocument reqdoc = new XmlDocument();
            // A missing or malformed session XML throws here; nothing in Load catches it.
            reqdoc.Load(reqfile);
            if (null == reqdoc)
                return;

            // 外部データのファイル
            for (XmlNode infonode = reqdoc.SelectSingleNode("/SikibetuSession/Request/RequestCtx/ExportInfoCtx/Info");
                null != infonode;
                infonode = infonode.NextSibling)
            {
                // ファイルパス
                string infopath = infonode.SelectSingleNode("ExtFile").InnerText.ToLower();
                // The name is lowercased before both the type test and the path, so matching
                // ignores case. The tests run in the order offerform, claimform, rightspecific,
                // and a name with none of these is skipped. Every sibling after the first Info is
                // visited whatever its element name, and each must have an ExtFile child.
                string filepath = System.IO.Path.Combine(this._ExtDir, infopath);

                // 取込ファイルの種類判定
                if (infopath.Contains("offerform"))
                {
                    // 提供様式
                    string sspath = System.IO.Path.Combine(this._StyleSheetDir, "ad0201Display.xsl");
                    ExportTeikyouInfo info = new ExportTeikyouInfo();
                    info.Load(filepath, sspath);
                    this._List.Add(info);
                }
                else if (infopath.Contains("claimform"))
                {
                    // 閲覧様式
                    string sspath = System.IO.Path.Combine(this._StyleSheetDir, "ad0101Display.xsl");
                    ExportTodokedeInfo info = new ExportTodokedeInfo();
                    info.Load(filepath, sspath);
                    this._List.Add(info);
                }
                else if (infopath.Contains("rightspecific"))
                {
                    // 権利に関する識別情報
                    string sspath = System.IO.Path.Combine(this._StyleSheetDir, "ad0301Display.xsl");
                    ExportTokuteiFileInfo info = new ExportTokuteiFileInfo();
                    info.Load(filepath, sspath);
                    this._List.Add(info);
                }
            }
        }

        public void Export()
        {
            // With nothing loaded, Export writes nothing, not even the work folder.
            if (0 == this._List.Count)
                return;

            // エクスポートファイルの初期化
            string dir = System.IO.Path.Combine(this._SessionDir, "SikibetuWork");
            // SikibetuWork is deleted and rebuilt, so files from an earlier export in the same
            // session never end up in this one.
            if (System.IO.Directory.Exists(dir))
                System.IO.Directory.Delete(dir, true);
            System.IO.Directory.CreateDirectory(dir);
            string exportdatadir = System.IO.Path.Combine(dir, "Export");
            System.IO.Directory.CreateDirectory(exportdatadir);

            // エクスポートする
            int i = 0;
            foreach (IExportInfo info in this._List)
            {
                i++;
                // i counts the item being examined, so items 1 to 999 are exported and the 1000th
                // stops the loop.
                if (i > this._CONST_MAX_KENSUU)
                    break;

                // 作業フォルダ作成
                string infodir = System.IO.Path.Combine(dir, "ExportInfo");
                // ExportInfo is emptied for each item, so each zip holds only that item's
                // info.xml, source XML and stylesheet.
                if (System.IO.Directory.Exists(infodir))
                    System.IO.Directory.Delete(infodir, true);
                System.IO.Directory.CreateDirectory(infodir);

                // info.xml作成
                string infofilepath = System.IO.Path.Combine(infodir, "info.xml");
                // If either copy below fails, the item gets no zip and no index entry. i has
                // already advanced, though, so the sequence numbers of later items leave a gap
                // (001, 003, ...).
                info.Create(infofilepath);
                
                try
                {
                    // XMLとスタイルシートをコピー
                    System.IO.File.Copy(info.SrcFilePath, System.IO.Path.Combine(infodir, info.SrcFileName));
                    System.IO.File.Copy(info.StyleSheetFilePath, System.IO.Path.Combine(infodir, info.StyleSheetFileName));
                }
                catch
                {
                    continue;
                }

                // ZIP化
                string destFileName = i.ToString("000") + System.IO.Path.GetFileNameWithoutExtension(info.SrcFileName) + ".zip";
                // Zip names are the three-digit sequence plus the source name without extension.
                // For example, item 3 from claimform_20130409160059.xml becomes
                // 003claimform_20130409160059.zip.
                string destPath = System.IO.Path.Combine(exportdatadir, destFileName);
                ZipPress(infodir, destPath);

                // エクスポートに登録
                ExportYousikiJouhou yousiki = new ExportYousikiJouhou(destFileName, info.KankeiYoshikiKubun);
                // Tsuban must be set before SetYousikiJouhou, because pairing there copies this
                // number into the partner entry's KanrenTsuban.
                yousiki.Tsuban = i.ToString("000");
                this._Export.SetYousikiJouhou(yousiki);
            }

            // export.xml生成
            string path = System.IO.Path.Combine(exportdatadir, "export.xml");
            // export.xml is written into the Export folder beside the item zips, so the final
            // archive contains both.
            this._Export.Create(path);

            // ZIPファイル生成
            DateTime ds = DateTime.Now;
            // hh is the 12-hour hour, so an export at 14:05:09 writes 020509 for the time part.
            string exportFileName = "export" + ds.ToString("yyyyMMddhhmmss") + ".zip";
            string destPath2 = System.IO.Path.Combine(dir, exportFileName);

            ZipPress(exportdatadir, destPath2);
            // The archive is copied into the session folder. A failed copy, including one blocked
            // by an existing file of the same name, is ignored, and the archive under SikibetuWork
            // remains.
            try
            {
                // ホームにコピーする
                System.IO.File.Copy(destPath2, System.IO.Path.Combine(this._SessionDir, exportFileName));
            }
            catch
            {
                /*no op.*/
            }
        }

        private void ZipPress(string srcDir, string dstfile)
        {
            JalsaLia.Util.Zip.ZipUtil.CreateZipFile932(dstfile, srcDir, string.Empty);
        }
    }
}
