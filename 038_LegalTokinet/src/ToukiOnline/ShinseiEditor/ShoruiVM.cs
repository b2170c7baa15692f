/*
 * Describes one attached document by display name and file path, linked to the ShoruiManagementVM
 * that owns it. IsAcceptOnlineShorui asks that parent for the allowed extensions and reports
 * whether this file's extension matches one of them.
 */
using JalsaLia.Util.Logging;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using System;
using System.IO;
using System.Linq;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    public class ShoruiVM
    {
        public string Name { get; set; }

        public string Extension
        {
            get
            {
                return System.IO.Path.GetExtension(Path);
            }
        }

        public string Path { get; set; }

        public ShoruiManagementVM ParentVM { get; set; }

        /// <summary>
        /// False without a parent or with an empty rule list. The match is a case-insensitive
        /// prefix test against the rule with a leading dot, so rule "pdf" accepts ".PDF" and also
        /// ".pdfx". A path with no extension gives "" and never matches.
        /// </summary>
        public bool IsAcceptOnlineShorui
        {
            get
            {
                if (ParentVM != null)
                {
                    string[] exts = ParentVM.GetPackageAnnexRule();
                    if (exts.Count() > 0)
                    {
                        bool enable = false;
                        foreach (string ext in exts)
                        {
                            string curext = System.IO.Path.GetExtension(Path);
                            if (curext.StartsWith("." + ext, StringComparison.OrdinalIgnoreCase))
                            {
                                enable = true;
                                break;
                            }
                        }
                        if(enable)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
