/*
 * Finds and caches the maintenance ID (HoshuID) from license files and records it as a four-field
 * license entry. The static HoshuID getter tries the XML cache in the LegalNews share first, then
 * the WhatsNew INI, then an INI beside the Windows system folder. It writes the chosen entry back
 * to the XML cache so later reads find it there. The result stays in a process-wide static field,
 * and the setter updates both that field and the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.Util.Xml;
using Legal.G2Bridge.G2ENV;
using System.IO;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    public class UserLic
    {
        /// <summary>
        /// Null means not yet found. Once a non-null value is held, even an empty string, the
        /// getter skips every file lookup.
        /// </summary>
        private static string _hoshuID = null;

        /// <summary>
        /// 保守IDを得ます
        /// </summary>
        public static string HoshuID
        {
            get
            {
                // When IsBellerio is true nothing is looked up and the stored value is returned as
                // is.
                if (_hoshuID == null&&!G2ENV.LglTopicsService.Instance.IsBellerio)
                {
                    UserLic src = null;
                    string cacheFile = Path.Combine(G2ENV.G2ConnectionPath.DownloadResourceLegalNewsSharePath, "LglOpLic.xml");
                    if (File.Exists(cacheFile))
                    {
                        src = new UserLic();
                        src.LoadFromXML(cacheFile);
                        _hoshuID = src.UID;
                    }

                    // Reached when the cache file is missing or its UID is null or empty, so an
                    // empty cache UID also triggers the INI search.
                    if (String.IsNullOrEmpty(_hoshuID))
                    {
                        string filePath = G2ENV.G2ConnectionPath.WhatsNewIniFilePath;
                        if (File.Exists(filePath))
                        {
                            src = new UserLic();
                            src.LoadFromINI(filePath, "UserLicense");
                            _hoshuID = src.UID;
                            // The cache is rewritten from the INI entry even when that entry's UID
                            // is empty.
                            src.SaveTo(cacheFile);
                        }

                        string sys32OpLicIni = String.Empty;
                        // Because of ToUpper the AppID match ignores case, and any other AppID
                        // uses the other file name.
                        if (G2ENV.LglTopicsService.Instance.AppID.ToUpper() == "QUABEVIK")
                        {
                            sys32OpLicIni = "LglOpLic.ini";
                        }
                        else
                        {
                            sys32OpLicIni = "LglOpLicS.ini";
                        }

                        // The parent of the System folder is the Windows directory, so the file is
                        // looked for there. Without a system folder (outside Windows) there is none.
                        string sysFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
                        string filePath32 = (sysFolder.Length == 0) ? string.Empty : Path.Combine(Path.GetDirectoryName(sysFolder), sys32OpLicIni);

                        if (File.Exists(filePath32))
                        {
                            UserLic dest = new UserLic();
                            dest.LoadFromINI(filePath32, "OptionSoft");
                            // With no UID yet, the system-folder entry is taken as is; otherwise
                            // it replaces the current one only if its term sorts later.
                            if (String.IsNullOrEmpty(_hoshuID))
                            {
                                _hoshuID = dest.UID;
                                dest.SaveTo(cacheFile);
                            }
                            else if (src != null && !String.IsNullOrEmpty(dest.LglOpLic_Term))
                            {
                                // Here src is whichever entry was loaded last: the WhatsNew INI
                                // when that file existed, else the cache. String.Compare is a
                                // culture-aware text comparison, not a numeric one, and a null src
                                // term sorts before any text. For example, terms "A1" and "B1"
                                // give a negative result, so dest's UID wins and overwrites the
                                // cache.
                                if (String.Compare(src.LglOpLic_Term, dest.LglOpLic_Term) < 0)
                                {
                                    _hoshuID = dest.UID;
                                    dest.SaveTo(cacheFile);
                                }
                            }
                        }
                    }

                }
                // This may still be null when no file gave a UID, and in that case the next read
                // repeats the whole search.
                return _hoshuID;
            }
            set
            {
                if (!G2ENV.LglTopicsService.Instance.IsBellerio)
                {
                    Int64 tmp = 0;
                    // Only null, empty or Int64-parsable values are accepted; anything else, such
                    // as "12a", is ignored without error. Setting null makes the next read search
                    // the files again.
                    if (String.IsNullOrEmpty(value) || Int64.TryParse(value, out tmp))
                    {
                        _hoshuID = value;
                        UserLic src = null;
                        src = new UserLic();
                        string cacheFile = Path.Combine(G2ENV.G2ConnectionPath.DownloadResourceLegalNewsSharePath, "LglOpLic.xml");
                        // Loading the existing cache first keeps its term, domain and sign, so
                        // only the UID changes in the rewritten file.
                        if (File.Exists(cacheFile))
                        {
                            src.LoadFromXML(cacheFile);
                        }
                        src.UID = value;
                        src.SaveTo(cacheFile);
                    }
                }
            }
        }
        public String UID { get; set; }
        public String LglOpLic_Term { get; set; }
        public String LglOpLic_Domain { get; set; }
        public String LglOpLic_Sign { get; set; }

        public void LoadFromXML(String fPath)
        {

            // Every exception is swallowed, including the one raised for an empty path. A missing
            // or unreadable file therefore leaves the properties as they were.
            try
            {
                if (String.IsNullOrEmpty(fPath))
                {
                    throw new System.ArgumentNullException("FilePath");
                }

                XElement soft = fPath.LoadByTransactStream();
                SetXElementValues(soft);
            }
            catch
            {
                return;
            }

        }

        public void LoadFromINI(String fPath, String section)
        {
            try
            {
                if (String.IsNullOrEmpty(fPath))
                {
                    throw new System.ArgumentNullException("FilePath");
                }

                // Reads the named INI section into a case-insensitive dictionary, then copies only
                // the four recognized keys. Other keys are ignored, and any failure is swallowed
                // as in LoadFromXML.
                Dictionary<String, String> values = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                G2ENV.ProfileUtil.LoadProfile(fPath, section, values);
                foreach (string key in values.Keys)
                {
                    switch (key)
                    {
                        
                        case "UID":
                            UID = values[key];
                            break;
                        case "LglOpLic_Term":
                            LglOpLic_Term = values[key];
                            break;
                        case "LglOpLic_Domain":
                            LglOpLic_Domain = values[key];
                            break;
                        case "LglOpLic_Sign":
                            LglOpLic_Sign = values[key];
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
                return;
            }


        }

        public void SaveTo(String fPath)
        {

            XElement src = new XElement("OptionSoft",
                GetXElementValues()
                );

            if (String.IsNullOrEmpty(fPath))
            {
                throw new System.ArgumentNullException("fPath");
            }

            String directory = Path.GetDirectoryName(fPath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            src.SaveByTransactStream(fPath);

        }

        public void SetXElementValues(XElement src)
        {
            // Reads the four child elements that GetXElementValues writes, so output from SaveTo
            // loads back through LoadFromXML.
            UID = src.GetStringValue("UID");
            LglOpLic_Term = src.GetStringValue("LglOpLic_Term");
            LglOpLic_Domain = src.GetStringValue("LglOpLic_Domain");
            LglOpLic_Sign = src.GetStringValue("LglOpLic_Sign");
        }

        public Object[] GetXElementValues()
        {
            List<Object> values = new List<Object>();
            // A null property becomes an empty element.
            values.Add(new XElement("UID", UID));
            values.Add(new XElement("LglOpLic_Term", LglOpLic_Term));
            values.Add(new XElement("LglOpLic_Domain", LglOpLic_Domain));
            values.Add(new XElement("LglOpLic_Sign", LglOpLic_Sign));
            return values.ToArray();
        }

    }
}
