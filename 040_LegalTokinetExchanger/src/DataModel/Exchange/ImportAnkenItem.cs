/*
 * Carries one imported case. It holds the zip location and IDs read from export.xml, along with
 * the folder, file and status values that AnkenImporter.Save writes into the session file. Every
 * property is a plain string with no checks.
 */
namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    class ImportAnkenItem
    {
        #region properties
        #region ShinseiFolderPath
        public string ShinseiFolderPath
        {
            get;
            set;
        }
        #endregion
        #region TempuFolderPath
        public string TempuFolderPath
        {
            get;
            set;
        }
        #endregion
        #region OshiraseFolderPath
        public string OshiraseFolderPath
        {
            get;
            set;
        }
        #endregion
        #region KobunshoFolderPath
        public string KobunshoFolderPath
        {
            get;
            set;
        }

        public string ShoriJokyoKubun
        {
            get;
            set;
        }

        #endregion
        #region ToushikiFilePath
        /// <summary>
        /// Save writes this under the element name ToushikiFilePath.
        /// </summary>
        public string ToushikiZipFilePath {get;set;}
        #endregion
        #region TempuKobunshoPath
        /// <summary>
        /// Save writes this under the element name TempuKobunshoFolder.
        /// </summary>
        public string TempuKobunshoPath { get; set; }
        #endregion
        #region ShintakuFilePath
        /// <summary>
        /// Save writes this under the element name ShintakuFilePath.
        /// </summary>
        public string ShintakuZipFilePath
        {
            get;
            set;
        }
        #endregion
        #region ShinseiBango
        /// <summary>
        /// Filled from 申請番号 in export.xml; Save writes it as ShinseiBangou.
        /// </summary>
        public string ShinseiBango
        {
            get;
            set;
        }
        #endregion
        #region ShokaiShinseiBango
        public string ShokaiShinseiBango
        {
            get;
            set;
        }
        #endregion
        #region NofuSyubetsu
        /// <summary>
        /// Save does not write this value.
        /// </summary>
        public string NofuSyubetsu
        {
            get;
            set;
        }
        #endregion
        #region Nofusya
        public string Nofusya
        {
            get;
            set;
        }
        #endregion
        #region NofuGaku
        public string NofuGaku
        {
            get;
            set;
        }
        #endregion
        #region ShomeiSuu
        /// <summary>
        /// Save writes this under the element name SyomeiSuu.
        /// </summary>
        public string ShomeiSuu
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
        #region TetsuzukiID
        /// <summary>
        /// Filled from 手続ID and compared with the session's YoshikiID to decide whether the case is
        /// imported; Save writes it as TetsudukiID.
        /// </summary>
        public string TetsuzukiID
        {
            get;
            set;
        }
        #endregion
        #region ShomeiUmu
        /// <summary>
        /// Save does not write this value.
        /// </summary>
        public string ShomeiUmu
        {
            get;
            set;
        }

        #endregion
        #region ファイル名
        private string _zfname = string.Empty;
        /// <summary>
        /// Holds the full path inside the extraction folder, as set by LoadExportXML; it stays
        /// empty until then.
        /// </summary>
        public string ZipFileName
        {
            get { return _zfname; }
            set { _zfname = value; }
        }
        #endregion


        #endregion
    }
}
