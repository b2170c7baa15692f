/*
 * Starts the stub: keeps the command-line arguments, takes the "/Folder=" value as the session
 * folder's root, and opens the navigator window for the session's service kind. The arguments are
 * stored first because GetAppStartupArgValue reads the stored array. An unknown kind or any
 * exception shows a message box and ends the process with exit code 0, so the window is shown only
 * after a successful switch.
 */
using System;
using System.Windows;
using Legal.ToukiJouhouService.DataModel;

namespace LTJSNaviAppTestStub
{
    public partial class App : Application
    {
        private String[] _appStartupArgs;

        private void Application_Startup( object sender, StartupEventArgs e )
        {
            var args = e.Args;
            // A null or empty argument list becomes an empty array, so GetAppStartupArgValue can
            // loop over it without a null check.
            if ( args == null || args.Length < 1 )
            {
                _appStartupArgs = new String[0];
            }
            else
            {
                _appStartupArgs = args;
            }

            var fld = new TJSSeikyuuSessionFolder();

            try
            {
                // ルートディレクトリ（セッションデータを格納するフォルダ）を設定
                // ※ここを制御することで任意の場所のフォルダを本プログラム内で扱うことができる。
                // （各ナビのMainWindowコンストラクタに渡してやればよい）
                fld.RootDirectory = GetAppStartupArgValue( "/Folder" );

                // RootDirectory has to be assigned before SeikyuuSession is read for this switch.
                switch ( fld.SeikyuuSession.ServiceKubun )
                {
                    case TJSServiceKubun.Fudousan:
                    {
                        Current.MainWindow = new FudousanNavi( fld ); // 不動産登記ナビ
                        break;
                    }
                    case TJSServiceKubun.Syougyou:
                    {
                        Current.MainWindow = new SyougyouNavi( fld ); // 商業登記ナビ
                        break;
                    }
                    default:
                    {
                        MessageBox.Show( "種別が得られませんでした" );
                        // Environment.Exit ends the process here, so the break below is not
                        // reached and Show is skipped.
                        Environment.Exit(0);
                        break;
                    }
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( "エラー:" + ex.Message );
                Environment.Exit( 0 );
                return;
            }
            Current.MainWindow.Show();
        }

        /// <summary>
        /// アプリケーション起動引数。
        /// </summary>
        private String[] AppStartupArgs { get { return _appStartupArgs; } }

        /// <summary>
        /// アプリケーション起動引数パラメータキーをもとに対応する値を取得します。
        /// 存在しない場合は空文字列を返す。
        /// </summary>
        /// <param name="paramName">アプリケーション起動引数パラメータキー文字列（例："/DebugFlag"）。</param>
        /// <returns>値。</returns>
        private String GetAppStartupArgValue( String paramName )
        {
            // The match is a case-insensitive prefix test, and the first matching argument that
            // contains '=' wins; for example, "/folder=D:\Sess" for key "/Folder" gives "D:\Sess".
            foreach ( var arg in _appStartupArgs )
            {
                if ( arg != null && arg.StartsWith( paramName, StringComparison.OrdinalIgnoreCase ) )
                {
                    // 値 ( 等号の右側パート ) を取り出す
                    var index = arg.IndexOf('=');
                    // An argument that matches the key but has no '=' gives index -1, so it is
                    // skipped and the search goes on.
                    if ( index > 0 )
                    {
                        try
                        {
                            return arg.Substring( index + 1 );
                        }
                        catch ( Exception )
                        {
                            break;
                        }
                    }
                }
            }

            return String.Empty;
        }

    }
}
