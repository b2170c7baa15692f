/*
 * Resolves an address level by level against arrays of link items, consuming the matched prefix of
 * the remaining text at each step. SetSyozaiCtx must run first: it splits a prefecture off the
 * parcel code or free text and keeps the rest in _remain. GetPrefectureName then settles the
 * prefecture. Each GetSyozaiSentakuHref call matches one level, shortens _remain and returns the
 * chosen link's HRef. When no single link can be chosen automatically, the attached selector is
 * asked, and it reads the mode and candidates back from this instance through SentakuMode and
 * LinkItems.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Legal.ToukiJouhouService.DataModel;

using FASyozaiMap = Legal.ToukiJouhouService.DataModel.FASyozaiUdcAlternativeMap;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// 所在を解決するクラス
    /// </summary>
    public class SyozaiResolver : ITJSSyozaiResolver, ITJSSyozaiSelectionCtx
    {
        #region public
        /// <summary>
        /// 残値
        /// </summary>
        public string RemainValue
        {
            // Starts as the text after the prefecture and shrinks with each automatic match; it
            // becomes empty after a pick made through the selector.
            get { return this._remain; }
        }

        #endregion
        /// <summary>
        /// Set by SetSyozaiCtx when a parcel code is given and cleared on each call, so a
        /// later call with plain text matches in partial mode on this instance.
        /// </summary>
        bool _selTibanCodeMode ;

        #region private

        /// <summary>
        /// マッチング
        /// </summary>
        /// <param name="links"></param>
        /// <param name="remain"></param>
        /// <param name="tibanMode"></param>
        /// <param name="canSentakuSyuuryou"></param>
        /// <returns></returns>
        MatchResult IsMatch(TJSWdSyozaiLinkItem[] links, string remain, bool tibanMode, bool canSentakuSyuuryou)
        {
            //1.番地もしくは番地コードの場合には「完全一致判定」を行います
            if (tibanMode)
            {
                // Parcel mode keeps only links whose parcel item is a prefix of the remaining text
                // and skips links with an empty item; for example remain 12-3 against items 12 and
                // 13 keeps only 12 and leaves -3 after selection.
                MatchResult result = new MatchResult();

                // Empty remaining text gives an unselected result, which makes
                // GetSyozaiSentakuHref fall back to the selector.
                if (string.IsNullOrEmpty(remain))
                    return result;

                List<TJSWdSyozaiLinkItem> match = new List<TJSWdSyozaiLinkItem>() ;
                foreach (TJSWdSyozaiLinkItem link in links)
                {
                    string tib = link.GetTibanItem();
                    if (string.IsNullOrEmpty(tib))
                        continue;

                    // 当て込みが正規化された場合でも、指定した番地・番地コードから始まっていれば
                    // 選択対象にする
                    if ( remain.StartsWith(tib) )
                        match.Add(link);
                }

                // 複数候補がすべて同じリンク先の場合は、最左をリンク対象とする
                {
                    bool rc = false;
                    // Selection is automatic when exactly one link matched or when every match
                    // shares the first one's HRef; no match, or matches with different HRefs, fall
                    // through to the selection-end check.
                    if (1 == match.Count)
                        rc = true;
                    else if (1 < match.Count)
                    {
                        rc = true;
                        string href = match[0].HRef;
                        for (int i = 1; i < match.Count; ++i)
                        {
                            if (!href.Equals(match[i].HRef))
                            {
                                rc = false;
                                break;
                            }
                        }
                    }
                    if (rc)
                    {
                        int idx = 0;
                        result.IsSelected = true;
                        result.SelectedItem = match[idx];

                        string tiban = match[idx].GetTibanItem();
                        // Cuts off the chosen link's parcel item; because StartsWith held, its
                        // length never exceeds the remaining text.
                        result.RemainString = remain.Substring(tiban.Length) ;
                    }
                    else if ( canSentakuSyuuryou )
                    {
                        // 0のみの値を[選択終了]として扱う
                        if (System.Text.RegularExpressions.Regex.Match(remain, "^0+$").Success )
                        {
                            result.IsSelected = true;
                            result.IsSentakuSyuuryou = true;
                        }
                    }

                    return result;

                }
            }
            else
            {
                //2.所在のみの場合には「不完全一致判定」を行います
                return IsMatchSyozaiStr(links, remain);
            }
        }

        /// <summary>
        /// 所在のみの不完全一致判定
        /// </summary>
        /// <param name="links"></param>
        /// <param name="remain"></param>
        /// <returns></returns>
        MatchResult IsMatchSyozaiStr(TJSWdSyozaiLinkItem[] links, string remain)
        {
            // Text mode tries up to three forms of the remaining text, each compared by prefix
            // against the link text rendered with FASyozaiMap and normalized the same way; a later
            // form is tried only when the earlier ones matched nothing.
            MatchResult result = new MatchResult();
            if (string.IsNullOrEmpty(remain))
                return result;
            // The normalized form is kept, so the leftover returned below also has ヶ rewritten to
            // ケ.
            remain = RegularSyozaiItem(remain);

            //値の開始部分と一致するものを抽出
            List<TJSWdSyozaiLinkItem> matches = new List<TJSWdSyozaiLinkItem>();
            foreach (TJSWdSyozaiLinkItem item in links)
            {
                string s = item.TJSCharStringValue.ToPlainFixLenString(FASyozaiMap.Instance);
                s = RegularSyozaiItem(s);
                if (remain.StartsWith(s))
                    matches.Add(item);
            }

            // 見つからなかったら、追加文字を正規化してみる
            if (0 == matches.Count)
            {
                // Replacements are one character for one, so positions in newRemain line up with
                // remain.
                string newRemain = FAGaiji2Normal(remain);
                foreach (TJSWdSyozaiLinkItem item in links)
                {
                    string s = item.TJSCharStringValue.ToPlainFixLenString(FASyozaiMap.Instance);
                    s = RegularSyozaiItem(s);
                    if (newRemain.StartsWith(s))
                        matches.Add(item);
                }
            }

            // 見つからなかったら、漢数字が含まれていたら全角算用数字に置き換えて調べる
            if (0 == matches.Count)
            {
                // Only 一 to 九 are mapped, so 三丁目 is compared as ３丁目.
                string newRemain = Kansuji2ZenArabia(remain);
                foreach (TJSWdSyozaiLinkItem item in links)
                {
                    string s = item.TJSCharStringValue.ToPlainFixLenString(FASyozaiMap.Instance);
                    s = RegularSyozaiItem(s);
                    if (newRemain.StartsWith(s))
                        matches.Add(item);
                }
            }

            //中でもっとも長いもの複数ある場合は曖昧のためNG
            int longlen = -1, idx = -1;
            {
                int i;
                int longcnt = 0;
                for (i = 0; i < matches.Count; i++)
                {

                    if (matches[i].TJSCharStringValue.Length == longlen)
                        longcnt++;
                    else if (matches[i].TJSCharStringValue.Length > longlen)
                    {
                        idx = i;
                        longlen = matches[i].TJSCharStringValue.Length;
                        longcnt = 1;
                    }
                }
                if (idx >= 0 && longcnt == 1)
                {
                    result.IsSelected = true;
                    result.SelectedItem = matches[idx];

                    TJSCharString sty = matches[idx].TJSCharStringValue;

                    // The leftover is cut from remain, not from a rewritten newRemain, so the text
                    // beyond the matched length keeps its original kanji digits and characters.
                    result.RemainString = remain.Substring(sty.Length) ;
                }
                return result;
            }
        }

        /// <summary>
        /// 正規化したものを比較する
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string RegularSyozaiItem(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // 「ケ」と「ヶ」は等しいものと扱う
            return value.Replace('ヶ', 'ケ');
        }

        /// <summary>
        /// Maps several private-use code points and one variant kanji to the characters written
        /// here, one character each, returning null or empty input unchanged.
        /// </summary>
        private string FAGaiji2Normal(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            string newValue = value.Replace('\uE363', '芦');
            newValue = newValue.Replace('\uE4B2', '蓬');
            newValue = newValue.Replace('\uE47F', '槌');
            newValue = newValue.Replace('\uE497', '楢');
            newValue = newValue.Replace('惠', '恵');
            return newValue;
        }

        /// <summary>
        /// A numeral such as 十 is not mapped, so 十二 becomes 十２.
        /// </summary>
        private string Kansuji2ZenArabia(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            string newValue = value.Replace('一', '１');
            newValue = newValue.Replace('二', '２');
            newValue = newValue.Replace('三', '３');
            newValue = newValue.Replace('四', '４');
            newValue = newValue.Replace('五', '５');
            newValue = newValue.Replace('六', '６');
            newValue = newValue.Replace('七', '７');
            newValue = newValue.Replace('八', '８');
            newValue = newValue.Replace('九', '９');
            return newValue;
        }


        /// <summary>
        /// マッチング結果
        /// </summary>
        private class MatchResult
        {
            /// <summary>
            /// 選択完了済みかどうか
            /// </summary>
            public bool IsSelected;

            /// <summary>
            /// 選択完了済みの場合の、選択アイテム
            /// </summary>
            public TJSWdSyozaiLinkItem SelectedItem;

            /// <summary>
            /// 残り文字列
            /// </summary>
            public string RemainString = string.Empty;

            /// <summary>
            /// [選択終了]として扱う
            /// </summary>
            public bool IsSentakuSyuuryou = false;
        }

        #endregion

        #region ITJSSyozaiResolver メンバ

        Legal.ToukiJouhouService.DataModel.TJSSyozaiCtx _ctx = null;

        /// <summary>
        /// Null until SetSyozaiCtx splits a prefecture out or GetPrefectureName obtains one from
        /// the selector.
        /// </summary>
        Legal.ToukiJouhouService.DataModel.PrefectureCode _prefCode = null;

        ITJSSyozaiSelector _syozaiSelector = null;

        /// <summary>
        /// Last item chosen for each level, recorded by GetSyozaiSentakuHref according to the mode
        /// passed in.
        /// </summary>
        TJSWdSyozaiLinkItem _selCity = null;

        TJSWdSyozaiLinkItem _selTown = null;

        TJSWdSyozaiLinkItem _selStreet = null;

        TJWdSyozaiSentakuMode _curSelMode;

        TJSWdSyozaiLinkItem[] _curSelLinks = null;

        /// <summary>
        /// Exposed to the selector through SentakuMode and LinkItems while SelectLinkItem runs;
        /// LinkItems is set back to null once the selector returns.
        /// </summary>
        TJWdSyozaiSentakuMode _sentakuModeForSelector;

        TJSWdSyozaiLinkItem[] _linkItemsForSelector = null;

        string _remain = string.Empty;

        /// <summary>
        /// 所在コンテキストをセットする
        /// </summary>
        /// <param name="ctx"></param>
        public void SetSyozaiCtx(Legal.ToukiJouhouService.DataModel.TJSSyozaiCtx ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            this._ctx = ctx;
            this._prefCode = null;
            this._remain = string.Empty;
            this._selTibanCodeMode = false;

            PrefectureCode.SplitSyozaiResult r = null;

            // A parcel code takes precedence over the free text; if both are empty nothing is
            // split, _prefCode stays null and GetPrefectureName has to ask the selector.
            if (!string.IsNullOrEmpty(_ctx.TibanCode))
            {
                r = PrefectureCode.SplitSyozai(_ctx.TibanCode);
                _selTibanCodeMode = true;
            }
            else if (!string.IsNullOrEmpty(_ctx.SyozaiText))
            {
                r = PrefectureCode.SplitSyozai(_ctx.SyozaiText);
            }

            if (r != null)
            {
                this._prefCode = r.Prefecture;
                this._remain = r.Syozai;
            }
        }

        /// <summary>
        /// 都道府県の名前を取得する
        /// </summary>
        /// <returns></returns>
        public string GetPrefectureName()
        {
            // The selector is asked only when no prefecture was split out; without a selector, or
            // if it returns null, the method throws with CancelSeikyuu.
            if (this._prefCode == null)
            {
                if (_syozaiSelector != null)
                {
                    _prefCode = _syozaiSelector.SelectPrefecture(this);
                    if (_prefCode != null && _prefCode.Name == "愛媛県")
                    {
                        // For 愛媛県 a remaining text that begins with a three-character 愛?県 prefix
                        // has that prefix dropped, so level matching starts after it.
                        if ( Regex.Match(this._remain, "^愛.県").Success )
                        {
                            this._remain = this._remain.Substring(3);
                        }
                    }
                }
            }

            if (this._prefCode != null)
                return this._prefCode.Name;

            throw new TJSNavigationException("都道府県が特定できませんでした"
                , TJSNavigationFinishReason.CancelSeikyuu);
        }

        public string GetSyozaiSentakuHref(TJSWdSyozaiLinkItem[] links, TJWdSyozaiSentakuMode mode
            , bool canSentakuSyuuryou)
        {
            MatchResult result = IsMatch(links, this._remain,
                this._selTibanCodeMode, canSentakuSyuuryou);
            if (!result.IsSelected && _syozaiSelector != null)
            {
                //特定できない場合
                this._curSelMode = mode;
                this._curSelLinks = links;
                TJSWdSyozaiLinkItem item = null;

                try
                {
                    // The candidates are copied so a 選択終了 entry can be appended when ending the
                    // selection is allowed; the check further down recognises that entry by its
                    // HRef.
                    List<TJSWdSyozaiLinkItem> items = new List<TJSWdSyozaiLinkItem>(links);
                    if (canSentakuSyuuryou)
                    {
                        TJSWdSyozaiLinkItem item2 = new TJSWdSyozaiLinkItem(
                            "選択終了", "<a href=\"\" >選択終了/〔次候補〕</a>");
                        items.Add(item2);
                    }

                    this._sentakuModeForSelector = mode;
                    this._linkItemsForSelector = items.ToArray();

                    // Any exception thrown by the selector is swallowed and treated as no choice,
                    // which ends in the exception at the bottom.
                    item = _syozaiSelector.SelectLinkItem(this);

                    this._linkItemsForSelector = null;
                }
                catch
                {
                    item = null;
                }

                if (item != null)
                {
                    result.IsSelected = true;
                    result.RemainString = string.Empty;//全文使用してるため
                    if (item.HRef.Equals("選択終了"))
                    {
                        result.IsSentakuSyuuryou = true;
                    }
                    else
                    {
                        result.SelectedItem = item;
                    }
                }
            }

            if (result.IsSelected)
            {
                // A manual pick empties _remain; an automatic one keeps what was left after the
                // matched prefix for the next level.
                this._remain = result.RemainString;
                if (result.SelectedItem != null)
                {
                    // Modes other than City, Town and Street still return the HRef but record
                    // nothing.
                    switch (mode)
                    {
                        case TJWdSyozaiSentakuMode.City:
                            this._selCity = result.SelectedItem;
                            break;
                        case TJWdSyozaiSentakuMode.Town:
                            this._selTown = result.SelectedItem;
                            break;
                        case TJWdSyozaiSentakuMode.Street:
                            this._selStreet = result.SelectedItem;
                            break;
                    }
                    return result.SelectedItem.HRef;
                }
                else if ( result.IsSentakuSyuuryou )
                {
                    return "選択終了";
                }
            }

            // Reached when nothing was selected, including when no selector is set.
            throw new TJSNavigationException("所在が特定できませんでした"
                , TJSNavigationFinishReason.CancelSeikyuu);
        }

        public void SetSyozaiSelector(ITJSSyozaiSelector selector)
        {
            this._syozaiSelector = selector;
        }

        /// <summary>
        /// 現在の選択モード
        /// </summary>
        /// <value></value>
        public TJWdSyozaiSentakuMode SentakuMode
        {
            get { return this._sentakuModeForSelector; }
        }

        /// <summary>
        /// 現在選択すべきリンクアイテム
        /// </summary>
        /// <value></value>
        public TJSWdSyozaiLinkItem[] LinkItems
        {
            get { return this._linkItemsForSelector; }
        }

        #endregion

    }

}
