/*
 * Holds the values RenkeiInfo writes into one info.xml: the kind, status, subject, attachments,
 * signature flag and two timestamps.
 */
using System;
using System.Collections.Generic;

namespace Legal.Tokinet.Exchanger.Shintaku
{
    public class RenkeiInfoCtx
    {
        public RenkeiMokurokuKubun MokurokuKubun { get; set; }
        public RenkeiShoriJokyoKubun ShoriJokyoKubun { get; set; }
        public string Kemmei { get; set; }
        private List<RenkeiInfoTempuFile> _tempuFiles;
        /// <summary>
        /// Created on first read, so callers add attachments directly to it.
        /// </summary>
        public List<RenkeiInfoTempuFile> TempuFiles
        {
            get
            {
                if (_tempuFiles == null)
                {
                    _tempuFiles = new List<RenkeiInfoTempuFile>();
                }
                return _tempuFiles;
            }
        }
        public RenkeiShomeiUmu ShomeiUmuFlag { get; set; }
        /// <summary>
        /// ExportManager sets both times from the same file-name timestamp.
        /// </summary>
        public DateTime SakuseiNichiji { get; set; }
        public DateTime SaishuKoshinNichiji { get; set; }
    }
}
