/*
 * Runs an external command through LglTopicsService and blocks the calling thread until the
 * service reports that the process ended or the user cancels. All three LglTopicsDoCmdService
 * overloads lead into the four-argument one. That overload can wrap the call in a
 * PleaseWaitProgress window whose cancel handler sets isKillProcess. ExecTopicService starts the
 * process and polls isProcessClosed, which ClosedProcessEvent sets, and isKillProcess, which
 * ClosedWindowEvent sets. Both flags live on the one singleton instance and are shared by every
 * caller, and any exception ends up as a false result.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;

using JalsaLia.Util.Logging;
using JalsaLia.Util.IO;

using System.Windows;
using JalsaLia.UI.Core.Util;
using Legal.Tokinet.ToukiOnline;
using Legal.Tokinet.ToukiOnline.YoshikiSelect;

#endregion Using Directives

namespace Legal.Tokinet.ToukiOnline
{
	/// <summary>
	/// オンライン申請Utility
	/// </summary>
	public class LShinseiUtility
	{
		private static JalsaLia.Util.Logging.ILog Log =
			JalsaLia.Util.Logging.Logger.GetLog(typeof(LShinseiUtility));

		#region シングルトン

		/// <summary>
		/// クラスのインスタンスを取得します。
		/// </summary>
		public static LShinseiUtility Instance
		{
			get
			{
				// Created on first access and reused for every later call.
				if(_instance == null)
				{
					// インスタンスを生成する
					_instance = new LShinseiUtility();
				}

				return _instance;
			}
		}
		private static LShinseiUtility _instance = null;
		#endregion

		/// <summary>
		/// プロセス連携のプロセスが終了したかどうか
		/// </summary>
		private bool isProcessClosed = false;

		/// <summary>
		/// ウィンドウが強制的に閉じられた（キャンセルボタンが押された）かどうか
		/// </summary>
		private bool isKillProcess = false;

		/// <summary>
		/// 電子証明書認証要求アプリケーションを実行するプロセス（法務独自のws）
		/// </summary>
		/// <param name="docmdName"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public bool LglTopicsDoCmdService(string docmdName, string[] args)
		{
			// The empty message makes the full overload fall back to its default wait text.
			return LglTopicsDoCmdService(docmdName, args, string.Empty);
		}

		/// <summary>
		/// 電子証明書認証要求アプリケーションを実行するプロセス（法務独自のws）
		/// </summary>
		/// <param name="docmdName"></param>
		/// <param name="args"></param>
		/// <param name="message"></param>
		/// <returns></returns>
		public bool LglTopicsDoCmdService(string docmdName, string[] args, string message)
		{
			// Callers of this overload always get the wait dialog.
			return LglTopicsDoCmdService(docmdName, args, message, true);
		}

		/// <summary>
		/// 電子証明書認証要求アプリケーションを実行するプロセス（法務独自のws）
		/// </summary>
		/// <param name="docmdName"></param>
		/// <param name="args"></param>
		/// <param name="message"></param>
		/// <param name="isWaitDialog">true:待機ダイアログを表示する false:待機ダイアログを表示しない</param>
		/// <returns></returns>
		public bool LglTopicsDoCmdService(string docmdName, string[] args, string message, bool isWaitDialog)
		{
			try
			{
				if (isWaitDialog == true)
				{
					// 現在のMainWindowを保持
					Window bWindow = null;
					// The main window is remembered so it can be brought back to the front after
					// the wait window is disposed.
					if (Application.Current.MainWindow != null)
					{
						bWindow = Application.Current.MainWindow;
					}

					bool res = false;
					using (PleaseWaitProgress waitWindow = new PleaseWaitProgress("システムとの通信中"))
					{
						// Cleared before the cancel handler is attached, so a cancel left over
						// from an earlier call cannot kill the new process.
						isKillProcess = false;
						waitWindow.CancelEventHandler = new EventHandler(ClosedWindowEvent);
						string waitMsg = message;
						if (string.IsNullOrEmpty(waitMsg))
						{
							waitMsg = "データ取得中...";
						}
						waitWindow.Message = waitMsg;
						// Runs inside the using block, so the wait window stays open for the whole
						// blocking call and is disposed as soon as it returns.
						res = ExecTopicService(docmdName, args);
					}

					// MainWindowを戻す
					if (bWindow != null)
					{
						bWindow.Activate();
						bool topMostFlg = bWindow.Topmost;
						// Setting Topmost to true and then restoring the old value raises the
						// window above others without leaving it pinned on top.
						bWindow.Topmost = true;
						bWindow.Topmost = topMostFlg;
					}

					return res;
				}
				else
				{
					return ExecTopicService(docmdName, args);
				}
			}
			catch { }
			   
			//failed to communicate with law system.
			return false;
		}

		/// <summary>
		/// プロセス連携を行う
		/// </summary>
		/// <param name="docmdName"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		private bool ExecTopicService(string docmdName, string[] args)
		{
			try
			{
				// The topic name is a fixed non-empty string, so the check below always passes.
				string topicName = "RequestFromExApps";

				List<string> arguments = new List<string>();
				// Caller arguments come first and the target name is appended last; a null args
				// array throws here, and the catch turns that into false.
				foreach (string arg in args) arguments.Add(arg);
				arguments.Add("/DoCmdTarget=" + docmdName);

				if (!string.IsNullOrEmpty(topicName))
				{
					// プロセスを直接立ち上げ、終了通知を受けるまで待機する
					isProcessClosed = false;
					// isProcessClosed was reset just above so a true value left from a previous
					// run cannot end this wait at once.
					using (Process p = Legal.G2Bridge.G2ENV.LglTopicsService.Instance.Run(topicName,
						arguments.ToArray(),
						new EventHandler(ClosedProcessEvent)))
					{
						// Polls every 500 ms, so a cancel is noticed within about half a second.
						while (isProcessClosed == false)
						{
							// キャンセルされた場合はプロセスを強制終了する
							if (isKillProcess == true)
							{
								try
								{
									p.Kill();
								}
								catch
								{
									//プロセスが既に終了している場合、失敗するかもしれないが、気にしない
								}

								// Both flags are reset so the next call starts clean, and
								// cancellation is reported as false.
								isProcessClosed = true;
								isKillProcess = false;

								return false;
							}

							Thread.Sleep(500);
						}
					}

					// True only means the process reported closing, not that the command itself
					// succeeded.
					return true;
				}
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// プロセスが終了した時のイベント（プロセスの終了をWaitするかどうかを判断するフラグをtrueにする）<br></br>
		/// LguDCServiceから通知を受けるイベント
		/// </summary>
		/// <param name="sender">要求を実行したプロセス</param>
		/// <param name="e"></param>
		public void ClosedProcessEvent(object sender, EventArgs e)
		{
			isProcessClosed = true;
		}

		/// <summary>
		/// ウィンドウが強制的に閉じられた（キャンセルボタンが押された）時のイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void ClosedWindowEvent(object sender, EventArgs e)
		{
			// Picked up by the polling loop in ExecTopicService, which then kills the process.
			isKillProcess = true;
		}
	}
}
