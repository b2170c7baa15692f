/*
 * Parses the value of a party item into a list of TkbKenribuParty entries. Each pass of the outer
 * loop reads one party in the order address lines, share lines, name lines, branch lines, and any
 * of these may be missing. Field boundaries come from IsCandidateOfPartyName, two share patterns,
 * the （取扱店 marker, and a previous line ending in a full-width space, which closes the field that
 * line belongs to. The result is exposed through Count, an indexer and enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利（権利部の甲区及び乙区）の当事者の情報を提供します。
    /// </summary>
    public class TkbKenribuPartyValues : IEnumerable<TkbKenribuParty>
    {
        private List<TkbKenribuParty> _items = new List<TkbKenribuParty>();

        private enum PartyLineState
        {
            AddressLine,
            MochibunLine,
            NameLine,
            ToriatsukaitenLine,
        }

        /// <summary>
        /// インスタンスの数を取得します。
        /// </summary>
        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// インデクサです。
        /// </summary>
        /// <param name="idx">インスタンス列のインデックス</param>
        /// <returns></returns>
        public TkbKenribuParty this[int idx]
        {
            get
            {
                return _items[idx];
            }
        }

        internal TkbKenribuPartyValues(TJSCharText text)
        {
            // A null text gives an empty collection, so ParseAsParty can pass a missing value.
            if (text == null)
                return;

            TkbTextReader reader = new TkbTextReader(text);

            while (reader.HasMoreLines())
            {
                // Saved so that a pass which consumes no line still moves one line on at the end.
                // This keeps the loop from repeating forever.
                int readerInitIdx = reader.CurrentIdx;
                PartyLineState state = PartyLineState.AddressLine;
                TkbKenribuParty parsedLine = new TkbKenribuParty();
                if (reader.CurrentLine.IsCandidateOfPartyName())
                {
                    state = PartyLineState.NameLine;
                }
                else if (reader.CurrentLine.IsRegexMatch("持分.+分の") ||
                    reader.CurrentLine.IsRegexMatch("\\d+分の\\d+"))
                {
                    state = PartyLineState.MochibunLine;
                }
                else
                {
                    // The line is neither a name nor a share, so it is an address. Following lines
                    // join it until a name candidate or a share line appears. They also stop at a
                    // line whose previous line ends in a full-width space, and that line is taken
                    // as the first name line.
                    parsedLine.AddAddreseLine(reader.CurrentLine);
                    reader.MoveNextLine();

                    while (reader.HasMoreLines())
                    {
                        if (reader.CurrentLine.IsCandidateOfPartyName())
                        {
                            state = PartyLineState.NameLine;
                            break;
                        }
                        if (reader.CurrentLine.IsRegexMatch("持分.+分の") ||
                            reader.CurrentLine.IsRegexMatch("\\d+分の\\d+"))
                        {
                            state = PartyLineState.MochibunLine;
                            break;
                        }
                        else if (reader[reader.CurrentIdx - 1].EndsWith("　"))
                        {
                            state = PartyLineState.NameLine;
                            break;
                        }
                        else
                            parsedLine.AddAddreseLine(reader.CurrentLine);

                        reader.MoveNextLine();
                    }
                }

                // The first share line is taken as is. More follow only while the previous line
                // does not end in a full-width space and the trimmed line holds nothing but
                // digits, 持, 分 and の. Example: 持分3分の followed by 1.
                if (state == PartyLineState.MochibunLine && reader.HasMoreLines())
                {
                    parsedLine.AddMochibunLine(reader.CurrentLine);
                    state = PartyLineState.NameLine;
                    reader.MoveNextLine();

                    while (reader.HasMoreLines())
                    {
                        if (reader[reader.CurrentIdx - 1].EndsWith("　"))
                            break;

                        string str = reader.CurrentLine.ToPlainFixLenString().Trim();

                        if (!Regex.IsMatch(str, @"^[\d持分の]+$"))
                            break;

                        parsedLine.AddMochibunLine(reader.CurrentLine);
                        reader.MoveNextLine();
                    }
                }

                // Whatever line comes next starts the name, whichever state led here. Name lines
                // continue until a （取扱店 line, which switches to branch reading. They also stop
                // when the previous line ends in a full-width space or itself looks like a party
                // name, so a name-like line stands alone.
                if (reader.HasMoreLines())
                {
                    state = PartyLineState.NameLine;
                    parsedLine.AddNameLine(reader.CurrentLine);
                    reader.MoveNextLine();

                    while (reader.HasMoreLines())
                    {
                        if (reader.CurrentLine.IsRegexMatch("（取扱店"))
                        {
                            state = PartyLineState.ToriatsukaitenLine;
                            break;
                        }
                        if (reader[reader.CurrentIdx - 1].EndsWith("　"))
                            break;

                        if (reader[reader.CurrentIdx - 1].IsCandidateOfPartyName())
                            break;

                        parsedLine.AddNameLine(reader.CurrentLine);

                        reader.MoveNextLine();
                    }
                }

                // Branch lines are appended until the joined branch text contains a closing ）.
                if (state == PartyLineState.ToriatsukaitenLine && reader.HasMoreLines())
                {
                    parsedLine.AddToriatsukaitenLine(reader.CurrentLine);
                    reader.MoveNextLine();

                    while (reader.HasMoreLines())
                    {
                        string str = parsedLine.Toriatsukaiten.RawText.ToSingleLine(TJSCharText.ConcatOptions.Trim).ToPlainFixLenString();
                        if (str.Contains("）"))
                            break;

                        parsedLine.AddToriatsukaitenLine(reader.CurrentLine);
                        reader.MoveNextLine();
                    }
                }

                if (parsedLine != null)
                {
                    // If no name was found, for example because the text ended while reading
                    // addresses, the last address line is moved into the name. This happens only
                    // with two or more address lines; a single address line stays an address.
                    if (parsedLine.Name == null || parsedLine.Name.RawText.IsEmptyContent())
                    {
                        if (parsedLine.Address != null && 
                            parsedLine.Address.RawText.Lines.Count > 0 &&
                            parsedLine.Address.RawText.Lines.Count > 1)
                        {
                            int idx = parsedLine.Address.RawText.Lines.Count - 1;
                            TJSCharString mv = parsedLine.Address.RawText.Lines[idx];
                            parsedLine.Address.RawText.Lines.RemoveAt(idx);
                            parsedLine.AddNameLine(mv);
                        }
                    }

                    _items.Add(parsedLine);
                }

                if (readerInitIdx == reader.CurrentIdx)
                    reader.MoveNextLine();
            }
        }

        #region IEnumerable<TkbKenribuParty> メンバ

        /// <summary>
        /// 所属するインスタンスを列挙するための列挙子を返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerator<TkbKenribuParty> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
