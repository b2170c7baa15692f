/*
 * Loads Action entries from an XML file into a case-insensitive dictionary keyed by Key, and
 * returns the entry for a key or null when none matches.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace JalsaLia.NAuth.Model
{
    public class ActionSetting
    {
        /// <summary>
        /// リンクを組み立てる上で利用される文字列で、最終的には $(ActionKey) の形で展開する。
        /// $(ActionKey)の変数は下記から算出される値になります。
        ///  １） ﾀｲﾄﾙ
        ///  ２） 説明
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// アクションに対する表示用のタイトルのIDを格納します。現段階ではタイトルの文字列を直接格納します。
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// アクションに対する補足情報。
        /// </summary>
        public string Comment { get; set; }
    }

    public class ActionSettingFolder
    {
        public void Load(string file)
        {
            // A missing file returns before the clear, so settings loaded earlier stay in place; a
            // file that loads as null leaves the dictionary empty.
            if (!File.Exists(file))
                return;
            _settings.Clear();

            var elem = LXLinqExtentions.LoadByTransactStream(file);
            if (elem == null)
                return;

            foreach (var e in elem.Elements("Action"))
            {
                ActionSetting s = new ActionSetting()
                {
                    Key = e.GetStringValue("Key"),
                    Title = e.GetStringValue("Title"),
                    Comment = e.GetStringValue("Comment"),
                };
                // Assigning through the indexer means a repeated Key overwrites the earlier entry,
                // so the last one in the file wins.
                _settings[s.Key] = s;
            }
        }
        public ActionSetting GetSetting(string key)
        {
            if (!_settings.ContainsKey(key))
                return null;
            return _settings[key];
        }

        /// <summary>
        /// Lookups ignore case, so "Sign" and "SIGN" find the same entry.
        /// </summary>
        private Dictionary<string, ActionSetting> _settings = new Dictionary<string, ActionSetting>(StringComparer.OrdinalIgnoreCase);
    }

}
