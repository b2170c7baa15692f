/*
 * Represents one owner as a chain of person proxies, the latest of which answers the name, address
 * and other delegated properties. The owner's share starts from the first proxy's Mochibun, or "1"
 * when that is empty. Each UpdateHito call adds the new proxy's share through the fraction
 * calculator. Name matching checks the current proxy and every proxy ever added.
 */
using System;
using System.Collections.Generic;
using Legal.ToukiJouhouBox.Bukken;
using Legal.ToukiJouhouBox.Bukken.Fraction;

namespace Legal.ToukiJouhouBox.Bukken
{
    /// <summary>
    /// <para>所有者の情報を表すクラス</para>
    /// </summary>
    public class TkrSyoyuusya : ITkrHitoProxy
    {
        private TkrHitoProxy        _curPrx;                
        private List<TkrHitoProxy>  _items      = new List<TkrHitoProxy>();
        /// <summary>
        /// The share is kept as a fraction string. It becomes the literal "Error" when the
        /// calculator reports an error.
        /// </summary>
        private string              _mochi      = string.Empty;
        
        internal TkrSyoyuusya(TkrHitoProxy hito)
        {
            // The first proxy is both the current proxy and the first history item.
            this._curPrx = hito;
            _items.Add(hito);
            
            string mochi = _curPrx.Mochibun;
            if ( string.IsNullOrEmpty( mochi ) ) {
                mochi = "1";
            }
            this._mochi = mochi;
        }

        internal void UpdateHito(TkrHitoProxy hito)
        {
            if ( null == hito ) {
                return;
            }
            // Null is ignored. Otherwise the proxy joins the history, becomes current, and its
            // share is added; for example, shares 1/2 then 1/4 sum to 3/4, in whatever string form
            // getCurValueStr(true) returns. An empty share on the new proxy resets the total to
            // "1" instead of adding to it.
            _items.Add(hito);
            this._curPrx = hito;
            this.CalcThisMochibun(hito.Mochibun, true);
        }

        /// <summary>
        /// <para>持分は1品目ごとの総併せでは無く、権利者ごとの総併せと思うので、返す値についても1名が持つ持分の値にする。</para>
        /// </summary>
        public string Mochibun {
            get {
                return _mochi;
            }
            set {
                _mochi = value;
            }
        }

        /// <summary>
        /// 持ち分表示用文字列を取得する。1の場合は空文字列にする。
        /// </summary>
        public string MochibunString
        {
            get
            {
                // Converted to full-width before comparing, so a share of 1 ("１") is shown as an
                // empty string.
                string str = JalsaLia.Util.StringUtility.HankakuToZenkaku(Mochibun);
                if (str.Equals("１")) str = String.Empty;
                return str;
            }
        }

        /// <summary>
		/// 持ち分が指定されてるかの判定
		/// 「０」以外であればtrueを返す
		/// </summary>
		/// <returns></returns>
        public bool HasMochibun()
        {
            //「０」が指定されていなければtrue
            if (!MochibunString.Equals("０"))
            {
                // Compares the display string, so a share of 1, shown empty, also counts as having
                // a share; only a share that reads "０" returns false.
                return true;
            }
            return false;
        }
        /// <summary>
        /// 所有者情報に氏名一致情報があるか
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsMatchShimei(string name)
        {
            // A null or empty name returns false. The current proxy is also in _items, so it is
            // checked twice.
            if (!String.IsNullOrEmpty(name))
            {
                if (_curPrx != null && _curPrx.IsMatchShimei(name)) return true;
                foreach (TkrHitoProxy prx in _items)
                {
                    if (prx.IsMatchShimei(name)) return true;
                }
            }
            return false;
        }

        /// <summary>指定された持分を、自身の持分に足す（bPlusがfalseなら引く）。</summary>
        internal void CalcThisMochibun(string val, bool bPlus)
        {
            // An empty value resets the share to "1" instead of leaving it unchanged.
            if (!String.IsNullOrEmpty(val))
            {
                _mochi = calcMochibun(_mochi, val, bPlus);
            }
            else
            {
                _mochi = "1";
            }
        }

        /// <summary>２つ渡された所有権の割合を表す文字を加減算する</summary>
        private static string calcMochibun(string strVal1, string strVal2, bool bPlus)
        {
            // Uses a fresh calculator on each call: the first value is added, then the second is
            // added or subtracted.
            ILegalFractionCalculator calculater = LegalFractionCalculator.CreateInstance();
            calculater.reset();
            calculater.plusStr(strVal1);
            if( bPlus)
                calculater.plusStr(strVal2);
            else
                calculater.minusStr(strVal2);
            if (calculater.isError())
            {
                return "Error";
            }
            return calculater.getCurValueStr(true);
        }
        
        public string Address
        {
            get
            {
                // Getters and setters act only on the current proxy; earlier proxies in _items
                // keep their own values.
                return _curPrx.Address;
            }
            set
            {
                _curPrx.Address = value;
            }
        }
        public string Name
        {
            get
            {
                return _curPrx.Name;
            }
            set
            {
                _curPrx.Name = value;
            }
        }
        public string Toriatsukaiten
        {
            get
            {
                return _curPrx.Toriatsukaiten;
            }
            set
            {
                _curPrx.Toriatsukaiten = value;
            }
        }
        public string Kenrisya
        {
            get
            {
                return _curPrx.Kenrisya;
            }
            set
            {
                _curPrx.Kenrisya = value;
            }
        }
        public bool IsOtsuku
        {
            get
            {
                return _curPrx.IsOtsuku;
            }
        }
        public bool InSyoyuuken
        {
            get { return _curPrx.InSyoyuuken; }
        }
    }
}
