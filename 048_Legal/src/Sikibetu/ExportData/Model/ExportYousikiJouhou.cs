/*
 * Defines an export.xml entry: the zip file name, its relation kubun, its sequence number and the
 * sequence number of a linked entry. Setting FileName also derives the timestamp that
 * ExportExportCtx.SetYousikiJouhou compares when linking entries.
 */
using System;

namespace Legal.Sikibetu.ExportData.Model
{
    /// <summary>
    /// 様式情報の基底
    /// </summary>
    public class IExportYousikiJouhou
    {
        /// <summary>ファイル名</summary>
        private string FileName { get; set; }

        /// <summary>関係様式区分</summary>
        private string YousikiKubun { get; set; }
    }

    /// <summary>
    /// export.xmlに登録する様式情報
    /// </summary>
    public class ExportYousikiJouhou : IExportYousikiJouhou
    {
        private string _FileName = string.Empty;
        private string _TimeStampByFileName = string.Empty;

        public ExportYousikiJouhou()
        {
        }

        public ExportYousikiJouhou(string filename, string kubun)
        {
            this.FileName = filename;
            this.YousikiKubun = kubun;
        }

        /// <summary>ファイル名</summary>
        public string FileName
        {
            get
            {
                return this._FileName;
            }
            set
            {
                this._FileName = value;
                try
                {
                    // ファイル名からタイムスタンプ部分を取得
                    string work = value;
                    // The timestamp is the 14 characters after the first underscore:
                    // 003claimform_20130409160059.zip gives 20130409160059. With no underscore,
                    // the cut starts at position 0. If fewer than 14 characters remain, Substring
                    // throws, the exception is swallowed, and the previous timestamp (initially
                    // empty) is kept.
                    work = work.Substring(work.IndexOf("_") + 1);
                    work = work.Substring(0, 14);
                    this._TimeStampByFileName = work;
                }
                catch
                {
                    /*no op.*/
                }
            }
        }

        /// <summary>関係様式区分</summary>
        public string YousikiKubun { get; set; }

        /// <summary>通番</summary>
        public string Tsuban { get; set; }

        /// <summary>関連通番</summary>
        public string KanrenTsuban { get; set; }

        /// <summary>ファイル名のタイムスタンプ部分</summary>
        public string TimeStampByFileName
        {
            get
            {
                // An empty or null FileName reports no timestamp, even if one was derived earlier.
                if (!string.IsNullOrEmpty(this.FileName))
                    return this._TimeStampByFileName;
                return string.Empty;
            }
        }
    }
}
