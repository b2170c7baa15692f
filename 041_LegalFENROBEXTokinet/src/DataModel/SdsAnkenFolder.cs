/*
 * Represents a case folder that holds a Shinsei application subfolder, the Application.zip submit
 * package and an optional ShinseiAnkenTrace.xml history file. Open checks that the folder exists.
 * The application folder is opened lazily on first use of ShinseiFolder, and
 * CreateNewSubmitZipFile uses it to build the zip in the case folder.
 */
using System.IO;
using static Legal.FENROBEX.Tokinet.DataModel.TokinetResources;
using JalsaLia.Util.IO;
using JalsaLia.Util.Zip;
namespace Legal.FENROBEX.Tokinet.DataModel
{
    public class SdsAnkenFolder : SdsFolderObject
    {
        /// <summary>
        /// Null until ShinseiFolder is first read. From then on the same object is returned, so its
        /// cached index.rdf and application data are shared by every caller.
        /// </summary>
        private SdsShinseiFolder _shinseiFolder = null; //遅延ロード実装フィールド

        public static SdsAnkenFolder Open(string folderPath)
        {
            SdsAnkenFolder obj = new SdsAnkenFolder();
            obj.OpenFrom(folderPath);
            return obj;
        }

        /// <summary>
        /// このプロパティは、申請フォルダ名を返します。
        /// </summary>
        string ShinseiFolderName
        {
            get { return "Shinsei"; }
        }

        /// <summary>
        /// このプロパティは申請フォルダの完全なパスを返します。
        /// </summary>
        string ShinseiFolderFullPath
        {
            get
            {
                return this.MakeFullPath(ShinseiFolderName);
            }
        }

        /// <summary>
        /// このプロパティは案件フォルダ配下の申請フォルダへアクセスするための SdsShinseiFolder オブジェクトを返します。
        /// </summary>
        public SdsShinseiFolder ShinseiFolder
        {
            get
            {
                if (_shinseiFolder == null)
                {
                    // Opening throws if the Shinsei subfolder or its index.rdf is missing. The
                    // field then stays null, so the next access tries again.
                    _shinseiFolder = SdsShinseiFolder.Open(this.ShinseiFolderFullPath);
                }
                return _shinseiFolder;
            }
        }

        string SubmitZipFileName
        {
            get
            {
                return "Application.zip";
            }
        }

        public string SubmitZipFullPath
        {
            get { return MakeFullPath(this.SubmitZipFileName); }
        }

        /// <summary>
        /// 申請提出パッケージ zipファイルを新規に作成する。既存の Application.zip ファイルがあれば、削除されます。
        /// </summary>
        public void CreateNewSubmitZipFile()
        {
            // Any existing Application.zip is deleted before the application folder writes a new
            // one at the same path.
            if (File.Exists(this.SubmitZipFullPath))
            {
                File.Delete(this.SubmitZipFullPath);
            }

            this.ShinseiFolder.CreateSubmitZipFile(this.SubmitZipFullPath);
        }

        /// <summary>
        /// 申請案件履歴情報ファイル（ShinseiAnkenTrace.xml）
        /// </summary>
        string ShinseiAnkenTraceFileName
        {
            get { return "ShinseiAnkenTrace.xml"; }
        }

        /// <summary>
        /// 申請トレースファイルの完全なファイルパスを取得する。
        /// </summary>
        public string ShinseiAnkenTraceFullPath
        {
            get { return this.MakeFullPath(this.ShinseiAnkenTraceFileName); }
        }

        /// <summary>
        /// 申請トレースファイルが存在する場合、読み込まれた ShinseiAnkenTrace オブジェクトを、
        /// 存在しない場合はnull を返します。
        /// </summary>
        /// <returns></returns>
        public ShinseiAnkenTrace LoadAnkenTrace()
        {
            if (File.Exists(this.ShinseiAnkenTraceFullPath))
            {
                // The trace is only created from the path once File.Exists has confirmed the file,
                // so a case without a history file gets null rather than reaching this call.
                ShinseiAnkenTrace trace = ShinseiAnkenTrace.CreateFile(this.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                return trace;
            }
            return null;
        }
    }

}
