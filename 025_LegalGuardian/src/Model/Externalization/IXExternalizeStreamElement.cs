using System;

namespace Legal.Guardian.Model.Externalization
{
    /// <summary>Xストリーム要素をシリアライズを行うためのインタフェース。</summary>
    public interface IXExternalizeStreamElement : IDisposable
    {
        /// <summary>子要素を生成する。</summary>
        /// <param name="name">子要素定義名。</param>
        /// <returns>子要素を表すIXExternalizeStreamElementオブジェクト。</returns>
        IXExternalizeStreamElement CreateElement(string name);

        /// <summary>このオブジェクトが表す要素に対して文字列値を書き込む。</summary>
        /// <param name="value">書き込み対象の文字列値。</param>
        void WriteString(string value);

        /// <summary>このオブジェクトが表す要素に対してブール値を書き込む</summary>
        /// <param name="value">書き込み対象のブール値</param>
        void WriteBool(bool value);
    }
}
