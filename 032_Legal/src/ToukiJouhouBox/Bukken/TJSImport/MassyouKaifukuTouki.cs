/*
 * Recognises a kenribu touki line whose purpose text ends in "抹消" or "回復" and records the junni
 * numbers it targets. EvalCreate splits the purpose on '、' and pulls "N番" plus an optional
 * parenthesised suffix from each piece. It takes the kari/hon scope from the last piece. It
 * returns null when the purpose is empty, has neither ending, or yields no number, or when the
 * last piece mentions "信託" without "仮登記" or "本登記". Contains puts a queried number into the same
 * "N番(...)" form before comparing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Legal.ToukiJouhouService.DataModel.Toukibo;

using Legal.ToukiJouhouService.DataModel;
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    internal class MassyouKaifukuTouki
    {
        /// <summary>
        /// juni captures digits followed by "番"; dou captures an optional full-width parenthesised
        /// part directly after it.
        /// </summary>
        private const string JUNNI_matchPattern = @"(?<juni>\d+番)(?<dou>（.+）)?";

        private bool _kaifuku = false;
        private List<string> _junniList = new List<string>();
        private TkbKenribuToukiLine _tkLine;
        /// <summary>
        /// The value stays All when the last piece names neither "仮登記" nor "本登記".
        /// </summary>
        private MassyouTarget _mtarget = MassyouTarget.All;


        public bool IsKaifuku { get { return _kaifuku; } }
        public TkbKenribuToukiLine ToukiLine { get { return _tkLine; } }
        /// <summary>
        /// Returns a new array each time, so callers cannot change the stored list.
        /// </summary>
        public string[] TargetJunniList { get { return _junniList.ToArray(); } }
        public MassyouTarget Target { get { return _mtarget; } }

        private MassyouKaifukuTouki()
        {

        }

        /// <summary>
        /// "番" is optional and any "付記..." tail is ignored, so "3", "3番" and "3番付記1号" all become
        /// "3番" and match a stored "3番". The comparison is exact string equality; no match returns
        /// false.
        /// </summary>
        public bool Contains(string junniBangou)
        {
            const string matchPattern = @"(?<juni>\d+)(番)?(?<dou>（.+）)?(?<fuki>付記.*)?";
            Match m = Regex.Match(junniBangou, matchPattern);
            if( m.Success )
            {
                string check = string.Format("{0}番{1}",m.Groups["juni"].Value, m.Groups["dou"].Value);
                foreach( string jstr in _junniList )
                {
                    if( check.Equals(jstr) ) return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Only purposes ending in one of the two words produce an instance; every other purpose
        /// returns null.
        /// </summary>
        static internal MassyouKaifukuTouki EvalCreate(TkbKenribuToukiLine tkLin)
        {
            // 目的を確認する
            string str = tkLin.Mokuteki.GetPlainVarString();
            if (string.IsNullOrEmpty(str)) return null;

            MassyouKaifukuTouki mKtouki = null;
            if( str.EndsWith("抹消") )
            {
                mKtouki = new MassyouKaifukuTouki();
                mKtouki._kaifuku = false;
            }
            else if( str.EndsWith("回復") )
            {
                mKtouki = new MassyouKaifukuTouki();
                mKtouki._kaifuku = true;
            }

            // 対象となる表示
            if (mKtouki == null) return null;
            mKtouki._tkLine = tkLin;
            // Example: "1番、2番仮登記抹消" splits into "1番" and "2番仮登記抹消". The list becomes "1番" and
            // "2番", and because the last piece contains only "仮登記", the target becomes Kari.
            string[] strArr = str.Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries);
            // 前半の抹消される番号は番号
            if (strArr == null || strArr.Length < 1) return null;
            // Every piece except the last contributes only its number; pieces with no number are
            // skipped silently.
            for( int i = 0; i < strArr.Length - 1; i++ )
            {
                string tmp = ExtractJunniStr(strArr[i]);
                if (!string.IsNullOrEmpty(tmp))
                {
                    mKtouki._junniList.Add(tmp);
                }
            }

            // 最後の一つは登記対象もはらんでいる可能性がある
            string strT = strArr[strArr.Length - 1];
            string tmpLast = ExtractJunniStr(strT);
            if (!string.IsNullOrEmpty(tmpLast))
            {
                mKtouki._junniList.Add(tmpLast);
            }
            if (mKtouki._junniList.Count < 1) return null;

            // The scope is decided only from the last piece, which is the one that can carry the
            // touki kind.
            if( strT.Contains("仮登記") && strT.Contains("本登記") )
            {
                mKtouki._mtarget = MassyouTarget.All;
            }
            else if(strT.Contains("仮登記") )
            {
                mKtouki._mtarget = MassyouTarget.Kari;
            }
            else if (strT.Contains("本登記") )
            {
                mKtouki._mtarget = MassyouTarget.Hon;
            }
            else if( strT.Contains("信託") )
            {// 信託は確実に除外する

                // Returns null here only when the last piece has neither "仮登記" nor "本登記".
                return null;
            }


            return mKtouki;
        }

        /// <summary>
        /// Uses the first match only and returns an empty string when no "N番" occurs.
        /// </summary>
        private static string ExtractJunniStr(string value)
        {
            string junni = string.Empty;
            Match m = Regex.Match(value, JUNNI_matchPattern);
            if (m.Success)
            {
                string junniStr = m.Groups["juni"].Value;
                string douStr = m.Groups["dou"].Value;
                junni = junniStr + douStr;
            }
            return junni;
        }
    }
}
