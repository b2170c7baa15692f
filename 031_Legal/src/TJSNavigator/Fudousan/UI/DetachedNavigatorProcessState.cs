/*
 * Launches the entry executable again as a separate child process, passing it a folder, a session
 * file name and a mode, and reports the child's end through the Exited event. Start records the
 * mode and starts the process. When the child exits by itself, or when Kill stops it, proc_Exited
 * closes and forgets the process handle and then raises Exited. Kill turns off event raising
 * before killing, so the exit path runs once and is called directly from Kill.
 */
using System;
using System.Diagnostics;
using System.IO;
using JalsaLia.Util;

namespace Legal.TJSNavigator.Fudousan.UI
{
  using JalsaLia.Util.Logging;

  internal class DetachedNavigatorProcessState
  {
    #region ログ出力
    static ILog Log = Logger.GetLog(typeof(DetachedNavigatorProcessState));
    #endregion

    Process _curProcess;

    public event EventHandler Exited;
    protected virtual void OnExited()
    {
      EventHandler h = Exited;
      if (h != null)
      {
        h(this, EventArgs.Empty);
      }
    }

    TJSNaviAppMode _runAppMode = TJSNaviAppMode.TJSSub;
    public TJSNaviAppMode RunAppMode
    {
      get { return _runAppMode; }
    }

    public void Start(string sessionFilePath, TJSNaviAppMode appMode)
    {
      _runAppMode = appMode;

      _curProcess = new Process();
      var asm = System.Reflection.Assembly.GetEntryAssembly();
      string appPath = asm.Location;

      _curProcess.StartInfo.FileName = appPath;

      string folder = Path.GetDirectoryName(sessionFilePath);
      string sessionFile = Path.GetFileName(sessionFilePath);
      // For example, a session path of C:\s\a.xml with mode TJSSub gives /Folder="C:\s"
      // /SessionFileName="a.xml" /AppMode=TJSSub; the quotes keep paths that contain spaces as one
      // argument.
      string args = string.Format("/Folder=\"{0}\" /SessionFileName=\"{1}\" /AppMode={2}", folder, sessionFile, appMode.ToString());

      _curProcess.StartInfo.Arguments = args;

      _curProcess.EnableRaisingEvents = true;
      _curProcess.Exited += new EventHandler(proc_Exited);

      _curProcess.Start();
    }

    public void Kill()
    {
      if (_curProcess != null)
      {
        try
        {
          _curProcess.EnableRaisingEvents = false;

          _curProcess.Kill();
        }
        catch (Exception ex)
        {
          Log.Write(ex);
        }

        proc_Exited(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// When the child exits by itself, this runs on a thread supplied by Process, because no
    /// SynchronizingObject is set, so Exited handlers are not on the UI thread.
    /// </summary>
    private void proc_Exited(object sender, EventArgs e)
    {
      DisposeProcess();
      OnExited();
    }

    #region ChildProcessManager

    void DisposeProcess()
    {
      try
      {
        if (_curProcess != null)
        {
          _curProcess.EnableRaisingEvents = false;
          // A new delegate instance still unsubscribes, because delegate removal matches on target
          // and method.
          _curProcess.Exited -= new EventHandler(proc_Exited);
          _curProcess.Close();
        }
      }
      catch (Exception ex)
      {
        Log.Write(ex);
      }

      _curProcess = null;
    }

    #endregion

  }
}
