/*
 * Base cell whose value is its raw text joined into one trimmed line, or an empty value when the
 * text carries the yohaku mark.
 */
using System;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 単一行のセルの値を表現するクラスです。
    /// </summary>
    public class TkbSingleLineToukiItemCell : TkbToukiItemCell
    {
        /// <summary>
        /// 登記項目の文字列を取得します。
        /// 抹消線を削除して、行を一行にしたものが返されます。
        /// </summary>
        public virtual TJSCharString GetValue()
        {
            if (this.RawText.HasYohakuMark())
                return new TJSCharString();
            else
                return this.RawText.ToSingleLine(TJSCharText.ConcatOptions.Trim);
        }

        /// <summary>
        /// Both helpers call the virtual GetValue. Subclasses such as the name, share and branch
        /// cells therefore change what these helpers return too.
        /// </summary>
        public virtual string GetPlainVarString()
        {
            return GetValue().ToPlainVarLenString().Trim();
        }

        public TJSCharString GetNoWhitespaceValue()
        {
            return GetValue().ToNoWhitespaceText();
        }
    }
}
