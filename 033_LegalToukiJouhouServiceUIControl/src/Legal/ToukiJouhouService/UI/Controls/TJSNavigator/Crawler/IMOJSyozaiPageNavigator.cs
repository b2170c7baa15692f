/*
 * Describes a navigator over location-guidance pages. It starts from StartUrl and searches by a
 * tibancd through NavigateByTibancd. Its State takes one of the four values of the enum above, and
 * it raises FinishNavigation. Two flags tell whether the current page is the confirmation page or
 * the yamachiban/kouchiban selection page, and SaveTo writes the current page to a path.
 */
using JalsaLia.Util.IO;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.Properties;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc;
using Legal.ToukiJouhouService.UI.Controls.XmlParser;
using System;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.Crawler
{
    /// <summary>
    /// 所在誘導画面の状態
    /// </summary>
    public enum FENROBEXSyozaiPageNavigatorState
    {
        Init,
        InNavigation,
        Success,
        Fail
    }

    public interface IMOJSyozaiPageNavigator
    {
        /// <summary>
        /// ナビゲーションの開始URLを取得、設定
        /// </summary>
        string StartUrl { get; set; }

        /// <summary>
        /// 地番コードで所在検索を行い確定後のデータを得る
        /// </summary>
        void NavigateByTibancd( string tibancd );

        string TargetTibancd { get; }

        FENROBEXSyozaiPageNavigatorState State { get; }

        bool IsKakuninGamen { get; }

        bool IsYamachibanKouchibanSentakuGamen { get; }

        void SaveTo( string path );

        event EventHandler FinishNavigation;
    }
}
