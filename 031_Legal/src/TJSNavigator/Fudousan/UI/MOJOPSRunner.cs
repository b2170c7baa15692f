/*
 * Builds a real-estate registry request from registry data and shows the navigation window for it
 * as a modal dialog. SetSeikyuuCtx fills in the service kind, the land-or-building kind, the lot
 * code, the location text and a normalized lot or house number. Run clears the previous informer
 * path and shows the window. The window's presenter writes the path back through SetInformerPath
 * on success, so InformerPath is read after Run returns.
 */
using System;
using System.Linq;
using Legal.ToukiJouhouService.DataModel;
using System.Windows;

namespace Legal.TJSNavigator.Fudousan.UI
{
  public class MOJOPSRunner : MOJOPSRunnerAppCtxBase
  {
    #region AppCtx
    TJSSeikyuuCtx _sctx;
    public override TJSSeikyuuCtx SeikyuuCtx
    {
      get
      {
        return _sctx;
      }
    }

    public void SetSeikyuuCtx(ToukiJouhouData tjData)
    {
      //登記簿データ、登記簿情報ビューアを使って必要な情報を取得する

      if (tjData == null)
        throw new ArgumentNullException("tjData");

      var keyInfo = new TJSKeyInfoBag();
      tjData.SetKeyInfo(keyInfo);

      // Throws unless the format text contains 不動産; a format containing 土地 selects land, and any
      // other format selects building.
      if (!keyInfo.TkbFormat.Contains("不動産"))
        throw new Exception("不動産登記簿データではありません");

      SeikyuuCtx.ServiceKubun = TJSServiceKubun.Fudousan;
      SeikyuuCtx.FudousanJikou.FudousanKind =
        keyInfo.TkbFormat.Contains("土地") ? TJSFudousanKind.Tochi : TJSFudousanKind.Tatemono;

      SeikyuuCtx.FudousanJikou.SyozaiCtx.TibanCode = keyInfo.Tibancd;
      SeikyuuCtx.FudousanJikou.SyozaiCtx.SyozaiText = keyInfo.Syozai;

      SeikyuuCtx.FudousanJikou.ChibanOrKaoku = RegulerChibanOrKaoku(keyInfo.ChibanOrKaoku);
    }

    /// <summary>
    /// Separator words become －, and one trailing － is dropped. Then digits, 甲乙丙丁 and － are
    /// collected from the end, up to the first other character, which is kept only when it starts
    /// the string or follows a full-width space. For example, "１２番の３" gives "１２－３", and "大字甲１番"
    /// gives "大字甲１" and then "甲１". Half-width digits are not in the set, so they end the scan.
    /// </summary>
    public static string RegulerChibanOrKaoku(string value)
    {
      value = value.Replace("番地", "－");
      value = value.Replace("番の", "－");
      value = value.Replace("番", "－");
      value = value.Replace("の", "－");
      // The Length > 1 check leaves a lone － unchanged.
      if (value.Length > 1 && value.Substring(value.Length - 1) == "－")
      {
        value = value.Substring(0, value.Length - 1);
      }

      char[] VALUELIST = value.ToCharArray();
      string entry = string.Empty;
      bool BREAKFLAG = false;
      for (int j = VALUELIST.Length - 1; j >= 0; j--)
      {
        switch (VALUELIST[j])
        {
          case '丁':
          case '丙':
          case '乙':
          case '甲':
          case '－':
          case '０':
          case '１':
          case '２':
          case '３':
          case '４':
          case '５':
          case '６':
          case '７':
          case '８':
          case '９':
            entry = entry.Insert(0, VALUELIST[j].ToString());
            break;
          default:
            if (j == 0)
            {
              if (VALUELIST[j] != '　')
              {
                entry = entry.Insert(0, VALUELIST[j].ToString());
              }
            }
            else
            {
              if (VALUELIST[j] != '　'
                && VALUELIST[j - 1] == '　')
              {
                entry = entry.Insert(0, VALUELIST[j].ToString());
              }
            }
            BREAKFLAG = true;
            break;
        }
        if (BREAKFLAG) break;
      }
      return entry;
    }

    #endregion

    MOJOPSNaviWindow _appWin;

    public MOJOPSRunner()
    {
      _sctx = new TJSSeikyuuCtx();
      _sctx.FudousanJikou = new TJSFudousanSeikyuuJikou();
    }

    public void Run(Window parent)
    {
      // Cleared so that a run ending without success leaves InformerPath empty.
      _informerPath = string.Empty;

      Window win = this.MainWindow;
      if (parent != null)
      {
        win.Owner = parent;
      }

      win.ShowDialog();
    }


    /// <summary>
    /// The window is created when needed and linked to this runner; once closed, the next run creates a new one.
    /// </summary>
    public override Window MainWindow
    {
      get
      {
        if (_appWin == null)
        {
          _appWin = new MOJOPSNaviWindow();
          _appWin.GetPresenter().SetAppCtx(this);
          // A closed WPF window cannot be shown again, hence the reset.
          _appWin.Closed += delegate { _appWin = null; };
        }
        return _appWin;
      }
    }

    string _informerPath = string.Empty;
    public override void SetInformerPath(string path)
    {
      _informerPath = path;
    }
    public string InformerPath
    {
      get { return _informerPath; }
    }
  }
}
