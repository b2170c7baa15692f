using System;
using System.IO;
using System.Threading;
using Legal.G2Bridge.G2ENV;

namespace Legal.G2Bridge.LTokinetShoriJokyo
{
	/// <summary>
	/// 処理状況照会の排他（プロセス間）。
	/// Holds the inquiry lock file (G2ConnectionPath.ShorijokyoLockFilePath) open with no sharing
	/// for the life of the object, so only one inquiry runs at a time; a second one waits until the
	/// first has finished.
	/// </summary>
	public class ShoriJokyoShokaiTransaction : IDisposable
	{
		private FileStream _lock;

		public ShoriJokyoShokaiTransaction()
		{
			string path = G2ConnectionPath.ShorijokyoLockFilePath;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			while (_lock == null)
			{
				try
				{
					_lock = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				}
				catch (IOException)
				{
					Thread.Sleep(500);
				}
			}
		}

		public void Dispose()
		{
			if (_lock != null)
			{
				_lock.Dispose();
				_lock = null;
			}
		}
	}
}
