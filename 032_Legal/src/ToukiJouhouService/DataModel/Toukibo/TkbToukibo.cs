/*
 * Defines the common pieces of the register data model. The abstract register keeps its TkbFormat
 * and fills a TJSKeyInfoBag, and the real-estate register adds the title section and the 甲区 and 乙区
 * record collections. It also defines the value/remarks rows, the title-section record line and
 * the title-section cells that the parsers fill. SetKeyInfo is the entry point: it ignores a null
 * bag and runs the virtual OnSetKyeInfo chain. The real-estate override first lets the base write
 * the format string, then adds the property type, the real-estate number and the current location.
 */
using System.Collections.Generic;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 登記簿。
    /// </summary>
    public abstract class TkbToukibo
    {
        private TkbFormat _fmt;

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="fmt">フォーマット</param>
        protected TkbToukibo(TkbFormat fmt)
        {
            _fmt = fmt;
        }

        /// <summary>
        /// 登記簿の書式。
        /// </summary>
        public TkbFormat Format
        {
            get
            {
                return _fmt;
            }
        }

        /// <summary>
        /// キー情報を設定する。
        /// </summary>
        /// <param name="keyInfo">キー情報</param>
        public void SetKeyInfo(TJSKeyInfoBag keyInfo)
        {
            // A null bag is ignored without error.
            if (keyInfo == null)
            {
                return;
            }

            try
            {
                // Any exception from the override chain is caught and discarded, so the bag keeps
                // whatever fields were written before it.
                OnSetKyeInfo(keyInfo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// キー情報を設定する。
        /// </summary>
        /// <param name="keyInfo">キー情報</param>
        protected virtual void OnSetKyeInfo(TJSKeyInfoBag keyInfo)
        {
            // Base step, which writes only the format string; overrides call it first.
            keyInfo.TkbFormat = Format.FormatString;
        }

    }

    /// <summary>
    /// 不動産登記簿。
    /// </summary>
    public abstract class TkbFudousanToukibo : TkbToukibo
    {
        private TkbKenribuToukiWakuCollection _kouku;
        private TkbKenribuToukiWakuCollection _otsuku;

        /// <summary>
        /// 表題部の文書。
        /// </summary>
        public abstract TkbHyoudaibu Hyoudaibu
        {
            get;
        }

        /// <summary>
        /// コンストラクター。
        /// </summary>
        /// <param name="fmt">登記簿の書式。</param>
        protected TkbFudousanToukibo(TkbFormat fmt)
            : base(fmt)
        {
            // 甲区 is built with isOtsuku false and 乙区 with true, and each holds this register so
            // its records can reach it.
            _kouku = new TkbKenribuToukiWakuCollection(this, false);
            _otsuku = new TkbKenribuToukiWakuCollection(this, true);
        }

        /// <summary>
        /// キー情報を設定する。
        /// </summary>
        /// <param name="keyInfo">キー情報</param>
        protected override void OnSetKyeInfo(TJSKeyInfoBag keyInfo)
        {
            base.OnSetKyeInfo(keyInfo);
            keyInfo.BukkenType = Format.BukkenType.ToString();
            keyInfo.FudousanBangou = Hyoudaibu.FudousanBangou.GetPlainVarString();
            // The location is the last valid value among the Syozai rows, as chosen by
            // GetCurrentValue.
            keyInfo.Syozai = Hyoudaibu.SyozaiLines.GetCurrentValue().GetPlainVarString();
        }

        /// <summary>
        /// 甲区。
        /// </summary>
        public TkbKenribuToukiWakuCollection Kouku
        {
            get
            {
                return _kouku;
            }
        }

        /// <summary>
        /// 乙区。
        /// </summary>
        public TkbKenribuToukiWakuCollection Otsuku
        {
            get
            {
                return _otsuku;
            }
        }
    }

    /// <summary>
    /// 登記簿の最小単位「値、備考行」。
    /// </summary>
    public class TkbValueRemarksLine
    {
        /// <summary>
        /// コンストラクター。
        /// </summary>
        public TkbValueRemarksLine()
        {
            // Both parts are created here so that TkbValueRemarksLineParser.OnMatch can write into
            // them directly.
            Value = new TkbSingleLineToukiItemCell();
            Remarks = new TJSCharText();
        }

        /// <summary>
        /// 値。
        /// </summary>
        public TkbSingleLineToukiItemCell Value
        {
            get;
            set;
        }

        /// <summary>
        /// 備考。
        /// </summary>
        public TJSCharText Remarks
        {
            get;
            set;
        }

    }

    /// <summary>
    /// 登記簿値備考行のコレクション。
    /// </summary>
    public class TkbValueRemarksLineCollection : List<TkbValueRemarksLine>
    {
        /// <summary>
        /// 現在の値を取得する。
        /// </summary>
        /// <returns>値のセル</returns>
        /// <remarks>
        /// 有効な値を持つ最後の行の値を現在の値にする。
        /// </remarks>
        public TkbSingleLineToukiItemCell GetCurrentValue()
        {
            // Starts with a new empty cell, so the result is never null; each valid row replaces
            // it, so the last valid row wins. For example, rows [valid A, 余白, valid B] give B, and
            // rows with no valid value give the new empty cell, which is not part of the list.
            TkbSingleLineToukiItemCell ret = new TkbSingleLineToukiItemCell();
            foreach (TkbValueRemarksLine item in this)
            {
                if (item.Value.IsYuukouCell())
                {
                    ret = item.Value;
                }
            }

            return ret;
        }
    }

    /// <summary>
    /// 表題部登記記録行。
    /// </summary>
    /// <remarks>
    /// 建物の表題部の附属建物の表示に関する記録は、物理的に分割している。
    /// そのため、この記録を複数の部分に分離する。
    /// また、情が利、汚い登記簿などで、「原因及びその日付」が空欄である。
    /// </remarks>
    public class TkbHyoudaiToukiLineBase
    {
        /// <summary>
        /// Only GenninHizuke is created; ToukiHizuke stays null until a parser sets it, which
        /// TkbTatemonoToukiLineParser checks for.
        /// </summary>
        protected TkbHyoudaiToukiLineBase()
        {
            GenninHizuke = new TJSCharText();
        }

        /// <summary>
        /// 原因及びその日付。
        /// </summary>
        public TJSCharText GenninHizuke
        {
            get;
            set;
        }

        /// <summary>
        /// 登記の日付。
        /// </summary>
        public TJSCharText ToukiHizuke
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 表題部の文書。
    /// </summary>
    public abstract class TkbHyoudaibu
    {
        /// <summary>
        /// コンストラクター。
        /// </summary>
        public TkbHyoudaibu()
        {
            // All four members are created up front so parsers can add text straight into their
            // RawText, or append rows, without null checks.
            Chousei = new TkbSingleLineToukiItemCell();
            FudousanBangou = new TkbSingleLineToukiItemCell();
            ZuBangou = new TkbSingleLineToukiItemCell();
            SyozaiLines = new TkbValueRemarksLineCollection();
        }

        /// <summary>
        /// 調製。
        /// </summary>
        public TkbSingleLineToukiItemCell Chousei
        {
            get;
            set;
        }

        /// <summary>
        /// 不動産番号。
        /// </summary>
        public TkbSingleLineToukiItemCell FudousanBangou
        {
            get;
            set;
        }

        /// <summary>
        /// 図番号。
        /// </summary>
        public TkbSingleLineToukiItemCell ZuBangou
        {
            get;
            set;
        }

        /// <summary>
        /// 所在行。
        /// </summary>
        public TkbValueRemarksLineCollection SyozaiLines
        {
            get;
            set;
        }
    }
}
