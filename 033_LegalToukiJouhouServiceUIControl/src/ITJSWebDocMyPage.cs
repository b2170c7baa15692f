/*
 * MyPageTabType lists the four tabs that SelectTab can switch to. The page document also pumps
 * messages and raises KakuteiBukkenn. It returns its confirmed data as name-value pairs and runs a
 * download from a cookie string and request data, returning the result as
 * TJSContentsDownloadedEventArgs.
 */
using System;

using System.Windows.Forms;
using System.Collections.Specialized;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public enum MyPageTabType
    {
        MyPage,
        Fudousan,
        ShogyoHojin,
        ShogyoGaiyo
    }

    /// <summary>
    /// マイページ
    /// </summary>
    internal interface ITJSWebDocMyPage : ITJSWebDoc,IIEMessagePump
    {
        event EventHandler KakuteiBukkenn;

        void SelectTab( MyPageTabType tab );

        NameValueCollection GetKakuteiData();

        TJSContentsDownloadedEventArgs Download( string cookie
                        ,NameValueCollection seikyuData );
    }
}
