/*
 * Persists webcam settings as string and bool values in WebCamInfo.xml in a folder under the user
 * temp directory, one element per key under WebCamInfo/Configurations. Every call loads the file
 * again, LoadTargetElement finds or adds the key's element in memory, and the setters write the
 * whole document back. Exceptions are swallowed, so readers get an empty string or false and a
 * failed write is lost.
 */
namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho {
    using System;
    using System.IO;
    using System.Xml.Linq;
    using System.Xml.XPath;

    /// <summary>
    /// WebCam情報保存管理クラス
    /// </summary>
    public class WebCamInfoBaseMgr {
        private static string GetProfilePath() {
            string toughWorkSpace = Path.Combine(Path.GetTempPath(), @"Legal\LTApps\WebCam");

            if(!Directory.Exists(toughWorkSpace)) {
                Directory.CreateDirectory(toughWorkSpace);
            }
            return Path.Combine(toughWorkSpace, "WebCamInfo.xml");
        }

        /// <summary>
        /// If the file is missing or not valid XML, a new document holding only the WebCamInfo root
        /// replaces it. The key "StartupWebCam" resolves to
        /// WebCamInfo/Configurations/StartupWebCam, created when absent.
        /// </summary>
        public static XElement LoadTargetElement(string key) {
            string filePath = GetProfilePath();
            XDocument doc = null;
            string parentElementName = "WebCamInfo";
            try {
                doc = XDocument.Load(filePath);
            } catch {
                doc = new XDocument();
                doc.Add(new XElement(parentElementName));
                try {
                    doc.Save(filePath);
                } catch {
                }
            }

            string path = "Configurations/" + key;
            if (doc.XPathSelectElement(path) != null) {
                return doc.XPathSelectElement(path);
            }


            //なかったら追加
            XElement element = doc.Element(parentElementName);


            // Each path segment reuses an existing child or adds one; nothing is saved here.
            foreach (string pathName in path.Split('/')) {
                if (!string.IsNullOrEmpty(pathName)) {
                    XElement subElement = element.Element(pathName);
                    if (subElement == null) {
                        element.Add(new XElement(pathName));
                        subElement = element.Element(pathName);
                    }
                    element = subElement;
                }
            }
            return element;
        }

        /// <summary>
        /// Writes the element's whole document, so the element must come from LoadTargetElement.
        /// </summary>
        public static void Save(XElement element) {
            try {
                string filePath = GetProfilePath();
                element.Document.Save(filePath);
            } catch {
            }
        }

        public static string GetString(string key) {
            try {
                XElement element = LoadTargetElement(key);
                return element.Value;
            } catch {
            }
            return string.Empty;
        }

        /// <summary>
        /// Missing entries, text other than "true" or "false" in any letter case, and errors all
        /// give false.
        /// </summary>
        public static bool Get(string key) {
            try {
                XElement element = LoadTargetElement(key);
                bool valueBool = false;
                if (bool.TryParse(element.Value, out valueBool)) {
                    return valueBool;
                }
            } catch {
            }
            return false;
        }

        public static void SetString(string key, string value) {
            try {
                XElement element = LoadTargetElement(key);
                element.Value = value;
                Save(element);
            } catch {
            }
        }

        /// <summary>
        /// Written as "True" or "False", which Get parses back.
        /// </summary>
        public static void Set(string key, bool value) {
            try {
                XElement element = LoadTargetElement(key);
                element.Value = value.ToString();
                Save(element);
            } catch {
            }
        }
    }
}
