/*
 * Models one party of a right and its cells. TkbKenribuParty starts with every cell null. The
 * internal Add*Line methods, called while TkbKenribuPartyValues splits the text, create a cell on
 * its first line and append later lines to it. A null property therefore means no line of that
 * kind was seen. The three cell subclasses override GetValue to pull out the part a reader needs.
 */
using System;
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利の当事者の情報を表すクラスです。
    /// </summary>
    public class TkbKenribuParty
    {
        /// <summary>
        /// 当事者の名前を取得または設定します。
        /// </summary>
        public TkbKenribuPartyName Name { get; set; }

        /// <summary>
        /// 当事者の住所を取得または設定します。
        /// </summary>
        public TkbSingleLineToukiItemCell Address { get; set; }

        /// <summary>
        /// 当事者の持分を取得または設定します。
        /// </summary>
        public TkbKenribuPartyMochibun Mochibun { get; set; }

        /// <summary>
        /// 当事者の取扱店を取得または設定します。
        /// </summary>
        public TkbKenribuPartyToriatsukaiten Toriatsukaiten { get; set; }

        /// <summary>
        /// Creates the name cell lazily, so a party with no name line keeps Name null.
        /// </summary>
        internal void AddNameLine(TJSCharString line)
        {
            if (this.Name == null)
                this.Name = new TkbKenribuPartyName();
            this.Name.RawText.Lines.Add(line);
        }

        internal void AddAddreseLine(TJSCharString line)
        {
            if (this.Address == null)
                this.Address = new TkbSingleLineToukiItemCell();

            this.Address.RawText.Lines.Add(line);
        }

        internal void AddMochibunLine(TJSCharString line)
        {
            if (this.Mochibun == null)
                this.Mochibun = new TkbKenribuPartyMochibun();

            this.Mochibun.RawText.Lines.Add(line);
        }

        internal void AddToriatsukaitenLine(TJSCharString line)
        {
            if(this.Toriatsukaiten == null)
                this.Toriatsukaiten = new TkbKenribuPartyToriatsukaiten();

            this.Toriatsukaiten.RawText.Lines.Add(line);
        }
    }

    /// <summary>
    /// 権利の当事者の名称を表すクラスです。
    /// </summary>
    public class TkbKenribuPartyName : TkbSingleLineToukiItemCell
    {
        /// <summary>
        /// 当事者の名前を文字列として取得します。
        /// 抹消線の削除や他欄に跨った時の行をつなげる処理に加え、名前の間にある空白をすべて削除した文字列が返されます。
        /// </summary>
        /// <returns></returns>
        public override TJSCharString GetValue()
        {
            // Example: a name written with a space between its parts comes back with that space
            // removed.
            return base.GetValue().ToNoWhitespaceText();
        }
    }

    /// <summary>
    /// 権利の当事者の持分を表すクラスです。
    /// </summary>
    public class TkbKenribuPartyMochibun : TkbSingleLineToukiItemCell
    {
        /// <summary>
        /// 持分を示す文字列を取得します。
        /// </summary>
        /// <returns></returns>
        public override TJSCharString GetValue()
        {
            // Joins and trims the lines, then returns everything after the first 持分. For example,
            // 持分2分の1 gives 2分の1. Text without 持分 is returned whole.
            TJSCharString str = this.RawText.ToSingleLine(TJSCharText.ConcatOptions.Trim);
            Match mc = str.RegexMatch("持分(?<ten>.*)");
            if (mc.Success)
            {
                return str.GetMatchGroupValue(mc.Groups["ten"]);
            }
            else
                return str;
        }
    }
    
    /// <summary>
    /// 権利の当事者の取扱店を表すクラスです。
    /// </summary>
    public class TkbKenribuPartyToriatsukaiten : TkbSingleLineToukiItemCell
    {
        /// <summary>
        /// 取扱店の店番を返します。
        /// </summary>
        /// <returns></returns>
        public override TJSCharString GetValue()
        {
            // Returns the text between （取扱店 and the last ） on the joined line, trimmed. For
            // example, （取扱店本店） gives 本店. Without that pattern the whole line is returned.
            TJSCharString str = this.RawText.ToSingleLine(TJSCharText.ConcatOptions.Trim);
            Match mc = str.RegexMatch("（取扱店(?<ten>.*)）");
            if (mc.Success)
            {
                return str.GetMatchGroupValue(mc.Groups["ten"]).Trim();
            }
            else
                return str;
        }
    }
}
