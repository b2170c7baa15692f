using System;
using System.Linq;
using System.Windows;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using JalsaLia.Util;
using System.IO;
using System.ComponentModel;

namespace Legal.TJSNavigator.Fudousan.UI
{
  using JalsaLia.Util.Logging;
  using Legal.TJSNavigator.UI.Controls;

  public class MOJOPSNaviPresenter : TJSNavigator.UI.AppMainPresenterBase
  {
    #region ログ出力
    static ILog Log = Logger.GetLog(typeof(MOJOPSNaviPresenter));
    #endregion

    #region AppCtx

    MOJOPSRunnerAppCtxBase _runnerCtx;

    Legal.ToukiJouhouService.DataModel.TJSSeikyuuCtx _targetCtx;

    /// <summary>
    /// Must be called before OnInitUI; without it the target context is null and the navigator only
    /// shows an error.
    /// </summary>
    public void SetAppCtx(MOJOPSRunnerAppCtxBase appCtx)
    {

      _runnerCtx = appCtx;
      _targetCtx = _runnerCtx.SeikyuuCtx;

      AppCtx = appCtx;
      // Starts in FinishConfirm so the window counts as closable until navigation actually begins.
      NaviStatus = NaviViewState.FinishConfirm;
    }

    protected override void OnTJSSeikyuuStart(TJSSeikyuuStartEventArgs e)
    {
      //ナビ起動時の掛り方が違うので、確認モードは常にfalse
      KakuninMode = false;

      base.OnTJSSeikyuuStart(e);
    }

    Visibility _naviVisibility = Visibility.Collapsed;
    public Visibility NaviBrowserVisibility
    {
      get { return _naviVisibility; }
      set
      {
        if (value != NaviBrowserVisibility)
        {
          _naviVisibility = value;
          OnPropertyChanged("NaviBrowserVisibility");
        }
      }
    }

    Visibility _waitGwurlVisibility;
    public Visibility WaitGwUrlVisibility
    {
      get { return _waitGwurlVisibility; }
      set
      {
        if (value != WaitGwUrlVisibility)
        {
          _waitGwurlVisibility = value;
          OnPropertyChanged("WaitGwUrlVisibility");
        }
      }
    }



    /// <summary>
    /// 委譲されているエンジン
    /// </summary>
    IMOJOPSNavigatorEngine _mojopsEngine;

    /// <summary>
    /// Shows the waiting text, then fetches the gateway URL on a worker thread so the UI stays
    /// responsive; navigation starts only in the completion handler.
    /// </summary>
    public void OnInitUI(Legal.ToukiJouhouService.UI.Controls.TJSNavigator.IMOJOPSNavigatorEngine engine)
    {
      NaviStatus = NaviViewState.InNavigation;

      _mojopsEngine = engine;

      InitEngine(engine);

      NaviBrowserVisibility = Visibility.Collapsed;   //まだ、登記GWを表示できないので
      WaitGwUrlVisibility = Visibility.Visible;       //「準備中です」と表示する

      if (_targetCtx == null)
      {
        ShowErrorMsg("取得のための情報が設定されていません");
        return;
      }

      BackgroundWorker worker = new BackgroundWorker();
      worker.DoWork += new DoWorkEventHandler(worker_DoWork);
      worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
      worker.RunWorkerAsync(_runnerCtx);
    }

    void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (e.Error != null)
      {
        // On failure the browser stays hidden and the waiting text stays visible, with the state
        // set back to FinishConfirm.
        ShowErrorMsg("登記情報GWのURLが得られませんでした。法務省申請書作成支援ソフトのインストール状態や通信環境の状態を確認してください。");
        Log.Write(e.Error);
        NaviStatus = NaviViewState.FinishConfirm;
        return;
      }

      // The URL is only known here, so the start URL must be set before Navigate is called.
      var url = e.Result.ToString();
      Engine.NavigationStartUrl = url;

      NaviBrowserVisibility = Visibility.Visible;   //登記GWが表示できるので
      WaitGwUrlVisibility = Visibility.Collapsed;   // 「准備中です」表示終わり

      Engine.Navigate(_targetCtx);
      NaviStatus = NaviViewState.InNavigation;
    }

    void worker_DoWork(object sender, DoWorkEventArgs e)
    {
      // The runner context is passed as the worker argument rather than read from the field on the
      // background thread.
      var runner = e.Argument as MOJOPSRunnerAppCtxBase;
      if (runner == null)
        throw new ArgumentNullException("runnerが指定されていません");

      e.Result =  runner.GetToukiGWUrl();
    }

    protected override void OnTJSNavigationFinished(TJSNavigationFinishedEventArgs e)
    {
      try
      {
        // Only the Last reason counts as success; every other reason marks the request as Error
        // and shows the message.
        if (e.Reason == TJSNavigationFinishReason.Last)
        {
          _targetCtx.State = TJSSeikyuuCtxState.Finish;
          // Records the saved file path on the runner so the caller can read it through
          // InformerPath after the dialog returns.
          _runnerCtx.SetInformerPath(_mojopsEngine.InformerfFilePath);

          try
          {
            //Downloadフォルダにファイルが残っているとOutOfMemoryExceptionに陥る
            if (File.Exists(Engine.DownloadedContentsFilePath))
            {
              File.Delete(Engine.DownloadedContentsFilePath);
            }
          }
          catch (Exception ex)
          {
            Log.Write(ex);
          }
        }
        else
        {
          _targetCtx.State = TJSSeikyuuCtxState.Error;
          ShowErrorMsg(e);
        }
      }
      catch (Exception ex)
      {
        Log.Write(ex);
      }

      // Runs even when the blocks above threw, so the window can always be closed afterwards.
      NaviStatus = NaviViewState.FinishConfirm;

      //請求情報の取得に成功したら、無条件でナビ画面は閉じてやる！
      if (_targetCtx.State == TJSSeikyuuCtxState.Finish)
      {
        CloseMainWindow();
      }
    }
    #endregion
  }
}
