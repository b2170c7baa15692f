/*
 * Builds a case-insensitive rights table from the cLic settings. DefaultGrade is loaded as default
 * rights and CustomRights relative to $(LglLcLicDir), each only when present and non-empty.
 */
using System;
using System.Collections.Generic;
using JalsaLia.Util.Logging;
using JalsaLia.Util;

using System.Xml.XPath;

using Legal.G2Bridge.G2ENV;
using Impl = Legal.G2Bridge.G2Rights.Impl;

namespace Legal.G2Bridge.G2Rights.RightsMethod
{
    public partial class RightsG1 : IRightsMethod
    {
        /// <summary>
        /// licID stays empty. Returns 0 if any rights were loaded and -1 otherwise, for example
        /// when cLic has neither key.
        /// </summary>
        public long makeRightsList(Dictionary<string, string> cLic, out Dictionary<string, Dictionary<string, string>> rightsList, out string licID)
        {
            rightsList = new Dictionary<string, Dictionary<string, string>>(StringComparer.CurrentCultureIgnoreCase);
            licID = string.Empty;

            string val;
            if (cLic.TryGetValue("DefaultGrade", out val) && !string.IsNullOrEmpty(val))
            {
                Impl.RightsAPI.loadDefaultRights(val, rightsList);
            }
            if (cLic.TryGetValue("CustomRights", out val) && !string.IsNullOrEmpty(val))
            {
                Impl.RightsAPI.loadRightsEx(val, "$(LglLcLicDir)", rightsList);
            }

            return rightsList.Count > 0 ? 0 : -1;
        }
    }
}
