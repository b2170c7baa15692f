/*
 * Reads "/name=value" command-line arguments, then either opens MainForm or runs a headless import
 * of TJS data into a box directory. The parsed directories, box type and gaiji flag feed only the
 * headless path. There, the gaiji setting is applied first, then the importer is configured and
 * run, and any exception is logged and shown in a message box.
 */
using JalsaLia.Util.Logging;
using Legal.ToukiJouhouBox;
using Legal.ToukiJouhouService.DataModel;

using System;
using System.Windows.Forms;

namespace LTJSImporter
{
    static class Program
    {
        static ILog Log = Logger.GetLog(typeof(Program));

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool showForm = false;
            string tjsDirectory = string.Empty;
            string boxDirectory = string.Empty;
            // Stays at the enum's zero value unless a /boxtype argument parses successfully.
            ToukiJouhouBoxType boxType = default(ToukiJouhouBoxType);

            bool UseGaiji = true;
            foreach (string argvalue in args)
            {
                // Only the text between the first and second '=' is used, so "/tjsdir=C:\a=b"
                // yields "C:\a".
                string[] argPair = argvalue.Split('=');
                // Arguments without '=' are skipped.
                if (argPair != null && argPair.Length > 1)
                {
                    // Names match case-insensitively, unknown names are ignored, and a repeated
                    // name keeps its last valid value.
                    switch (argPair[0].ToLower())
                    {
                        case "/tjsdir":
                            tjsDirectory = argPair[1];
                            break;

                        case "/boxdir":
                            boxDirectory = argPair[1];
                            break;

                        case "/boxtype":
                            try
                            {
                                // Enum.Parse is case-sensitive here, and an unparsable value is
                                // swallowed so the earlier value remains.
                                boxType = (ToukiJouhouBoxType)Enum.Parse(typeof(ToukiJouhouBoxType), argPair[1]);
                            }
                            catch
                            {
                            }
                            break;

                        case "/showform":
                            try
                            {
                                // Anything other than "true" or "false" (any case) throws and is
                                // ignored.
                                showForm = bool.Parse(argPair[1]);
                            }
                            catch
                            {
                            }
                            break;

                        case "/gaiji":
                            try
                            {
                                // Only "no", in any case, turns gaiji off; every other value
                                // leaves it on.
                                if (argPair[1].Equals("no", StringComparison.OrdinalIgnoreCase))
                                {
                                    UseGaiji = false;
                                }
                            }
                            catch
                            {
                            }
                            break;
                    }
                }
            }

            // Form mode does not use the parsed directories, box type or gaiji flag.
            if (showForm)
            {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
            }
            else
            {
                try
                {
                    if (!UseGaiji)
                    {
                        // A failure here is swallowed so the import still runs.
                        UdcAlternativeMapFactory.SetUseFA(false);
                    }
                }
                catch
                {
                }

                //実行
                try
                {
                    ToukiJouhouBoxTJSImporter i = new ToukiJouhouBoxTJSImporter();
                    // Directories stay empty strings when their arguments were not given.
                    i.TJSDataDirectory = tjsDirectory;
                    i.BoxDirectory = boxDirectory;
                    i.BoxType = boxType;

                    i.DoImport();
                }
                catch (Exception e)
                {
                    Log.Write(e);

                    MessageBox.Show("エラー:" + e.Message);
                }
            }
        }
    }
}
