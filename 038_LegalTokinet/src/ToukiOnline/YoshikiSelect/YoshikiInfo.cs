/*
 * Plain data holders for a form entry: YoshikiInfo pairs ids, names, a path and an expanded flag
 * with a YoshikiPackage, which holds a list of name/xpath pairs and three init strings.
 */
using System.Collections.Generic;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect
{
    public class YoshikiInfo
    {
        public string TetsudukiId { get; set; }
        public string HoseiId { get; set; }
        public string TorisageId { get; set; }
        public string TetsudukiMei { get; set; }
        public string Path { get; set; }
        public string PackageName { get; set; }
        /// <summary>
        /// Package and PackageName are set independently; nothing here keeps them consistent.
        /// </summary>
        public YoshikiPackage Package { get; set; }
        public string KenMei { get; set; }
        public bool IsExpanded { get; set; }
    }

    public class YoshikiPackage
    {
        public List<YoshikiPackageIndexInfo> IndexInfoCollection { get; set; }
        public string ShinseiInit { get; set; }
        public string HoseiInit { get; set; }
        public string TorisageInit { get; set; }
    }

    public class YoshikiPackageIndexInfo
    {
        public string name { get; set; }
        public string xpath { get; set; }
    }
}
