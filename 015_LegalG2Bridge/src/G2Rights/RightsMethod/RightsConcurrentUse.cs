/*
 * Builds a case-insensitive rights table from the LglLicense.xml file in the $(LglSysLicDir)
 * directory. makeRightsList first checks that the file exists. getLogonList then loads the file
 * through getLglLicense, which caches the parsed root in m_LicObj, and returns its logon entries.
 * Each logon entry is matched to a lic_entry by licid, and RightsAPI merges that entry's base
 * rights, license rights and the logon's own rights into one table.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using JalsaLia.Util.Logging;
using JalsaLia.Util;

using System.Xml.Linq;
using System.Xml.XPath;

using Legal.G2Bridge.G2ENV;
using Impl = Legal.G2Bridge.G2Rights.Impl;

namespace Legal.G2Bridge.G2Rights.RightsMethod
{
    public partial class RightsConcurrentUse : IRightsMethod
    {
        /// <summary>
        /// Root element of the parsed license file. It is null until getLglLicense succeeds; once
        /// set, it is reused for the life of the instance and the file is not read again.
        /// </summary>
        XElement m_LicObj;

        /// <summary>
        /// The cLic argument is not read and licID stays empty. The result is 0 when at least one
        /// right was collected from any logon, and -1 otherwise, including when the file is
        /// missing.
        /// </summary>
        public long makeRightsList(Dictionary<string, string> cLic, out Dictionary<string, Dictionary<string, string>> rightsList, out string licID)
        {
            rightsList = new Dictionary<string, Dictionary<string, string>>(StringComparer.CurrentCultureIgnoreCase);
            licID = string.Empty;

            long res = checkRightsFileInstance();
            if (res == 0)
            {
                IEnumerable<XElement> logons = getLogonList();
                if (logons != null)
                {
                    XElement licdefine;
                    string licid;

                    // Rights from every usable logon entry accumulate in the same rightsList.
                    foreach (XElement logon in logons)
                    {
                        licdefine = null;
                        licid = null;
                        // A missing licid element throws on .Value and the exception is swallowed,
                        // which leaves licdefine null so the logon is skipped. An empty licid, or
                        // no lic_entry whose licid matches, also skips it.
                        try
                        {
                            licid = logon.Element("licid").Value;
                            if (!string.IsNullOrEmpty(licid))
                            {
                                licdefine = m_LicObj.XPathSelectElement("lic_list/lic_entry[licid=\"" + licid + "\"]");
                            }
                        }
                        catch { }

                        if (licdefine != null)
                        {
                            bool futureLic = false;
                            // futureLic becomes true only when expire parses as yyyy/MM/dd and is
                            // earlier than today, and such an entry adds no rights. A missing or
                            // unparsable expire leaves futureLic false, so the entry still grants
                            // rights.
                            try
                            {
                                string expire = licdefine.Element("expire").Value;
                                DateTime expireDate = DateTime.ParseExact(expire, "yyyy/MM/dd", null);
                                futureLic = expireDate < DateTime.Today;
                            }
                            catch { }

                            if (!futureLic)
                            {
                                // Each source has its own try, so a missing element or a failed
                                // load in one still lets the later ones run. They are applied to
                                // the shared table in the order base_rights, lic_rights,
                                // logon_rights.
                                try
                                {
                                    string defaultRights = licdefine.Element("base_rights").Value;
                                    if (!string.IsNullOrEmpty(defaultRights))
                                    {
                                        Impl.RightsAPI.loadDefaultRights(defaultRights, rightsList);
                                    }
                                }
                                catch { }
                                try
                                {
                                    string custumRights = licdefine.Element("lic_rights").Value;
                                    if (!string.IsNullOrEmpty(custumRights))
                                    {
                                        Impl.RightsAPI.loadRightsEx(custumRights, "$(LglSysLicDir)", rightsList);
                                    }
                                }
                                catch { }
                                try
                                {
                                    string logonRights = logon.Element("logon_rights").Value;
                                    if (!string.IsNullOrEmpty(logonRights))
                                    {
                                        Impl.RightsAPI.loadRightsEx(logonRights, "$(LglSysLicDir)", rightsList);
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
            return rightsList.Count > 0 ? 0 : -1;
        }

        long checkRightsFileInstance()
        {
            return File.Exists(SymbolMap.Instance.GetEvalString("$(LglSysLicDir)LglLicense.xml")) ? 0 : -1;
        }

        /// <summary>
        /// Returns 0 at once when the root is already cached. On a load or parse failure m_LicObj
        /// stays null and -1 is returned, so the next call tries to load the file again.
        /// </summary>
        long getLglLicense()
        {
            if (m_LicObj != null) return 0;
            try
            {
                XDocument doc = XDocument.Load(SymbolMap.Instance.GetEvalString("$(LglSysLicDir)LglLicense.xml"));
                m_LicObj = doc.Root;
                return 0;
            }
            catch { }
            return -1;
        }

        /// <summary>
        /// Prefers the logon_entry children of the root's logon_list and falls back to the
        /// logon_list under lic_template only when the first yields none. Null means neither list
        /// has an entry or the file could not be loaded.
        /// </summary>
        IEnumerable<XElement> getLogonList()
        {
            if (getLglLicense() == 0)
            {
                IEnumerable<XElement> logons = null;
                if (m_LicObj != null)
                {
                    XElement logonlist = Impl.RightsAPI.getNVChildNode(m_LicObj, "logon_list");
                    if (logonlist != null)
                    {
                        logons = logonlist.Elements("logon_entry");
                        if (logons.Count() > 0) return logons;
                    }

                    XElement license_t = m_LicObj.Element("lic_template");
                    if (license_t != null)
                    {
                        logonlist = Impl.RightsAPI.getNVChildNode(license_t, "logon_list");
                        if (logonlist != null)
                        {
                            logons = logonlist.Elements("logon_entry");
                            if (logons.Count() > 0) return logons;
                        }
                    }
                }
            }
            return null;
        }

    }

}
