/*
 * Generic base for providers that sync an extension-system database export with cloud data. The
 * constructor turns basePath into a SyncFileMap and requires an IIDMap. Merge first runs
 * SaveExpertModified, which loads the export through loadFile and hands it, with the DBSaved and
 * DBID paths, to applyDB. Merge then calls syncLCloud with the DBUpdated and G2Import paths.
 * Static helpers convert between DateTime and date strings or packed times.
 */
using System;
using System.IO;
using JalsaLia.Util;
using JalsaLia.Util.IO;
using JalsaLia.Sync.IDMap;

namespace JalsaLia.Sync
{
    /// <summary>
    /// DBと同期するデータのプロバイダ。
    /// </summary>
    public class DBSyncProviderBase<T> : IDBSyncProvider
    {
        /// <summary>
        /// Export, log, ID map and pushback paths, all derived from basePath and read by Merge and
        /// SaveExpertModified.
        /// </summary>
        protected SyncFileMap _fileMap;

        /// <summary>
        /// Checked for null in the constructor and kept for derived classes.
        /// </summary>
        protected IIDMap _idmap;

        /// <summary>
        /// 同期の基点となるパスからitemsとfilesのディレクトリを作成し、ファイル名付きのフルパスを同期オブジェクトに保持する。
        /// </summary>
        /// <param name="basePath">DBの情報を出力するフォルダ</param>
        /// <param name="map">DBとﾗｲﾌﾞﾗﾘﾃﾞｰﾀの対応情報</param>
        public DBSyncProviderBase(string basePath, IIDMap map)
        {
            _fileMap = new SyncFileMap(basePath);

            //IDMap

            if (map == null)
                throw new ArgumentNullException("IIDMap map");
            _idmap = map;
        }

		/// <summary>
		/// 拡張システム側で変更されたデータとクラウド側を同期する。
		/// </summary>
		/// <param name="dtm">指定された時刻までの情報を同期する</param>
		/// <returns>同期に成功した場合はtrue,失敗した場合はfalseを返す。</returns>
		public bool Merge(DateTime dtm)
		{
			// dtm is not used here. If SaveExpertModified throws, syncLCloud never runs, and
			// syncLCloud's return value is discarded, so Merge reports only the first step's
			// result.
			bool success = SaveExpertModified();

            //アプリ側で変更されたデータを反映してファイルに保存
            syncLCloud(_fileMap.DBUpdated, _fileMap.G2Import);
			return success;
		}

		/// <summary>
		/// 拡張システム側で変更されたデータをクラウド側に反映する
		/// </summary>
		public bool SaveExpertModified() 
		{
            string localFile = _fileMap.Exported;
			// A missing export file throws rather than returning false.
			if (! JalsaLia.Util.IO.FileUtility.FileExists(localFile))
				throw new FileNotFoundException("localFild:" + localFile);
 
            // アプリ側で変更されたデータをファイルから読み込みDBへ反映・IDMapを更新
			T list = loadFile(localFile);
			bool result = applyDB(list, _fileMap.DBSaved, _fileMap.DBID);

			return result;	
		}


		#region overridable

		/// <summary>
		/// DBから出力したファイルを読み込む
		/// </summary>
		/// <param name="fileName">指定された</param>
		protected virtual T loadFile(string fileName)
		{
			// All three hooks throw NotImplementedException here, so Merge and SaveExpertModified
			// work only in a subclass that overrides them.
			throw new NotImplementedException("loadFile");	
		}

		/// <summary>
		/// 拡張側のDBIDセットにあるレコードのリストを出力し、クラウド側のデータと同期してDBに戻す
		/// </summary>
		/// <param name="dbList"></param>
		/// <param name="logFile"></param>
        /// <param name="idmapFile"></param>
		protected virtual bool applyDB(T dbList, string logFile, string idmapFile)
		{
			throw new NotImplementedException("applyDB");
		}
        
        
        /// <summary>
		/// 同期ファイルをLCloud側へ反映する
		/// </summary>
		/// <param name="modifiedFile">拡張システム側で変更されたデータを格納したファイル</param>
        /// <param name="pushbackFile">LCloud側で変更されたデータを格納したファイル</param>
		protected virtual T syncLCloud(string modifiedFile, string pushbackFile)
		{
			throw new NotImplementedException("syncLCloud");
		}

		#endregion

        #region Utility

        /// <summary>
        /// 日付項目をDateTime型に変換する
        /// </summary>
        /// <param name="source">YYYY/MM/DD形式の日付</param>
        /// <returns></returns>
        protected static DateTime ToDateTime(string source)
        {
            DateTime dtm;
            // TryParse uses the current culture; any unparseable string, null included, gives
            // DateTime.MinValue instead of throwing.
            if (DateTime.TryParse(source, out dtm))
            {
                return dtm;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// 日付,時刻項目をDateTime型に変換する
        /// </summary>
        /// <param name="dateString">YYYY/MM/DD形式の日付</param>
        /// <param name="timeString">H:mm形式の時刻</param>
        /// <returns></returns>
        protected static DateTime ToDateTime(string dateString, string timeString)
        {
            DateTime date = ToDateTime(dateString);
            DateTime time = ToDateTime(timeString);

            // Takes the year, month and day from the first string and the time of day from the
            // second. A time such as 9:30 contributes 09:30:00, and an unparseable time gives
            // midnight.
            DateTime merge = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second, time.Millisecond);
            return merge;
        }

        /// <summary>
        /// DateTime型からYYYY/MM/DDに変換する
        /// </summary>
        /// <param name="dtm"></param>
        /// <returns></returns>
        protected static string ToDateString(DateTime dtm)
        {
            // In custom formats '/' is the culture's date separator, so the output may not contain
            // slashes.
            return dtm.ToString("yyyy/MM/dd");
        }

        /// <summary>
        /// DateTime型からH:mmに変換する
        /// </summary>
        /// <param name="dtm"></param>
        /// <returns></returns>
        protected static string ToTimeString(DateTime dtm)
        {
            // No leading zero on the hour, so 09:05 becomes "9:05"; ':' is likewise the culture's
            // time separator.
            return dtm.ToString("H:mm");
        }

		/// <summary>
		/// 時刻形式からHH:mm:ss形式に変換する--->廃止予定
		/// </summary>
		/// <param name="number">"235900"などの時刻</param>
		/// <returns></returns>
		protected static string ToTimeString(string number)
		{
            int num = CastUtility.ToInt(number);
			// Splits a packed HHmmss integer by decimal digits: 93000 gives seconds 0, minutes 30
			// and hours 9, which is formatted as 09:30:00.
			int su = num % 100;
			int m = (num / 100) % 100;
			int h = (num / 10000) % 100;

			return h.ToString("00") + ":" + m.ToString("00") + ":" + su.ToString("00");
		}

        /// <summary>
        /// 時分秒を数値に変換する
        /// </summary>
        /// <param name="dtm">DateTime型の場合は時分秒のみ使用する</param>
        /// <returns>HHmmss形式の数値</returns>
        protected static int ToTimeValue(DateTime dtm)
        {
            // Packs the time of day into HHmmss digits, the layout ToTimeString(string) reads
            // back: 9:30:15 gives 93015.
            return dtm.Hour * 10000 + dtm.Minute * 100 + dtm.Second;
        }

        #endregion
    }
}
