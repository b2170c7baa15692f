/*
 * Implements ISdsExfontFileResolver on top of a character bitmap database. Bitmaps stored under an
 * ID string are looked up and written out as files, and a bitmap can also be generated from a
 * character. Each operation opens its own CharBMPDB instance and disposes it afterwards.
 * DBFileName has to be set before CopyExfontFile is called, otherwise it throws.
 */
using Legal.LibComWrapper.CharBMP;
using Legal.FENROBEX.Tokinet.DataModel;
using System;
using System.IO;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// CharBMPDB操作のうちビットマップファイルを作る機能を提供する
    /// </summary>
    public class CharBMPDBInstance : ISdsExfontFileResolver
    {
        public string DBFileName { get; set; }

        /// <summary>
        /// Returns true after writing the bitmap found for idstr and false when no record matches;
        /// an empty DBFileName or output path throws ArgumentNullException.
        /// </summary>
        private bool ExportToFile(string idstr, string outputFilePath)
        {
            if (string.IsNullOrEmpty(DBFileName))
            {
                throw new ArgumentNullException("DBFileName");
            }
            if ( string.IsNullOrEmpty(outputFilePath))
            {
                throw new ArgumentNullException("outputFilePath");
            }
            using (CharBMPDB db = CharBMPMgr.CreateCharBMPDBInstance())
            {
                db.DBFileName = DBFileName;
                using (CharBMP charBmp = db.findBMPByIDStr(idstr))
                {
                    if (charBmp != null)
                    {
                        charBmp.exportBMPToFile(outputFilePath);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// #exfont.hoerfileで指定されているbmpファイルのコピー
        /// </summary>
        /// <param name="bmpFileName">exfont.hoerfileから
        /// 該当ファイルのエントリを探すためのファイル名</param>
        /// <param name="copyTargetDir">コピー先のディレクトリ</param>
        public void CopyExfontFile(string bmpFileName, string copyTargetDir)
        {
            if (string.IsNullOrEmpty(bmpFileName))
            {
                throw new ArgumentNullException("bmpFileName");
            }
            if (string.IsNullOrEmpty(copyTargetDir))
            {
                throw new ArgumentNullException("copyTargetDir");
            }
            // The same name serves as the database lookup ID and as the output file name inside
            // copyTargetDir.
            string fullFilePath = Path.Combine(copyTargetDir, bmpFileName);
            if (!this.ExportToFile(bmpFileName, fullFilePath)) 
            {
                // A missing record is reported as an exception, not as a return value.
                throw new Exception(bmpFileName + "はDBに存在しません");
            }
        }

        public string[] GetExfontResolveFiles()
        {
            throw new NullReferenceException();
        }

        /// <summary>
        /// Opens a fresh database instance and has it render chr into file; DBFileName is not
        /// assigned to that instance here.
        /// </summary>
        public void CreateBitmap(string chr, string file)
        {
            using (CharBMPDB db = CharBMPMgr.CreateCharBMPDBInstance())
            {
                db.createCharBMPByChar(chr, file);
            }
        }
    }
}
