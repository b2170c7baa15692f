/*
 * Commercial registry navigator window, built the same way as the real-estate one. A dropped file
 * fills the path box, and the button clones a single commercial request into a new Results
 * collection. A PDF is converted to HTML in a temp folder, and the file is post-processed against
 * that clone. The session is then marked ResultStored, saved, and the window closes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Legal.ToukiJouhouService.DataModel;
using Legal.Util.PDF;

namespace LTJSNaviAppTestStub
{
    /// <summary>
    /// 商業登記ナビ
    /// </summary>
    public partial class SyougyouNavi : Window
    {
        public SyougyouNavi( TJSSeikyuuSessionFolder sessionFolder )
        {
            InitializeComponent();

            SessionFolder = sessionFolder;
            // The session folder is shared with App, and Msg shows its root path.
            this.Msg.Text = SessionFolder.RootDirectory;
        }

        /// <summary>
        /// データのドラッグが行われた時に発生するイベントのハンドラです。
        /// </summary>
        private void Window_Drop( object sender, DragEventArgs e )
        {
            e.Handled = true;
            try
            {
                if ( e.Data.GetDataPresent( DataFormats.FileDrop ) )
                {
                    // Only the first dropped path is taken; exceptions while reading the drop data
                    // are caught, and the path box stays unchanged.
                    var data = e.Data.GetData( DataFormats.FileDrop, true ) as string[];
                    if ( data != null && data.Length > 0 )
                    {
                        this.FilePath.Text = data[0];
                    }
                }
            }
            catch
            {
            }
        }

        private TJSSeikyuuSessionFolder SessionFolder { set; get; }

        private void Button_Click( object sender, RoutedEventArgs e )
        {
            if ( String.IsNullOrEmpty( FilePath.Text ) )
            {
                MessageBox.Show( "テキストファイルが設定されていません" );
                return;
            }

            try
            {
                var session = SessionFolder.SeikyuuSession;

                // Each click replaces Results, so only this click's clone remains in it.
                session.Results = new TJSSeikyuuCtxCollection();
                TJSSeikyuuCtx topCtx = null;

                foreach ( TJSSeikyuuCtx ctx in session.Requests )
                {
                    // The loop stops at the first commercial request, so Results holds at most one
                    // clone, and FudousanJikou-style filtering is not applied. If no request is
                    // commercial, topCtx is null, and the code below throws into the outer catch.
                    if (ctx.ServiceKubun == TJSServiceKubun.Syougyou)
                    {
                        // クローンを作って結果コレクションに格納する。
                        var resultCtx = ctx.MakeClone();
                        // クローンのステータスをOKにしておく
                        resultCtx.State = TJSSeikyuuCtxState.OK;
                        session.Results.Add( resultCtx );

                        topCtx = resultCtx;
                        break; // 開発用（ドラッグ一回のみ可能とするため）
                    }
                }

                var p = new TJSDataPostProcessor();

                var pathToSrc = FilePath.Text;

                // The extension is compared after lowering its case; non-PDF files are passed to
                // the processor unchanged.
                if ( Path.GetExtension( pathToSrc ).ToLower() == ".pdf" )
                {
                    var dir = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "Legal\\TJS\\Convert" );
                    System.IO.Directory.CreateDirectory( dir );
                    
                    // The converted file's name is the source path's hash code as text, in
                    // Legal\TJS\Convert under the temp path, a folder this code creates if it is
                    // missing.
                    var pathToConv = System.IO.Path.Combine( dir, pathToSrc.GetHashCode().ToString() );

                    try
                    {
                        // The first argument is 3 here, while FudousanNavi passes 1.
                        PdfHtmlCreator.CreateToukiJohouHtml( 3, "", pathToSrc, pathToConv );
                    }
                    catch ( Exception _ex )
                    {
                        MessageBox.Show( _ex.Message );
                        return;
                    }

                    // If no output file exists after the call, the conversion counts as failed,
                    // and nothing is stored.
                    if ( !System.IO.File.Exists( pathToConv ) )
                    {
                        MessageBox.Show( "変換できません" );
                        return;
                    }

                    // The original PDF path goes to DownloadedPDFFilePath, and the HTML output
                    // becomes the contents path.
                    p.DownloadedPDFFilePath = pathToSrc;
                    pathToSrc = pathToConv;
                }

                p.SessionFolder = SessionFolder;
                p.KeyInfoBag = topCtx.KeyInfoBag;
                p.DownloadedContentsFilePath = pathToSrc;
                p.SetResultContents();
                topCtx.State = TJSSeikyuuCtxState.ResultStored;

                // The session state is set before saving, so the file written records
                // ResultStored; Close runs only if the save did not throw.
                SessionFolder.SeikyuuSession.State = TJSSeikyuuCtxState.ResultStored;
                SessionFolder.SaveSeikyuuSession();

                MessageBox.Show( "処理完了" );
                this.Close();
            }
            catch ( Exception _ex )
            {
                MessageBox.Show( "ERROR:" + _ex.Message );
                return;
            }
        }
    }
}
