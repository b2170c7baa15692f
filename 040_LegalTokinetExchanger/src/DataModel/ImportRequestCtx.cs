/*
 * Drives an import through AnkenImporter. Run asks the user for a zip file and, once one is
 * chosen, passes the file and WorkDir to the importer and runs it. Load instead passes SessionFile
 * to the importer. Save only hands off to the importer after it reports completion. The importer
 * is created on first use and then reused by later calls.
 */
using Legal.Tokinet.Exchanger.DataModel.Exchange;

namespace Legal.Tokinet.Exchanger.DataModel
{
    public class ImportRequestCtx
    {
        private string _workdir = string.Empty;
        public string WorkDir
        {
            get
            {
                return _workdir;
            }
            set
            {
                _workdir = value;
            }
        }

        private string _sessionfile= string.Empty;
        public string SessionFile
        {
            get
            {
                return _sessionfile;
            }
            set
            {
                _sessionfile = value;
            }
        }

        private int _lstatus= -1;
        public int Status
        {
            get
            {
                return _lstatus;
            }
        }

        /// <summary>
        /// Stays null until Run gets a file or Load is called; ExportAnkenAnalyzer treats null as a
        /// cancelled selection.
        /// </summary>
        AnkenImporter _imp;
        internal AnkenImporter Importer
        {
            get
            {
                return _imp;
            }
        }

        public void Run()
        {
            Run("取込ファイル名を指定してください");
        }
        /// <summary>
        /// A cancelled dialog returns before the importer is created or changed.
        /// </summary>
        public void Run(string title)
        {
            string path = GetLoadZipPath("",title);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            if (_imp == null)
            {
                _imp = new AnkenImporter();
            }
            _imp.InputZipPath = path;
            _imp.WorkDir = WorkDir;
            _imp.Run();
        }
        /// <summary>
        /// Always returns 0, whatever the importer's Load does.
        /// </summary>
        public int Load()
        {
            if (_imp == null)
            {
                _imp = new AnkenImporter();
            }
            _imp.SessionFile = _sessionfile;
            _imp.Load();
            return 0;
        }
        /// <summary>
        /// Returns -1 when no importer exists or it has not completed; otherwise returns the
        /// importer's own result.
        /// </summary>
        public int Save()
        {
            if (_imp == null)
            {
                return -1;
            }
            if (!_imp.IsCompleted)
            {
                return -1;
            }

            return _imp.Save();
        }

        /// <summary>
        /// Uses the WPF-side OpenFileDialog. ShowDialog returns bool?, and comparing with true
        /// treats null the same as cancel. Path.Combine("", "") gives an empty initial file name.
        /// </summary>
        private string GetLoadZipPath(string defaultfolder, string title)
        {
            Microsoft.Win32.OpenFileDialog opDlg = new Microsoft.Win32.OpenFileDialog();
            opDlg.Title = title;
            opDlg.Filter = "ZIPファイル(*.zip)|*.zip";
            opDlg.FileName = System.IO.Path.Combine(defaultfolder, "");

            opDlg.AddExtension = true;
            if (opDlg.ShowDialog() == true)
            {
                return opDlg.FileName;
            }
            return string.Empty;
        }

    }
}
