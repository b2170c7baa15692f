/*
 * Manages a temporary folder tree under the user's temp path. GetMaterialCacheDir makes sure the
 * root exists, and MakeMaterialCacheFilePath creates a new subfolder named from the current local
 * time for each file path it returns. CleanMarerialCache reads the date back out of those folder
 * names to delete old ones, so the name format written by one method and parsed by the other must
 * change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JalsaLia.Util.IO;

namespace Legal.TJBView.Material
{
    /// <summary>
    /// 資料キャッシュを管理するクラスです。
    /// </summary>
    public static class MaterialCache
    {
        /// <summary>
        /// Creates the root on demand, so every caller gets a folder that exists.
        /// </summary>
        public static string GetMaterialCacheDir()
        {
            string outdir =Path.Combine(Path.GetTempPath(),"Legal\\TKBUI\\MaterialCache");
            if (!Directory.Exists(outdir))
            {
                Directory.CreateDirectory(outdir);
            }
            return outdir;
        }

        public static string MakeMaterialCacheFilePath(string filename, string ext)
        {
            // filename keeps its name, but its extension is replaced with ext.
            string tableFilename = Path.ChangeExtension(filename, ext);

            // The name is 16 digits: year, month, day, hour, minute, second and hundredths. Two
            // calls within the same hundredth of a second share a folder.
            string outdir = Path.Combine(MaterialCache.GetMaterialCacheDir(), DateTime.Now.ToString("yyyyMMddHHmmssff"));

            if (!Directory.Exists(outdir))
            {
                Directory.CreateDirectory(outdir);
            }

            return Path.Combine(outdir, tableFilename);
        }

        /// <summary>
        /// 2日前のキャッシュを削除する
        /// </summary>
        public static void CleanMarerialCache()
        {
            //今日の日付を取得
            var today = DateTime.Today;

            //フォルダ一覧を取得
            List<string> delList = new List<string>();

            // Only direct subfolders of the cache root are considered; files there are left alone.
            foreach (var name in Directory.GetDirectories(GetMaterialCacheDir()))
            {
                delList.Add(name);
            }

            foreach (var name in delList)
            {
                bool delFlg = false;

                //フォルダ名部分を取得
                try
                {
                    var filename = Path.GetFileName(name);

                    //年月日時分秒でフォルダ名が作ってあります。
                    int year = int.Parse(filename.Substring(0, 4));
                    int month = int.Parse(filename.Substring(4, 2));
                    int day = int.Parse(filename.Substring(6, 2));
                    //このフォルダは何時作成されたか
                    var sakuse_date = new DateTime(year, month, day);
                    // A folder made on day D gets deleted by any run on D+2 or later, so it
                    // survives D and D+1.
                    sakuse_date = sakuse_date.AddDays(2);

                    //作ってから２日以上経ってたら削除
                    if (today >= sakuse_date)
                    {
                        delFlg = true;
                    }
                }
                catch
                {
                    //フォルダ名が変
                }

                // A name that is too short, not numeric or not a valid date throws above and
                // leaves delFlg false, so such folders are kept.
                if (delFlg)
                {
                    try
                    {
                        // A failed delete is ignored, so the folder stays and is tried again on
                        // the next call.
                        IOUtils.DeleteDirectory(name);
                    }
                    catch
                    {
                        //削除に失敗しても気にしない
                    }
                }
            }
        }
    }
}
