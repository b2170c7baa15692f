/*
 * Holds the result of analysing an import file: the analyser adds ExportAnken entries to the
 * internal list, and callers read them through Ankens.
 */
using System.Collections.Generic;
using System.Linq;

namespace Legal.Tokinet.Exchanger
{
    public class AnalyzedResult
    {
        public ExportAnken[] Ankens
        {
            get
            {
                // Each read builds a new array, so a caller's copy does not change when entries
                // are added to the list later.
                return AnkenList.ToArray(); 
            }
        }
        internal List<ExportAnken> AnkenList
        {
            get
            {
                return _ankenList; 
            }
        }
        private List<ExportAnken> _ankenList = new List<ExportAnken>();
    }
}
