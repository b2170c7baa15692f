/*
 * Loads OnlinePackage.xml from the application resource folder and fills the list with one
 * YoshikiInfo per Yoshiki element found under each matching List element. A List matches when its
 * Type attribute names the requested ShinseiType, or in every case when NoSelect is passed. Each
 * entry is joined to the first Package element in the whole document whose Name equals its Package
 * attribute, copying that element's init values and Info name/xpath pairs. The finished list is
 * then searched linearly by procedure ID.
 */
using System.Xml.Linq;
using System;
using System.IO;
using System.Collections.Generic;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect
{
    public class YoshikiInfoCollection : List<YoshikiInfo>
    {
        /// <summary>
        /// Reset for every matching List, so after construction it holds the value of the last
        /// matching List; each entry copies the value that was current when it was read.
        /// </summary>
        public bool IsExpanded {get;set;}

        /// <summary>
        /// Passing ShinseiType.NoSelect loads the forms of every List element without filtering.
        /// </summary>
        public YoshikiInfoCollection(ShinseiType shinseitype)
        {
            string path = Path.Combine(AnkenUtility.Instance.AppResourcePath, @"Yoshiki\OnlinePackage.xml");
            XDocument doc = XDocument.Load(path);
            
            foreach (XElement element in doc.Descendants("List"))
            {
                if (shinseitype != ShinseiType.NoSelect)
                {
                    try
                    {
                        // A missing Type gives an empty string, and that or an unknown name makes
                        // Enum.Parse throw; the catch then skips the whole List rather than
                        // failing the load.
                        ShinseiType t = (ShinseiType)Enum.Parse(typeof(ShinseiType), GetAttributeValue(element, "Type"));
                        if (t != shinseitype) { continue; }
                    }
                    catch
                    {
                        continue;
                    }
                }
                // Defaults to true when the List has no IsExpanded attribute or its text is not
                // "true"/"false"; for example, IsExpanded="no" leaves it true.
                IsExpanded = true;
                string s = GetAttributeValue(element, "IsExpanded");
                if (!string.IsNullOrEmpty(s))
                {
                    bool flag = false;
                    if (bool.TryParse(s, out flag)) { IsExpanded = flag; }
                }
                foreach (XElement item in element.Descendants("Yoshiki"))
                {
                    YoshikiInfo info = new YoshikiInfo();

                    info.TetsudukiId = GetAttributeValue(item, "TetsudukiId");
                    info.HoseiId = GetAttributeValue(item, "Hosei");
                    info.TorisageId = GetAttributeValue(item, "Torisage");
                    info.TetsudukiMei = GetAttributeValue(item, "TetsudukiMei");
                    info.Path = GetAttributeValue(item, "Path");
                    string pack = GetAttributeValue(item, "Package");
                    info.PackageName = pack;

                    // The whole document is scanned again for each Yoshiki and stops at the first
                    // name match; with no match, Package is not assigned here.
                    foreach (XElement package in doc.Descendants("Package"))
                    {
                        string name = GetAttributeValue(package, "Name");
                        if (name == pack)
                        {
                            YoshikiPackage yp = new YoshikiPackage();
                            yp.ShinseiInit = GetAttributeValue(package, "ShinseiInit");
                            yp.HoseiInit = GetAttributeValue(package, "HoseiInit");
                            yp.TorisageInit = GetAttributeValue(package, "TorisageInit");
                            yp.IndexInfoCollection = new List<YoshikiPackageIndexInfo>();
                            foreach (XElement info_element in package.Descendants("Info"))
                            {
                                string info_name = GetAttributeValue(info_element, "name");
                                string xpath = GetAttributeValue(info_element, "xpath");
                                YoshikiPackageIndexInfo indexInfo = new YoshikiPackageIndexInfo();
                                indexInfo.name = info_name;
                                indexInfo.xpath = xpath;
                                yp.IndexInfoCollection.Add(indexInfo);
                            }
                            info.Package = yp;
                            break;
                        }
                    }
                    info.KenMei = GetAttributeValue(item, "KenMei");
                    info.IsExpanded = this.IsExpanded;
                    this.Add(info);
                }
            }
        }

        /// <summary>
        /// A missing attribute makes Attribute return null, and the resulting exception is caught,
        /// so callers get an empty string instead of null.
        /// </summary>
        private string GetAttributeValue(XElement element, string attrName)
        {
            try
            {
                return element.Attribute(attrName).Value;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 引数の手続きIDに該当する様式情報を取得.
        /// </summary>
        public YoshikiInfo GetYoshikiInfoByTetsudukiID(string tetsudukiId)
        {
            // Returns the first entry in document order whose normal, correction or withdrawal ID
            // equals the argument, or null when none does or the list is empty.
            if (Count > 0)
            {
                foreach (YoshikiInfo item in this)
                {
                    if (item.TetsudukiId == tetsudukiId || item.HoseiId == tetsudukiId || item.TorisageId == tetsudukiId)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 取下書の手続きIDと合致するか.
        /// </summary>
        public bool IsTorisage(string tetsudukiId)
        {
            // Only the withdrawal ID is compared, so an ID matching an entry's TetsudukiId or
            // HoseiId returns false.
            foreach (YoshikiInfo item in this)
            {
                if (item.TorisageId == tetsudukiId)
                {
                    return true;
                }
            }

            return false;
        }

    }
}
