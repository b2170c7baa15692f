/*
 * Splits a rank-number cell into the rank number, an optional supplementary number and any change
 * blocks, using a line-by-line state machine in the constructor. Lines gather in a buffer, which
 * is handed to _junni or _fuki when the state moves on. Marked change blocks collect in _henkou.
 * The public members expose the rank and supplementary text as trimmed single lines or plain
 * strings, and give empty results when a part is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部（甲区、乙区）にある順位番号の値を保持するためのクラスです。
    /// </summary>
    public class TkbKenribuJunniBangouValue
    {
        /// <summary>
        /// Both fields stay null when their part never appeared; the getters then return an empty
        /// TJSCharString or string.
        /// </summary>
        private TJSCharText _junni;
        private TJSCharText _fuki;

        /// <summary>
        /// Junni reads the rank and Fuki reads the supplementary number. Henkou is inside a change
        /// block between a start mark and an end mark. Unk is after a block has ended.
        /// </summary>
        private enum PState
        {
            Junni,
            Fuki,
            Henkou,
            Unk
        }

        /// <summary>
        /// 順位番号を表す文字列。
        /// </summary>
        public string JunniBangouPlainString
        {
            get
            {
                return this.JunniBangouTJSStrng.ToPlainVarLenString();
            }
        }

        /// <summary>
        /// 順位番号をTJSCharStringとして保持している値。
        /// </summary>
        public TJSCharString JunniBangouTJSStrng
        {
            get
            {
                if (_junni != null)
                    return _junni.ToSingleLine(TJSCharText.ConcatOptions.Trim);
                else
                    return new TJSCharString();
            }
        }

        /// <summary>
        /// 付記番号を表す文字列。
        /// </summary>
        public string FukiBangouPlainString
        {
            get
            {
                if (_fuki != null)
                    return _fuki.ToSingleLine(TJSCharText.ConcatOptions.Trim).ToPlainVarLenString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// インスタンスが付記番号を保持しているか調べます。
        /// </summary>
        public bool HasFukiBangou
        {
            get
            {
                if (_fuki != null)
                    return true;
                else
                    return false;
            }
        }

        private List<TJSCharText> _henkou = new List<TJSCharText>();

        internal TkbKenribuJunniBangouValue(TJSCharText txt)
        {
            TJSCharText tx = null;
            PState state = PState.Junni;

            foreach (TJSCharString l in txt.Lines)
            {
                bool add = true;
                switch (state)
                {
                    case PState.Junni:
                        {
                            string chk = l.ToPlainFixLenString();
                            if (chk.Contains("付記"))
                            {
                                state = PState.Fuki;
                                _junni = tx;
                                tx = null;
                            }
                            else if (l.HasJunniHenkouStartMark())
                            {
                                state = PState.Henkou;
                                _junni = tx;
                                tx = null;
                                add = false;
                            }
                            break;
                        }
                    case PState.Fuki:
                        {
                            if (l.HasJunniHenkouStartMark())
                            {
                                state = PState.Henkou;
                                _fuki = tx;
                                tx = null;
                                add = false;
                            }
                            break;
                        }
                    // The end-mark line is dropped. The block's lines go to _henkou only if any
                    // were gathered.
                    case PState.Henkou:
                        {
                            if (l.HasJunniHenkouEndMark())
                            {
                                state = PState.Unk;
                                if (tx != null)
                                {
                                    _henkou.Add(tx);
                                    tx = null;
                                }
                                add = false;
                            }
                            break;
                        }
                    // Lines after a block still gather in tx. A new start mark discards them, and
                    // they are also discarded at the end, because only the Junni and Fuki buffers
                    // are kept.
                    case PState.Unk:
                        {
                            if (l.HasJunniHenkouStartMark())
                            {
                                state = PState.Henkou;
                                tx = null;
                                add = false;
                            }
                            break;
                        }
                }

                if (add)
                {
                    if (tx == null)
                        tx = new TJSCharText();
                    tx.Lines.Add(l);
                }
            }

            // Flushes the last open buffer. A buffer still open in the Henkou state, that is a
            // block with no end mark, is dropped.
            if (tx != null)
            {
                switch (state)
                {
                    case PState.Junni:
                        _junni = tx;
                        break;
                    case PState.Fuki:
                        _fuki = tx;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
