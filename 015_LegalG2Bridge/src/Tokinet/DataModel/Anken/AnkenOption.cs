/*
 * Holds four printing flags for a case and persists them as XML. GetOptionFile returns the
 * configured settings path. When no file exists there but one exists at an older location under
 * the temp folder, GetOptionFile first moves it to the configured path. Load and Save read and
 * write the flags; a failed or partial read keeps the values already held.
 */
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;
using Legal.G2Bridge.G2ENV;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Legal.G2Bridge.Tokinet.DataModel.Anken
{
    public class AnkenOption
    {
        /// <summary>
        /// These defaults are the same values LoadFromTextReader falls back to for missing
        /// elements, so a new object equals one loaded from an empty file.
        /// </summary>
        public AnkenOption()
        {
            this.PrintKensyouNaiyou = true;
            this.PrintFooter = true;
            this.LargeFont = false;
            this.PrintSyoruis = false;
        }


        public bool PrintKensyouNaiyou
        {
            get;
            set;
        }

        public bool PrintFooter
        {
            get;
            set;
        }

        public bool LargeFont
        {
            get;
            set;
        }

        public bool PrintSyoruis
        {
            get;
            set;
        }

        /// <summary>
        /// Moves the temp-folder Option.xml to the configured path by loading it, saving it there,
        /// deleting the old copy and removing its folder if that leaves it with no files; the
        /// configured path is returned whether or not a file exists there.
        /// </summary>
        public static string GetOptionFile()
        {
            string fileName = G2ConnectionPath.AnkenSetttingFilePath;
            if (!File.Exists(fileName))
            {
                string machingFile = Path.Combine(Path.GetTempPath(), "Legal\\TokinetAnken\\" + "Option.xml");
                if (File.Exists(machingFile))
                {
                    AnkenOption option = new AnkenOption();
                    option.Load(machingFile);
                    option.Save(fileName);
                    File.Delete(machingFile);
                    string folder = Path.GetDirectoryName(machingFile);
                    // Only files are counted, so the folder is removed only when its file list is
                    // empty.
                    if (Directory.GetFiles(folder).Count() == 0)
                    {
                        Directory.Delete(folder);
                    }
                }
            }
            return fileName;
        }

        /// <summary>
        /// A missing file leaves every flag at its current value.
        /// </summary>
        public void Load(string file)
        {
            if (File.Exists(file))
            {
                using (StreamReader streamReader = new StreamReader(file))
                {
                    this.LoadFromTextReader(streamReader);
                }
            }
        }

        public void Save(string file)
        {
            using (TextWriter tw = new StreamWriter(IOUtils.GetOutputStream(file)))
            {
                this.SaveToTextWriter(tw);
            }
        }

        private void LoadFromTextReader(TextReader textreader)
        {
            // Parse errors are swallowed, and a missing Kobunsho or HtmlPrint group leaves its
            // flags unchanged instead of resetting them to the defaults.
            try
            {
                XDocument doc = XDocument.Load(textreader);
                if (doc.Root == null)
                {
                    return;
                }
                XElement kobunsho = doc.Root.Element("Kobunsho");
                if (kobunsho != null)
                {
                    this.PrintKensyouNaiyou = kobunsho.GetBoolValue("PrintKensyouNaiyou", true);
                }
                XElement htmlPrint = doc.Root.Element("HtmlPrint");
                if (htmlPrint != null)
                {
                    this.PrintFooter = htmlPrint.GetBoolValue("PrintFooter", true);
                    this.LargeFont = htmlPrint.GetBoolValue("LargeFont", false);
                    this.PrintSyoruis = htmlPrint.GetBoolValue("PrintSyoruis", false);
                }
            }
            catch
            {
            }
        }

        private void SaveToTextWriter(TextWriter outputWriter)
        {
            // The element names and nesting have to match what LoadFromTextReader looks for:
            // Kobunsho holds PrintKensyouNaiyou, and HtmlPrint holds the other three flags.
            XElement xelement = new XElement("AnkenOption", new object[]
			{
				new XElement("Kobunsho", new XElement("PrintKensyouNaiyou", this.PrintKensyouNaiyou)),
				new XElement("HtmlPrint", new object[]
				{
					new XElement("PrintFooter", this.PrintFooter),
					new XElement("LargeFont", this.LargeFont),
					new XElement("PrintSyoruis", this.PrintSyoruis)
				})
			});
            xelement.Save(outputWriter);
        }
    }
}
