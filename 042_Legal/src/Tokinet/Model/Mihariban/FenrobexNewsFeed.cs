/*
 * Reads a syndication feed (RSS or Atom) from a path or URL and works out the newest publish date
 * among the items currently inside their display window. Load must run before SaishuKoshinNichiji
 * can give anything other than DateTime.MinValue. An item's window comes from its start_date and
 * end_date extension elements. GetExtensionDay finds such an element by name, and ReadDay turns
 * its text into a date, a fixed extreme, or null for no bound.
 */
using System;
using System.ServiceModel.Syndication;
using System.Xml;
using JalsaLia.Util;

namespace Legal.Tokinet.Model.Mihariban
{
    /// <summary>
    /// 重要お知らせ フィードモデル
    /// </summary>
    public class FenrobexNewsFeed
    {
        #region メンバ
        /// <summary>
        /// フィード一覧
        /// </summary>
        private SyndicationFeed _feed;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// オブジェクトを生成する
        /// </summary>
        public FenrobexNewsFeed()
        {
        }
        #endregion

        #region フィードの読込
        /// <summary>
        /// 指定のURLから読み込む
        /// </summary>
        /// <param name="url">urlパス</param>
        public void Load(string url)
        {
            // A string passed to XmlReader.Create is treated as a URI, so both local file paths
            // and URLs work; if reading or parsing throws, the exception propagates and any
            // earlier _feed stays in place.
            using (XmlReader reader = XmlReader.Create(url))
            {
                this._feed = SyndicationFeed.Load(reader);
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 直近のフィードの更新日時を取得する
        /// </summary>
        public DateTime SaishuKoshinNichiji
        {
            get
            {
                // With no loaded feed the result is DateTime.MinValue, which is never later than a
                // cached confirmation date, so callers see nothing new.
                if (this.Feed == null)
                    return DateTime.MinValue;
                
                var saishu = DateTime.MinValue;
                foreach (var item in this.Feed.Items)
                {
                    // Only an item newer than the running maximum has its window checked, so an
                    // older item's extensions are never read; for items published on day 10 then
                    // day 5, the second is skipped at this test.
                    if (saishu < item.PublishDate.DateTime)
                    {
                        //掲載開始日
                        DateTime? startday = GetExtensionDay(item, "start_date");
                        // Comparison is against DateTime.Today (midnight), so an item whose start
                        // date is today counts and one whose end date is today still counts.
                        if (startday != null)
                        {
                            //掲載開始日がまだ来ていないお知らせは除外する。
                            if (startday > DateTime.Today)
                                continue;
                        }
                        //掲載終了日
                        DateTime? endday = GetExtensionDay(item, "end_date");
                        if (endday != null)
                        {
                            //掲載終了日を過ぎたお知らせは除外する。
                            if (endday < DateTime.Today)
                                continue;
                        }


                        saishu = item.PublishDate.DateTime;
                    }
                }
                return saishu;
            }
        }

        /// <summary>
        /// Reads the element's text; empty text gives null, which callers treat as no bound.
        /// </summary>
        private static DateTime? ReadDay(SyndicationElementExtension element)
        {
            string value = string.Empty;
            using (XmlReader reader = element.GetReader())
            {
                value = reader.ReadElementContentAsString();
            }
            if (!string.IsNullOrEmpty(value))
            {
                // 99999999 maps to DateTime.MaxValue, so as an end date it never excludes the
                // item; 00000000 maps to MinValue, so as a start date it never excludes it.
                if (value == "99999999")
                {
                    return DateTime.MaxValue;
                }
                else if (value == "00000000")
                {
                    return DateTime.MinValue;
                }
                else
                {
                    return DateTimeUtility.GetDateTimeFromSimpleDateString(value);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Matches on OuterName only, ignoring the namespace; the first matching extension wins,
        /// and null means the item has no such element.
        /// </summary>
        public static DateTime? GetExtensionDay(SyndicationItem item, string name)
        {
            foreach (SyndicationElementExtension element in item.ElementExtensions)
            {
                if (element.OuterName == name)
                {
                    return ReadDay(element);
                }
            }
            return null;
        }

        /// <summary>
        /// フィード情報を取得する
        /// </summary>
        public SyndicationFeed Feed
        {
            get
            {
                return this._feed;
            }
        }
        #endregion
    }
}
