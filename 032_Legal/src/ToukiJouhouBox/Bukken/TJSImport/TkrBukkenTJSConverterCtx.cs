/*
 * Holds the property data and the register being converted, so derived converters can read both
 * through BukkenData and Toukibo. Either pass both to the constructor, or use the parameterless
 * one and set them later with SetBukkenData and SetToukibo. Until they are set, both properties
 * return null.
 */
using Legal.ToukiJouhouService.DataModel.Toukibo;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    /// <summary>
    ///  物件・データをTJSから取得するためのContextInterfaceの抽象クラス
    /// </summary>
    public abstract class TkrBukkenTJSConverterCtx
    {
        TkrBukkenData _bkn;
        TkbFudousanToukibo _tkb;
        protected TkrBukkenTJSConverterCtx(TkrBukkenData bukkenData, TkbFudousanToukibo toukibo)
        {
            this._bkn = bukkenData;
            this._tkb = toukibo;

        }

        protected TkrBukkenTJSConverterCtx()
        {
            this._bkn = null;
            this._tkb = null;
        }


        protected void SetBukkenData(TkrBukkenData bkdata)
        {
            this._bkn = bkdata;
        }

        protected void SetToukibo(TkbFudousanToukibo toukibo)
        {
            this._tkb = toukibo;
        }

        /// <summary>
        /// Virtual, so a subclass can return data from somewhere other than the stored field.
        /// </summary>
        public virtual TkrBukkenData BukkenData
        {
            get { return this._bkn; }
        }

        public virtual TkbFudousanToukibo Toukibo
        {
            get { return this._tkb; }
        }
    }
}
