/*
 * Loads every property record in one XML file into a list of FudousanInformer and keeps a time
 * stamp that decides IsJis2004Informer. A file with property-rec elements yields one informer per
 * record and takes its stamp from time_info; any other file is treated as a single record and
 * takes its stamp from its file name. SaveBitmap merges the bitmap files written by all informers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Legal.Tokinet.ToukiOnline
{
    public class FudousanInformerCollection : List<FudousanInformer>
    {
        /// <summary>
        /// Stays empty if loading fails, which makes IsJis2004Informer false.
        /// </summary>
        private string timeInfo = string.Empty;
        /// <summary>
        /// Cutoff for IsJis2004Informer; a stamp on or after this day counts.
        /// </summary>
        private DateTime keyJis2004Date = new DateTime(2013, 2, 9);
        
        public FudousanInformerCollection(string path)
        {
            Load(path);
        }//end ctor

        private void Load(string path)
        {
            try
            {
                XDocument xdoc = XDocument.Load(path);

                if (xdoc.Descendants("property-rec").Count() > 0)
                {
                    // time_info is read before any record, so if it is missing the whole load
                    // stops and the collection stays empty.
                    timeInfo = xdoc.Root.Element("time_info").Value;

                    if (timeInfo.Contains("\""))
                    {
                        timeInfo = timeInfo.Replace("\"", string.Empty);
                    }//end if

                    foreach (XElement propFdsn in xdoc.Descendants("property-rec"))
                    {
                        FudousanInformer info = new FudousanInformer();
                        info.Load(propFdsn);
                        this.Add(info);
                    }//next
                }//end if
                else
                {
                    // Takes the 14 characters from index 9 of the file name; a name shorter than
                    // 23 characters throws before the informer is added, leaving the collection
                    // empty.
                    timeInfo = System.IO.Path.GetFileName(path).Substring(9, 14);

                    FudousanInformer info = new FudousanInformer();
                    info.Load(xdoc.Root);
                    this.Add(info);
                }//end else
            }
            catch
            {
            }//end try catch
        }//end Load

        public string[] SaveBitmap(string dir)
        {
            List<string> ret = new List<string>();

            foreach (FudousanInformer info in this)
            {
                string[] files = info.SaveBitmap(dir);
                foreach (string file in files)
                {
                    // Paths depend only on dir and pattern code, so records sharing a code share a
                    // path; it is listed once, though each informer rewrites the file.
                    if (!ret.Contains(file))
                    {
                        ret.Add(file);
                    }//end if
                }//next
            }//next

            return ret.ToArray();
        }//end SaveBitmap

        /// <summary>
        /// Only year, month and day are compared. A 14-character stamp is read as yyyyMMdd followed
        /// by six ignored characters; non-digits or an impossible date throw and give false. Any
        /// other length goes through DateTime.TryParse with the current culture, and an unparsable
        /// or empty stamp gives false.
        /// </summary>
        public bool IsJis2004Informer
        {
            get
            {
                DateTime date = new DateTime();

                //14桁のとき
                if (timeInfo.Length == 14)
                {
                    try
                    {
                        int year = int.Parse(timeInfo.Substring(0, 4));
                        int month = int.Parse(timeInfo.Substring(4, 2));
                        int day = int.Parse(timeInfo.Substring(6, 2));

                        date = new DateTime(year, month, day);

                        if (date.CompareTo(keyJis2004Date) >= 0)
                        {
                            return true;
                        }//end if
                    }
                    catch
                    {
                    }
                }
                else if (DateTime.TryParse(timeInfo, out date))
                {
                    if (date.CompareTo(keyJis2004Date) >= 0)
                    {
                        return true;
                    }//end if

                }//end else

                return false;
            }//end get
        }//end IsJis2004Informer
    }//end FudousanInformerCollection
}//end Legal.Tokinet.ToukiOnline
