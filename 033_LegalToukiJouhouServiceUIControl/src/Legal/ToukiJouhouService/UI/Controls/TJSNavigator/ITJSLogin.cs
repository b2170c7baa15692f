/*
 * Declares the navigation engine contracts and their helper types. A caller must call Init on
 * ITJSNavigatorEngine before use and Terminate at the end, even when nothing is to be returned.
 * Navigate takes a TJSSeikyuuCtx, and the outcome is exposed through TJSNavigationFinished,
 * NavigationFinishReason, ErrorMessage and DownloadedContentsFilePath. IMOJOPSNavigatorEngine
 * extends the engine with InformerfFilePath. Location choices go to an ITJSSyozaiSelector, which
 * picks a prefecture or a link item from an ITJSSyozaiSelectionCtx that holds the current
 * TJWdSyozaiSentakuMode stage and its links.
 */
using System;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.Properties;
using Legal.ToukiJouhouService.UI.Controls.XmlParser;
using JalsaLia.Util.IO;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator
{
    public interface IMOJOPSNavigatorEngine : ITJSNavigatorEngine
    {
        string InformerfFilePath
        {
            get;
        }
    }

    /// <summary>
    /// エンジンがコントロールから取得するインタフェース
    /// </summary>
    public interface ITJSNavigatorEngine
    {
        /// <summary>
        /// 初期化を行います
        /// エンジンを使用するまえにかならず初期化してください
        /// </summary>
        void Init();

        /// <summary>
        /// 終了処理を行います。戻すものが無い場合でも呼出ししてください
        /// </summary>
        void Terminate();

        string DownloadContentsDirectory{get;set;}

        /// <summary>
        /// 請求データのXMLをセットします、
        /// </summary>
        void Navigate( TJSSeikyuuCtx ctx );

        string DownloadedContentsFilePath
        {
            get;
        }

        TJSNavigationFinishReason NavigationFinishReason
        {
            get;
        }

        string ErrorMessage
        {
            get;
        }

        string NavigationStartUrl
        {
            get;
            set;
        }

        void SetSyozaiSelector( ITJSSyozaiSelector selector );

        System.Collections.Specialized.NameValueCollection SeikyuuKakuninFormData
        {
            get;
        }

        event EventHandler<TJSNavigationFinishedEventArgs> TJSNavigationFinished;
        event EventHandler<TJSSeikyuuStartEventArgs> TJSSeikyuuStart;
    }

    interface ITJSSyozaiResolver
    {
        void SetSyozaiCtx( TJSSyozaiCtx ctx );

        string GetPrefectureName();

        /// <summary>
        /// Chooses the link to follow from the page's link items, given the current stage and
        /// whether the selection can be ended, and returns its href; SetSyozaiCtx supplies the
        /// location data it works from.
        /// </summary>
        string GetSyozaiSentakuHref( TJSWdSyozaiLinkItem[] links, TJWdSyozaiSentakuMode mode, bool canSentakuSyuuryou );

        void SetSyozaiSelector( ITJSSyozaiSelector selector );
    }

    public interface ITJSSyozaiSelectionCtx
    {
        TJWdSyozaiSentakuMode SentakuMode { get; }        
        TJSWdSyozaiLinkItem[] LinkItems { get; }
    }

    /// <summary>
    /// 所在を選択するためのインタフェース
    /// </summary>
    public interface ITJSSyozaiSelector
    {
        PrefectureCode SelectPrefecture( ITJSSyozaiSelectionCtx ctx );

        TJSWdSyozaiLinkItem SelectLinkItem( ITJSSyozaiSelectionCtx ctx );
    }

    /// <summary>
    /// NavigationEngineの終了理由を表す
    /// </summary>
    public enum TJSNavigationFinishReason
    {
        NoInit,
        InNavigation,
        Success,
        OutOfService,
        NavigationError,
        SaveFail,
        CancelSeikyuu,
        SeikyuuError
    }

    /// <summary>
    /// 所在選択画面の選択段階
    /// </summary>
    public enum TJWdSyozaiSentakuMode
    {
        City,
        Town,
        Street,
        YamachibanKouchiban
    }
}
