/*
 * Real-estate registry navigator window. A file dropped on the window fills the path box, and the
 * button turns that file into results for the shared session. On a click, each qualifying request
 * is cloned into a new Results collection, and a PDF is first converted to HTML in a temp folder.
 * The file is then handed to TJSDataPostProcessor, keyed by the first clone. Finally the session
 * is marked ResultStored, saved, and the window closes.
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
    /// 不動産登記ナビ
    /// </summary>
    public partial class FudousanNavi : Window
    {
        /// <summary>
        /// The session folder comes from App, and its root path is shown in Msg.
        /// </summary>
        public FudousanNavi( TJSSeikyuuSessionFolder sessionFolder )
        {
            InitializeComponent();

            SessionFolder = sessionFolder;
            this.Msg.Text = SessionFolder.RootDirectory;
        }

        private TJSSeikyuuSessionFolder SessionFolder { set; get; }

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
                    // Only the first dropped file is used; exceptions while reading the drop data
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

                // Results is replaced on every click, so results from an earlier click are dropped
                // before the requests are cloned again.
                session.Results = new TJSSeikyuuCtxCollection();

                TJSSeikyuuCtx topCtx = null;

                foreach ( TJSSeikyuuCtx ctx in session.Requests )
                {
                    // Only real-estate requests with FudousanJikou set are copied, and the first
                    // copy becomes topCtx, whose KeyInfoBag keys the post-processing. If no
                    // request qualifies, topCtx stays null, and its use below throws into the
                    // outer catch.
                    if ( ctx.ServiceKubun == TJSServiceKubun.Fudousan
                        && ctx.FudousanJikou != null )
                    {
                        // クローンを作って結果コレクションに格納する。
                        var resultCtx = ctx.MakeClone();
                        // クローンのステータスをOKにしておく
                        resultCtx.State = TJSSeikyuuCtxState.OK;

                        session.Results.Add( resultCtx );

                        if ( topCtx == null )
                        {
                            topCtx = resultCtx;
                        }
                    }
                }


                var p = new TJSDataPostProcessor();

                var pathToSrc = FilePath.Text;

                // The extension test ignores case, so "a.PDF" is converted, while any other file
                // goes to the processor as it is.
                if ( Path.GetExtension( pathToSrc ).ToLower() == ".pdf" )
                {
                    var dir = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "Legal\\TJS\\Convert" );
                    System.IO.Directory.CreateDirectory( dir );
                    
                    // The output file is named with the source path's hash code as text, inside
                    // the Legal\TJS\Convert folder under the user temp path.
                    var pathToConv = System.IO.Path.Combine( dir, pathToSrc.GetHashCode().ToString() );

                    try
                    {
                        // The first argument is 1 here, while SyougyouNavi passes 3.
                        PdfHtmlCreator.CreateToukiJohouHtml( 1, "", pathToSrc, pathToConv );
                    }
                    catch ( Exception _ex )
                    {
                        MessageBox.Show( _ex.Message );
                        return;
                    }

                    // A conversion that returns without creating the output file is also treated
                    // as a failure, and processing stops.
                    if ( !System.IO.File.Exists( pathToConv ) )
                    {
                        MessageBox.Show( "変換できません" );
                        return;
                    }

                    // The processor keeps the original PDF path, and the converted HTML becomes
                    // the contents file.
                    p.DownloadedPDFFilePath = pathToSrc;
                    pathToSrc = pathToConv;
                }

                p.SessionFolder = SessionFolder;
                p.KeyInfoBag = topCtx.KeyInfoBag;
                p.DownloadedContentsFilePath = pathToSrc;
                p.SetResultContents();
                topCtx.State = TJSSeikyuuCtxState.ResultStored;

                // The state is set before SaveSeikyuuSession, so the saved session carries
                // ResultStored; the window closes only after the save returns without an
                // exception.
                SessionFolder.SeikyuuSession.State = TJSSeikyuuCtxState.ResultStored;
                SessionFolder.SaveSeikyuuSession();

                MessageBox.Show( "処理完了" );
                this.Close();
            }
            catch ( Exception _ex )
            {
                MessageBox.Show( "ERROR:" + _ex.Message );
            }
        }
    }
}
