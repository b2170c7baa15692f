/*
 * Stores a document stream as a file in a box folder under $(UsrDataDir)K2BOX and writes an XML
 * metadata file next to it. resolveBoxPath builds the folder and creates it if needed; AddFile
 * copies the stream under a fresh GUID name and then serializes a k2box record describing that
 * file.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Legal.G2Bridge;
using Legal.G2Bridge.G2ENV;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;

namespace JalsaLia.QUABEVIK.Box {
    public class KarteFileInBox {
        private static string _basePath;
        private KarteFileInBox() {
        }

        /// <summary>
        /// The base path is computed once, when the class is first used, from the evaluated
        /// $(UsrDataDir).
        /// </summary>
        static KarteFileInBox() {
            _basePath = Path.Combine(SymbolMap.Instance.GetEvalString("$(UsrDataDir)"), "K2BOX");
        }

        private static string resolveBoxPath(BoxCategory category, string boxID) {
            string boxpath = Path.Combine(_basePath, BoxCategoryUtil.ToMnemonic(category));

            // The folder is base\mnemonic\last two characters of the zero-padded boxID\boxID; e.g.
            // "7" is padded to "007" and gives bucket "07", while "1234" gives "34".
            string tmp = "00" + boxID;
            boxpath = Path.Combine(boxpath, tmp.Substring(tmp.Length - 2, 2));

            boxpath = Path.Combine(boxpath, boxID);

            if (!Directory.Exists(boxpath)) {
                Directory.CreateDirectory(boxpath);
            }

            return boxpath;
        }

        public static bool AddFile(
            BoxCategory category,
            string boxID,
            SyoruiAccessor acc,
            Stream stream) {
            // The "N" format gives 32 hex digits without hyphens; it is used both as the file name
            // and as syoruiID.
            string addid = Guid.NewGuid().ToString("N");
            string ext = acc.FileType;
            // "pdf" becomes ".pdf"; a null or empty FileType gives a file with no extension.
            if (!string.IsNullOrEmpty(ext) && !ext.StartsWith(".")) ext = "." + ext;
            string boxpath = resolveBoxPath(category, boxID);
            string file = addid + ext;
            string path = Path.Combine(boxpath, file);

            // 本体
            using (FileStream fout = new FileStream(path, FileMode.Create)) {
                // Copies in 4096-byte blocks until Read returns 0; FileMode.Create overwrites any
                // existing file at the path.
                int BUFSIZE = 4096;
                byte[] read = new byte[BUFSIZE];
                int n;
                while ((n = stream.Read(read, 0, BUFSIZE)) > 0) {
                    fout.Write(read, 0, n);
                }
            }

            if (File.Exists(path)) {
                // Metadata goes to "_" plus the id, with no extension, beside the data file.
                path = Path.Combine(boxpath, "_" + addid); // メタデータ

                // In custom format strings "/" stands for the current culture's date separator;
                // addedTime adds milliseconds.
                string df = "yyyy/MM/dd HH:mm:ss";
                k2box k2box = new k2box();
                k2box.info = new k2box.k2boxinfo();
                k2box.info.title = acc.Title ?? string.Empty;
                k2box.info.createTime = acc.CreateDate.HasValue ? acc.CreateDate.Value.ToString(df) : string.Empty;
                k2box.info.fileType = acc.FileType ?? string.Empty;
                k2box.info.bunrui = acc.Bunrui ?? string.Empty;
                k2box.info.fname = file;
                k2box.info.addedTime = DateTime.Now.ToString(df + ".fff");
                k2box.info.category = BoxCategoryUtil.ToMnemonic(category);
                k2box.info.boxID = boxID;
                k2box.info.syoruiID = addid;

                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace keeps XmlSerializer from adding
                // xsi and xsd declarations; the writer uses UTF-8 without a byte-order mark.
                ns.Add(string.Empty, string.Empty);
                XmlSerializer xs = new XmlSerializer(typeof(k2box));
                using (StreamWriter sw = new StreamWriter(path, false, new System.Text.UTF8Encoding(false))) {
                    xs.Serialize(sw, k2box, ns);
                }

                // Returns true only when the metadata file exists; a data file written without its
                // metadata returns false.
                if (File.Exists(path)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Serialized as a k2box element with an info child, and every info field becomes an
        /// attribute.
        /// </summary>
        public class k2box {
            public k2boxinfo info;
            public class k2boxinfo {
                [XmlAttribute]
                public string title;
                [XmlAttribute]
                public string createTime;
                [XmlAttribute]
                public string fileType;
                [XmlAttribute]
                public string bunrui;
                [XmlAttribute]
                public string fname;
                [XmlAttribute]
                public string addedTime;
                [XmlAttribute]
                public string category;
                [XmlAttribute]
                public string boxID;
                [XmlAttribute]
                public string syoruiID;
            }
        }
    }
}
