/*
 * Loads the okugaki template from the G2ConnectionPath file and sets IchiSitei to true. It shows
 * the template in an OkugakiDialog and saves it back to the same file only when the dialog returns
 * true. ExitCode is always 0.
 */
using System.Windows;

using Legal.Tokinet.Anken.Okugaki;
using JalsaLia.Util.IO;
using Legal.G2Bridge.G2ENV;

namespace Legal.Tokinet.Anken
{
    public class AnkenAppOkugakiViewCtx : IAnkenAppCtx
    {
        public AnkenSession Session
        {
            get; set;
        }

        public void Run()
        {
            string okugakiTemplFile = G2ConnectionPath.OkugakiKobunshoTemplateFilePath;
            OkugakiTemplate model = new OkugakiTemplate();
            model.Load(okugakiTemplFile);
            model.IchiSitei = true;

            OkugakiDialog dialog = new OkugakiDialog();
            dialog.DataContext = model;
            bool? result = dialog.ShowDialog();
            // A null or false result discards the edits in memory.
            if (result.GetValueOrDefault() && result.HasValue)
            {
                model.Save(okugakiTemplFile);
            }
        }

        public int ExitCode
        {
            get
            {
                return 0;
            }
        }
    }
}
