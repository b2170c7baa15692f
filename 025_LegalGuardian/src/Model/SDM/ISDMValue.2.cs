using System;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// この値オブジェクトの型情報を返す。
    /// </summary>
    public interface ISDMValue : ICloneable, IXStreamable, IBindableObjectItemContainer
    {
        /// <summary>このオブジェクトが持つべき値。</summary>
        object Value { get; set; }

        /// <summary>このオブジェクトからさらにVALUE値だけが抜き出された、値オブジェクトの付帯情報を捨てるメソッド</summary>
        void Reset();
    }
}
