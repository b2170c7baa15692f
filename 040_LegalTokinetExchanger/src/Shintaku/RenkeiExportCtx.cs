/*
 * Holds the data for export.xml: the version, the data type, and the list of zipped inventories
 * with their kinds.
 */
using System;
using System.Collections.Generic;

namespace Legal.Tokinet.Exchanger.Shintaku
{
    public class RenkeiExportCtx
    {
        public string Version { get; set; }
        public string DataType { get; set; }        
        private List<RenkeiExportItemCtx> _mokurokuCtx;
        /// <summary>
        /// The list is created on first read, so callers can add to it without creating it.
        /// </summary>
        public List<RenkeiExportItemCtx> MokurokuCtxs
        {
            get
            {
                if (_mokurokuCtx == null)
                {
                    _mokurokuCtx = new List<RenkeiExportItemCtx>();
                }
                return _mokurokuCtx;
            }
        }

    }
    /// <summary>
    /// One inventory zip: its file name inside the outer archive and its kind.
    /// </summary>
    public class RenkeiExportItemCtx
    {        
        public string FileName { get; set; }
        public RenkeiMokurokuKubun MokurokuKubun { get; set; }
    }
}
