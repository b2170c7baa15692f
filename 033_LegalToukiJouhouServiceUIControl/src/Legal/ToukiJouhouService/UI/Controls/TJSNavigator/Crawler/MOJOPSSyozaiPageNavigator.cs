/*
 * Drives the web browser page by page toward the page for one target code. NavigateByTibancd
 * records the target, splits it into a prefecture and a remainder, and starts either from StartUrl
 * or by going back from a selection page. Each completed document arrives through the browser
 * event and becomes CurrentWebDoc. OnWebSiteDocCompleted then picks the next command for that page
 * type and posts it to the view. When no command is chosen, navigation ends: State settles to
 * Success or Fail and FinishNavigation is raised.
 */
using System;
using System.Collections.Generic;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.Crawler
{
    internal class MOJOPSSyozaiPageNavigator : IMOJSyozaiPageNavigator
    {
        private ITJSNavigatorControl _view;
        private ITJSWebSiteBrowser _wbbrowser;
        private PrefectureCode _prefCode;

        /// <summary>
        /// Backing delegate for FinishNavigation; it is invoked each time a completed page yields
        /// no command.
        /// </summary>
        private EventHandler _finishNavigationEvent;
        private string _targetTibancd = string.Empty;
        /// <summary>
        /// The part of the target code not yet matched against selection-page links. It is
        /// shortened from the front on each selection, and when it is empty the target has been
        /// reached.
        /// </summary>
        private string _remain = string.Empty;
        private ITJSWebDoc _curDoc;

        /// <summary>
        /// Init until the first NavigateByTibancd, InNavigation while commands are being posted,
        /// then Success or Fail.
        /// </summary>
        private FENROBEXSyozaiPageNavigatorState _state = FENROBEXSyozaiPageNavigatorState.Init;
        /// <summary>
        /// These flags are set when navigation stops on the MOJOPSWdImmKakunin page and on the
        /// TJWdYamachiKouchibanSentaku page respectively. Both are cleared at the start of every
        /// NavigateByTibancd.
        /// </summary>
        private bool _isKakuninGamen;
        private bool _isYamachiKouchiSentakuGamen;

        internal MOJOPSSyozaiPageNavigator(ITJSNavigatorControl view)
        {
            this._view = view;
        }

        public ITJSWebDoc CurrentWebDoc
        {
            get { return this._curDoc; }
        }

        void _wbbrowser_TJSWebSiteDocCompleted(object sender, TJSWebSiteDocCompletedEventArgs e)
        {
            // CurrentWebDoc is replaced before handling, so OnWebSiteDocCompleted and any command
            // it builds see the new page.
            ITJSWebDoc prevousDoc = this.CurrentWebDoc;
            this._curDoc = e.Document;
            this.OnWebSiteDocCompleted(prevousDoc);
            prevousDoc = null;
        }

        private void OnWebSiteDocCompleted(ITJSWebDoc previousDoc)
        {
            // A completed event without a document is ignored: no command is posted, the state
            // does not change and FinishNavigation is not raised.
            if (this.CurrentWebDoc == null)
            {
                return;
            }
            ITJSCmd cmd = null;

            try
            {
                switch (this.CurrentWebDoc.WebDocType)
                {
                    case TJSWebDocType.MOJOPSWdEntrance:
                        cmd = this.CurrentWebDoc.GetCmd(TJSCmdType.MOJOPSMoveToInputForm
                            , null);
                        break;
                    case TJSWebDocType.MOJOPSWdImmInput:
                        ITJSWebDocFudousanSeikyuuInput inputdoc = (ITJSWebDocFudousanSeikyuuInput)this.CurrentWebDoc;
                        // On the input page the prefecture is chosen first. Once a syozai is
                        // selected, the request moves on to the confirmation step with the full
                        // target code rather than _remain.
                        if (inputdoc.IsSyozaiSelected())
                        {
                            TJSFudousanSeikyuuJikou param = new TJSFudousanSeikyuuJikou();
                            param.ChibanOrKaoku = "1";
                            param.FudousanKind = TJSFudousanKind.Syuugouteki;
                            param.Heisa = false;
                            param.SyozaiCtx.TibanCode = this._targetTibancd;
                            cmd = this.CurrentWebDoc.GetCmd(TJSCmdType.MoveToSeikyuuJikouKakunin
                                , param);
                        }
                        else
                        {
                            cmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SelectPrefecture
                                , this._prefCode.Name);
                        }
                        break;
                    case TJSWebDocType.TJWdFudousanSyozaiSentaku:
                        // Reaching a selection page with nothing left to match counts as success;
                        // cmd stays null, so navigation ends.
                        if (string.IsNullOrEmpty(this._remain))
                        {
                            this._state = FENROBEXSyozaiPageNavigatorState.Success;
                        }
                        else
                        {
                            ITJWebDocFudousanSyozaiSentaku sendoc = (ITJWebDocFudousanSyozaiSentaku)this.CurrentWebDoc;
                            TJWdSyozaiSentakuMode isSentakuModoru = sendoc.SentakuMode;
                            TJSWdSyozaiLinkItem[] items = sendoc.GetLinkItems();
                            bool canSyuryou = sendoc.CanSentakuSyuuryou();
                            // With no items, or with no matching candidate below, cmd stays null
                            // and navigation ends as Fail.
                            if (items != null && items.Length > 0)
                            {
                                TJSWdSyozaiLinkItem targetItem = null;
                                List<TJSWdSyozaiLinkItem> tipItem = new List<TJSWdSyozaiLinkItem>();
                                // Collects every link whose code is a prefix of _remain; links
                                // whose href does not parse give a null code and are skipped. For
                                // example, with _remain "1101517800", a link coded "11015178"
                                // matches.
                                foreach (TJSWdSyozaiLinkItem item in items)
                                {
                                    string itembancode = item.GetTibanItem();
                                    if (!string.IsNullOrEmpty(itembancode) &&
                                        this._remain.StartsWith(itembancode))
                                    {
                                        tipItem.Add(item);
                                    }
                                }
                                // A single candidate is taken and its code is removed from the
                                // front of _remain, so "1101517800" minus "11015178" leaves "00"
                                // for the next page.
                                if (tipItem.Count == 1)
                                {
                                    targetItem = tipItem[0];
                                    string itembancode = targetItem.GetTibanItem();
                                    this._remain = this._remain.Substring(itembancode.Length);
                                    string href = targetItem.HRef;
                                    cmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SelectSyozai, href);
                                }
                                else if(tipItem.Count > 1)
                                {
                                    string href = tipItem[0].HRef;
                                    for (int i = 1; i < tipItem.Count; i++)
                                    {
                                        if (!href.Equals(tipItem[i].HRef))
                                        {
                                            href = string.Empty;
                                            break;
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(href))
                                    {
                                        //すべて同じHrefだったら、一番最初の
                                        //物をBlockとして扱い、これを選択する。
                                        targetItem = tipItem[0];
                                        string itembancode = targetItem.GetTibanItem();
                                        this._remain = this._remain.Substring(itembancode.Length);
                                        string hreft = targetItem.HRef;
                                        cmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SelectSyozai, hreft);
                                    }
                                }
                            }
                        }
                        break;
                    // These two page types end navigation as Success, and the matching flag tells
                    // the caller which page was reached.
                    case TJSWebDocType.TJWdYamachiKouchibanSentaku:
                        this._state = FENROBEXSyozaiPageNavigatorState.Success;
                        this._isYamachiKouchiSentakuGamen = true;
                        break;
                    case TJSWebDocType.MOJOPSWdImmKakunin:
                        this._state = FENROBEXSyozaiPageNavigatorState.Success;
                        this._isKakuninGamen = true;
                        break;
                }
            }
            catch
            {
                // Any exception while reading the page or building a command ends navigation as
                // Fail instead of propagating into the browser event.
                this._state = FENROBEXSyozaiPageNavigatorState.Fail;
                cmd = null;
            }
            if (cmd != null)
            {
                // The command is only queued here; the page load it causes re-enters this method,
                // so navigation continues one page at a time.
                this._view.PostExecuteCmd(cmd);
            }
            else
            {
                // Ending without a command keeps an earlier Success and turns anything else into
                // Fail, so unhandled page types also end here as Fail.
                if (this._state != FENROBEXSyozaiPageNavigatorState.Success)
                {
                    this._state = FENROBEXSyozaiPageNavigatorState.Fail;
                }
                if (this._finishNavigationEvent != null)
                {
                    this._finishNavigationEvent(this, EventArgs.Empty);
                }
            }
        }

        public string StartUrl { get; set; }

        public void NavigateByTibancd(string tibancd)
        {
            // The browser is fetched from the view and subscribed only on the first call, so
            // repeated calls do not add duplicate handlers.
            if (this._wbbrowser == null)
            {
                this._wbbrowser = this._view.WebSiteBrowser;
                this._wbbrowser.TJSWebSiteDocCompleted +=
                    new EventHandler<TJSWebSiteDocCompletedEventArgs>(_wbbrowser_TJSWebSiteDocCompleted);
            }
            this._targetTibancd = tibancd;

            // SplitSyozai separates the prefecture, which is used on the input page, from the
            // remainder, which the selection pages consume.
            PrefectureCode.SplitSyozaiResult result =
                PrefectureCode.SplitSyozai(this._targetTibancd);
            this._prefCode = result.Prefecture;
            this._remain = result.Syozai;

            this._isKakuninGamen = false;
            this._isYamachiKouchiSentakuGamen = false;
            this._state = FENROBEXSyozaiPageNavigatorState.InNavigation;
            //すでに物件選択画面にいるならば、一個前に戻ってから開始する
            if (this.CurrentWebDoc != null &&
                this.CurrentWebDoc.WebDocType == TJSWebDocType.TJWdFudousanSyozaiSentaku)
            {
                try
                {
                    // On a selection page, the navigator first tries to go back to the search main
                    // page. If getting or posting that command throws, the browser starts over at
                    // StartUrl instead.
                    ITJSCmd gob = this.CurrentWebDoc.GetCmd(TJSCmdType.GoBackSearchMainPage, null);
                    this._view.PostExecuteCmd(gob);
                }
                catch
                {
                    this._wbbrowser.NavigateTo(this.StartUrl);
                }
            }
            else
            {
                this._wbbrowser.NavigateTo(this.StartUrl);
            }
        }

        public string TargetTibancd
        {
            get { return _targetTibancd; }
        }

        public event EventHandler FinishNavigation
        {
            add
            {
                this._finishNavigationEvent += value;
            }
            remove
            {
                this._finishNavigationEvent -= value;
            }
        }

        public FENROBEXSyozaiPageNavigatorState State
        {
            get { return this._state; }
        }

        public void SaveTo(string path)
        {
            // Requires a completed document; _curDoc is null until the first one arrives.
            this._curDoc.SaveTo(path);
        }

        public bool IsKakuninGamen
        {
            get { return this._isKakuninGamen; }
        }

        public bool IsYamachibanKouchibanSentakuGamen
        {
            get { return this._isYamachiKouchiSentakuGamen; }
        }
    }
}
