/*
 * Holds one analysed export case: its folder, subject and signature count.
 */
using JalsaLia.UI.Core.Util;

namespace Legal.Tokinet.Exchanger
{
    public class ExportAnken : VMBase
    {

        /// <summary>
        /// The setters are internal, so only this assembly, in practice ExportAnkenAnalyzer, fills
        /// these values.
        /// </summary>
        public string ShinseiFolder { get; internal set; }
        public string AnkenMei { get; internal set; }
        public int ShomeiSuu { get; internal set; }
    }
}
