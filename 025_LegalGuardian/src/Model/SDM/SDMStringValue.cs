using System;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ＳＤＭの文字列値定義クラス（汎用）
    /// </summary>
    public sealed class SDMStringValue : SDMStringValueBase
    {
        /// <summary>
        /// 空文字表現のインスタンス
        /// </summary>
        public static readonly SDMStringValue Empty = new SDMStringValue();

        /// <summary>
        /// 基本コンストラクタ
        /// </summary>
        public SDMStringValue()
        {
            // The parameterless instance starts from the base Reset state; the shared Empty
            // instance is made this way.
            this.Reset();
        }

        /// <summary>
        /// 適切なコンストラクタ
        /// </summary>
        /// <param name="value"></param>
        public SDMStringValue(string value)
            : base( value )
        {
        }

        /// <summary>
        /// 適切なコンストラクタ
        /// </summary>
        public SDMStringValue(SDMStringValue value)
            : base( value )
        {
        }

        /// <summary>
        /// 複製し新しいインスタンスを返却します。
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            return new SDMStringValue(this);
        }
    }
}
