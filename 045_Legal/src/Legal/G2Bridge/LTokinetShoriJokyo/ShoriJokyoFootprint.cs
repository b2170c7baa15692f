using System;
using System.Globalization;
using System.IO;
using Legal.G2Bridge.G2ENV;

namespace Legal.G2Bridge.LTokinetShoriJokyo
{
	/// <summary>
	/// 処理状況照会の実行記録（最後に照会を終えた日時）。
	/// The time is kept in the file "Footprint" beside the inquiry lock file, so the watchman's
	/// periodic starts (/Interval) can skip an inquiry that ran a short while ago.
	/// </summary>
	public static class ShoriJokyoFootprint
	{
		private const string Format = "yyyy/MM/dd HH:mm:ss";

		public static string FilePath
		{
			get { return Path.Combine(Path.GetDirectoryName(G2ConnectionPath.ShorijokyoLockFilePath), "Footprint"); }
		}

		/// <summary>
		/// 現在日時を記録します
		/// </summary>
		public static void SaveCurrentFootprint()
		{
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, DateTime.Now.ToString(Format, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// 前回の照会から interval が経っていなければ true。記録がなければ false。
		/// </summary>
		public static bool IsInInterval(TimeSpan interval)
		{
			string path = FilePath;
			if (!File.Exists(path))
			{
				return false;
			}
			DateTime last = DateTime.ParseExact(File.ReadAllText(path).Trim(), Format, CultureInfo.InvariantCulture);
			return DateTime.Now - last < interval;
		}
	}
}
