/*
 * Describes one case queued for export. It holds the source folder and case details supplied by
 * AnkenExportCtx, plus a sequence number and zip name assigned when the context is prepared.
 */
namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    class ExportAnkenItem
    {
        #region properties
        #region AnkenFolder
        public string AnkenFolderPath
        {
            get;
            set;
        }
        #endregion
        #region Kemmei
        public string Kemmei
        {
            get;
            set;
        }
        #endregion
        #region CategoryID
        public string CategoryID
        {
            get;
            set;
        }
        #endregion

        #region AnkenMei
        public string AnkenMei
        {
            get;
            set;
        }
        #endregion

        
        #region 番号
        /// <summary>
        /// Stays -1 until SetNoAndZipFileName runs.
        /// </summary>
        private int _no = -1;
        #endregion
        #region ファイル名
        private string _zfname = string.Empty;

        /// <summary>
        /// ファイル名設定処理
        /// </summary>
        /// <param name="no"></param>
        public void SetNoAndZipFileName(int no)
        {
            // The name part is always Export. The format given for argument 1 has no effect on a
            // string, so no = 7 gives 007Export.zip and no = 1234 gives 1234Export.zip, because D3
            // is only a minimum width.
            string ankenMei = "Export";

            _no = no;
            _zfname = string.Format("{0:D3}{1:0,60}.zip", no, ankenMei);
        }
        #endregion
        #region No
        public int No
        {
            get { return _no; }
        }
        #endregion

        #region ZipFileName
        public string ZipFileName
        {
            get { return _zfname; }
        }
        #endregion

        #region ShinseiBango
        public string ShinseiBango
        {
            get;
            set;
        }
        #endregion
        #region TetsuzukiID
        public string TetsuzukiID
        {
            get;
            set;
        }
        #endregion

        #endregion

    }
}
