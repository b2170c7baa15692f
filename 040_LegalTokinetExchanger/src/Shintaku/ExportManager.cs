/*
 * Packs trust-inventory folders into one export archive and unpacks such an archive again.
 * CreateExport makes two passes over the subfolders of Work. The first writes an info.xml in each
 * folder, built from its files and from flags in Args. The second zips each folder under a
 * numbered name in a temp folder and lists it in export.xml. The temp folder is then zipped into
 * Result. CreateImport unpacks the outer archive into a temp folder, extracts each inner zip into
 * its own folder under Result, and then deletes info.xml there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace Legal.Tokinet.Exchanger.Shintaku
{
    /// <remarks>
    /// CreateExport ファイル名指定機能を追加
    /// </remarks>
    public class ExportManager
    {
        /// <summary>
        /// 信託目録 Workディレクトリ
        /// </summary>
        public string Work { get; set; }

        /// <summary>
        /// 出力先 指定ないときは Work同一
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// ファイル保存
        /// </summary>
        public string SaveAs { get; set; }

        /// <summary>
        /// Comma-separated options. CreateExport checks the whole string with Contains for the 添済,
        /// 件名 and 署済 markers, so it must be non-null when CreateExport runs.
        /// </summary>
        public string Args { get; set; }

        /// <summary>
        /// ファイル名指定
        /// </summary>
        public string FileName { get; set; }
        #region Export
        /// <summary>
        /// Export
        /// </summary>
        public void CreateExport()
        {

            try
            {
                // For export, Work must be an existing directory; an empty Result falls back to
                // Work.
                if (string.IsNullOrEmpty(Work))
                {
                    throw new Exception("Workフォルダが指定されていません");
                }
                if (!Directory.Exists(Work))
                {
                    throw new Exception("Workフォルダが存在していません");
                }
                if (string.IsNullOrEmpty(Result))
                {
                    Result = Work;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }



            //renkeiexport 設定
            try
            {
                // Builds the export.xml descriptor: an empty version, a fixed data type, and one
                // entry per zipped folder added in the second pass.
                RenkeiExport renkeiExport = new RenkeiExport();
                RenkeiExportCtx renkeiExportCtx = renkeiExport.Ctx;
                renkeiExportCtx.Version = string.Empty;
                renkeiExportCtx.DataType = "目録";

                // Numbers the inner zips in the second loop, starting at 1.
                int snum = 1;
                // Each immediate subfolder is one inventory. GetFiles is not recursive, so nested
                // folders are ignored.
                string[] shintakuFolders = Directory.GetDirectories(Work);
                foreach (string sFolder in shintakuFolders)
                {
                    string xmlInfoFullPath = string.Empty;
                    List<string> bmpInfoFullPathList = new List<string>();

                    string[] fullpaths = Directory.GetFiles(sFolder);
                    foreach (var fullpath in fullpaths)
                    {
                        // The extension is lower-cased so that ".XML" also matches; when several
                        // .xml files exist, the last one listed is used for the timestamp.
                        switch (Path.GetExtension(fullpath).ToLower())
                        {
                            case ".xml":
                                xmlInfoFullPath = fullpath;
                                break;
                            case ".bmp":
                                bmpInfoFullPathList.Add(fullpath);
                                break;
                            default:
                                break;
                        }
                    }
                    // renkei info.xml設定

                    RenkeiInfo inf = new RenkeiInfo();
                    RenkeiInfoCtx infCtx = inf.Ctx;
                    infCtx.MokurokuKubun = RenkeiMokurokuKubun.ShintakuMokuroku;

                    // The processing status, subject and signature flag are each decided by
                    // whether Args contains the matching marker anywhere in the string.
                    infCtx.ShoriJokyoKubun =Args.Contains("添済") ? RenkeiShoriJokyoKubun.TempuZumi : RenkeiShoriJokyoKubun.SakuseiZumi;
                    // With the 件名 marker the subject comes from GetKemmeiArgs; without it a fixed
                    // subject is used.
                    infCtx.Kemmei = Args.Contains("件名") ? GetKemmeiArgs() : "信託目録";
                    foreach (var bmp in bmpInfoFullPathList)
                    {
                        // Each bitmap becomes an attachment entry with default codes, recorded by
                        // file name only.
                        infCtx.TempuFiles.Add(new RenkeiInfoTempuFile
                        {
                            TempuKubun = RenkeiTempuKubun.Gaiji
                            ,
                            TokiShikibetsuJohoKankeiYoshikiKanriBango = RenkeiTokiShikibetsuJohoKankeiYoshikiKanriBango.Default
                            ,
                            MokurokuKanriBango = RenkeiMokurokuKanriBango.Default
                            ,
                            FileName = Path.GetFileName(bmp)

                        }
                        );
                    }


                     infCtx.ShomeiUmuFlag = Args.Contains("署済") ? RenkeiShomeiUmu.Signed : RenkeiShomeiUmu.None;

                    //時間取得
                    string tdstr = Path.GetFileName(xmlInfoFullPath).ToLower();
                    // The timestamp is the text after the first underscore with ".xml" removed.
                    // For example, "x_yyyyMMddHHmmss.xml" gives the 14-digit stamp. A name with no
                    // underscore keeps the whole name, because IndexOf returns -1 and -1 + 1 = 0.
                    // A folder without an .xml file gives an empty string and therefore the
                    // current time.
                    tdstr = tdstr.Substring(tdstr.IndexOf("_")+1);
                    tdstr = tdstr.Replace(@".xml", string.Empty);

                    infCtx.SakuseiNichiji = DateStrToNormalDateFormat(tdstr);
                    infCtx.SaishuKoshinNichiji = DateStrToNormalDateFormat(tdstr);

                    string infoFullPath = System.IO.Path.Combine(sFolder, @"info.xml");
                    // Any existing info.xml is deleted before the new one is saved.
                    if (File.Exists(infoFullPath))
                    {
                        File.Delete(infoFullPath);
                    }
                    var ixml = inf.CreateXml();
                    ixml.Save(infoFullPath);


                }





                //ディレクトリ圧縮
                string tempWork = string.Empty;
                // A fixed folder under the system temp path is wiped and recreated on each run, so
                // anything left there earlier is lost.
                tempWork = Path.Combine(Path.GetTempPath(),Path.Combine(@"Legal", "LShintakuExport"));
                if (Directory.Exists(tempWork))
                {
                    Directory.Delete(tempWork,true);
                }
                Directory.CreateDirectory(tempWork);
                // This pass walks the same folder array as the first, so the numbering follows the
                // GetDirectories order. Each folder, now including its info.xml, is zipped.
                foreach (string sFolder in shintakuFolders)
                {
                   
                // snum 1 gives "001" followed by the fixed suffix, then the counter increases; the
                // same name goes into export.xml and onto the zip file.
                string zipFile = snum++.ToString("000") + "信託目録.zip";

                //export renkei.xml 目録追加

                RenkeiExportItemCtx itm = new RenkeiExportItemCtx();
                itm.MokurokuKubun = RenkeiMokurokuKubun.ShintakuMokuroku;
                itm.FileName = zipFile;                
                renkeiExportCtx.MokurokuCtxs.Add(itm);

                //zip
                ZipPress(sFolder, Path.Combine(tempWork, zipFile));

                }//for

                {// Create export.xml
                    // export.xml is saved next to the numbered zips, so the outer archive holds
                    // export.xml plus every inner zip.
                    XDocument doc = new XDocument();
                    doc = renkeiExport.CreateXml();
                    {// Save export.xml
                        string exportXmlPath = Path.Combine(tempWork, @"export.xml");
                        doc.Save(exportXmlPath);

                        //まとめて Export.zip Result

                        string outputZipName;
                        {
                            string outputDir = Result;
                            {

                                // FileName overrides the default "export.zip". An existing output
                                // file is deleted, and the temp folder is removed after zipping.
                                outputZipName = !string.IsNullOrEmpty(FileName) ? FileName : @"export.zip";

                                string outputZipPath = Path.Combine(outputDir, outputZipName);

                                if (File.Exists(outputZipPath))
                                {
                                    File.Delete(outputZipPath);
                                }
                                ZipPress(tempWork, outputZipPath);
                                Directory.Delete(tempWork, true);
                            }
                        }

                    }//save export.xml
                }//


            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Packs the contents of srcDir into dstfile through the library's zip helper, passing an
        /// empty string as the third argument.
        /// </summary>
        private void ZipPress(string srcDir, string dstfile)
        {
            JalsaLia.Util.Zip.ZipUtil.CreateZipFile932(dstfile, srcDir,string.Empty);
        }

        /// <summary>
        /// 件名に差し込むテキストを取得
        /// </summary>
        /// <returns></returns>
        private string[] GetArgs()
        {
            
            // Splits on commas without trimming, so spaces around each piece are kept.
            return Args.Split(',');
        }

        /// <summary>
        /// 引数から件名を取得
        /// </summary>
        /// <returns></returns>
        private string GetKemmeiArgs()
        {
            // The last piece that contains the marker wins, and its first three characters are
            // dropped; for example "件名=ABC" gives "ABC". A piece that is just the two-character
            // marker makes Substring(3) throw ArgumentOutOfRangeException.
            string ret = string.Empty;
            foreach (string a in GetArgs())
            {
                if (a.Contains("件名"))
                {
                    ret = a.Substring(3);
                }
            }
            return ret;
        }

        

        ///yyyyMMddHHmmss から DateTimeに変換
        public DateTime DateStrToNormalDateFormat(string datestr)
        {
            // Returns the current time for empty input or for text that fits neither format.
            if (string.IsNullOrEmpty(datestr))
            {
                return DateTime.Now;
            }
            string datestrWk = datestr;
            DateTime dt;
            // An exact 14-character yyyyMMddHHmmss string keeps its time of day.
            if (datestrWk.Length == 14 && DateTime.TryParseExact(datestrWk, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt))
            {
                return dt;
            }
            // Otherwise only the first 8 characters are parsed as a date. For example, a 12-digit
            // yyyyMMddHHmm string fails the 14-character check and becomes midnight of that day.
            if (datestrWk.Length > 8)
            {
                datestrWk = datestrWk.Substring(0, 8);
            }

            DateTime dat;
            if (!DateTime.TryParseExact(datestrWk, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dat))
            {
                return DateTime.Now;
            }
            return  dat;
        }

        /// <summary>
        /// DateTime を 文字列に変換（和暦表示）
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="formatter"></param>
        /// <returns></returns>
        public string GetGlobalDateTime(System.DateTime dt, string formatter)
        {
            // Formats dt with ja-JP culture, but that culture's calendar is replaced by a
            // localized Gregorian calendar. Years are therefore Gregorian, and the other format
            // text comes from ja-JP.
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("ja-JP", true);

            System.Globalization.GregorianCalendar gregorian = new System.Globalization.GregorianCalendar();
            gregorian.CalendarType = System.Globalization.GregorianCalendarTypes.Localized;

            culture.DateTimeFormat.Calendar = gregorian;

            return dt.ToString(formatter, culture);
        }

        #endregion
        
        #region Import
            /// <summary>
            /// For import, Work must name an existing zip file rather than a folder, and Result
            /// must be given.
            /// </summary>
            public void CreateImport()
        {
            try
            {
                if (string.IsNullOrEmpty(Work))
                {
                    throw new Exception("Workファイルが指定されていません");
                }
                if (!File.Exists(Work))
                {
                    throw new Exception("Workファイルが存在していません");
                }
                if (string.IsNullOrEmpty(Result))
                {
                    throw new Exception("Resultフォルダがしていされていません");
                }               

            }
            catch (Exception ex)
            {
                throw ex;
            }

            try
            {
                string tempWork = string.Empty;
                // Uses its own fixed temp folder, which is wiped and recreated on each run.
                tempWork = Path.Combine(Path.GetTempPath(), Path.Combine(@"Legal", "LShintakuImport"));
                if (Directory.Exists(tempWork))
                {
                    Directory.Delete(tempWork,true);
                }
                Directory.CreateDirectory(tempWork);

                //一回目  external.zip を解凍する
                UnZip(Work, tempWork);

                //２回目	申請情報数分 解凍する
                //上書き すれば info.xmlは抹消できる
                //UnZipDirをResultファイルに。info.xmlを抹消
                var files = Directory.GetFiles(tempWork);
                // Only .zip files at the top level of the extracted archive are processed. Each
                // one is extracted into a folder under Result named after the zip file, extension
                // included; for example "001…zip" becomes a folder of that name. Any existing
                // folder with that name is replaced.
                foreach (string file in files)
                {
                    switch (Path.GetExtension(file).ToLower())
                    {
                        case ".zip":

                            string fileNameWk = Path.GetFileName(file);
                            string toUnZipDir = Path.Combine(Result,fileNameWk);
                            if (Directory.Exists(toUnZipDir))
                            {
                                Directory.Delete(toUnZipDir, true);
                            }
                            UnZip(file, toUnZipDir);
                            // Removes the info.xml that CreateExport added to each folder.
                            FixUnzipResultDir(toUnZipDir);
                            break ;
                        default:
                            break;
                    }

                }


                // The temp folder, including export.xml, is removed; export.xml is not copied to
                // Result.
                Directory.Delete(tempWork,true);


                

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
            /// <summary>
            /// Looks only at the folder's top level, and the name comparison is exact and
            /// case-sensitive.
            /// </summary>
            private  void FixUnzipResultDir(string path)
            {
                string[] resFiles = Directory.GetFiles(path);
                foreach (string resFile in resFiles)
                {
                    if (Path.GetFileName(resFile).Equals("info.xml"))
                    {
                        File.Delete(resFile);
                    }
                }
            }
        /// <summary>
        /// Extracts every entry of zipPath into outputDir.
        /// </summary>
        private void UnZip(string zipPath, string outputDir)
        {
            JalsaLia.Util.Zip.ZipUtil.ExtractZipAll(zipPath, outputDir);
        }

    #endregion

    }
}
