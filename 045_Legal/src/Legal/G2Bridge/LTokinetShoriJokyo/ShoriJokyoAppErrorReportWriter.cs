using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Legal.G2Bridge.G2ENV;
using Legal.FENROBEX.Tokinet.WSClient.Extension;

namespace Legal.G2Bridge.LTokinetShoriJokyo
{
	/// <summary>
	/// トラブル調査用エラーレポートライター。
	/// Init makes it the handler of ShoriJokyoAppErrorReport, so the errors of one inquiry run are
	/// collected; Finish appends them, with the time, to "ErrorReport.txt" beside the inquiry lock
	/// file. A run without errors writes nothing.
	/// </summary>
	public static class ShoriJokyoAppErrorReportWriter
	{
		private static readonly Handler _handler = new Handler();

		public static string FilePath
		{
			get { return Path.Combine(Path.GetDirectoryName(G2ConnectionPath.ShorijokyoLockFilePath), "ErrorReport.txt"); }
		}

		public static void Init()
		{
			lock (_handler.Messages)
			{
				_handler.Messages.Clear();
			}
			ShoriJokyoAppErrorReport.Handler = _handler;
		}

		public static void AddErrorMessage(string message)
		{
			_handler.AddError(message);
		}

		public static void Finish()
		{
			string[] messages;
			lock (_handler.Messages)
			{
				messages = _handler.Messages.ToArray();
				_handler.Messages.Clear();
			}
			if (messages.Length == 0)
			{
				return;
			}
			var sb = new StringBuilder();
			string now = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			foreach (string m in messages)
			{
				sb.Append(now).Append('\t').Append(m).Append("\r\n");
			}
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.AppendAllText(path, sb.ToString(), Encoding.UTF8);
		}

		private class Handler : IShoriJokyoAppErrorReportHandler
		{
			public readonly List<string> Messages = new List<string>();

			public void AddError(string message)
			{
				lock (Messages)
				{
					Messages.Add(message);
				}
			}
		}
	}
}
