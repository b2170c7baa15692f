using System;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ＳＤＭのフリガナ値定義クラス
    /// </summary>
    public class SDMFuriganaValue : SDMStringValueBase
    {
        /// <summary>
        /// 基本コンストラクタ
        /// </summary>
        public SDMFuriganaValue()
        {
        }

        /// <summary>
        /// 適切なコンストラクタ
        /// </summary>
        /// <param name="value"></param>
        public SDMFuriganaValue(string value):base(value)
        {
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="src"></param>
        public SDMFuriganaValue(SDMFuriganaValue src)
        {
            // Goes through Value, so the copy uses whatever the base type's Value setter accepts.
            this.Value = src.Value;
        }

        /// <summary>
        /// 複製し新しいインスタンスを返却します。
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            return new SDMFuriganaValue(this);
        }
    }
}
