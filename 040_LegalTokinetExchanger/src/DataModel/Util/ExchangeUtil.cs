/*
 * Shared helpers for the exchange code, served through one lazily created instance: recursive
 * folder copying, XML saving and date formatting. The importer and exporter use CreateToFile to
 * write export.xml and the session file.
 */
using System;
using System.Text;

namespace Legal.Tokinet.Exchanger.DataModel.Util
{
    class ExchangeUtil
    {
        #region static property
        private static ExchangeUtil _Instance;
        public static ExchangeUtil Instance
        {
            get
            {
                // Created on first access; every later access returns the same object.
                if (_Instance == null)
                {
                    _Instance = new ExchangeUtil();
                }
                return _Instance;
            }
        }
        #endregion

        #region フォルダのコピー
        /// <summary>
        /// Copies the files first, overwriting existing ones, then recurses into each subfolder, so
        /// a\x.txt goes to b\x.txt and a\sub is copied into b\sub. Folder attributes are copied
        /// only for folders this call creates.
        /// </summary>
        public void CopyDirectory(string sourceDirName, string destDirName)
        {
            if (!System.IO.Directory.Exists(destDirName))
            {
                System.IO.Directory.CreateDirectory(destDirName);
                System.IO.File.SetAttributes(destDirName, System.IO.File.GetAttributes(sourceDirName));
            }

            // A trailing separator is added so that file and folder names can be appended by plain
            // concatenation.
            if (destDirName[destDirName.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                destDirName = destDirName + System.IO.Path.DirectorySeparatorChar;

            string[] files = System.IO.Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                System.IO.File.Copy(file, destDirName + System.IO.Path.GetFileName(file), true);
            }
            string[] dirs = System.IO.Directory.GetDirectories(sourceDirName);
            foreach (string dir in dirs)
            {
                CopyDirectory(dir, destDirName + System.IO.Path.GetFileName(dir));
            }
        }
        #endregion

        #region XMLの保存
        public void CreateToFile(System.Xml.XmlDocument doc,string saveFilePath) {
            // UTF8Encoding(false) writes no byte-order mark, and an existing file at the path is
            // overwritten.
            using (System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(saveFilePath, new System.Text.UTF8Encoding(false))) {
                doc.Save(writer);
            }
        }
        public void CreateToFile(System.Xml.Linq.XElement xe, string saveFilePath) {
            using (System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(saveFilePath, new System.Text.UTF8Encoding(false))) {
                xe.Save(writer);
            }
        }

        #endregion

        /// <summary>
        /// Formats with ja-JP conventions, including user overrides, on a Gregorian calendar.
        /// </summary>
        public string GetGlobalDateTime(DateTime dt,string formatter) {
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("ja-JP", true);
            System.Globalization.GregorianCalendar gc = new System.Globalization.GregorianCalendar();
            gc.CalendarType = System.Globalization.GregorianCalendarTypes.Localized;
            ci.DateTimeFormat.Calendar = gc;
            return dt.ToString(formatter, ci);
        }

    }
}
