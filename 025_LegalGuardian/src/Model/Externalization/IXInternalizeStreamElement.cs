using System;

namespace Legal.Guardian.Model.Externalization
{
    /// <summary>Xストリーム要素をデシリアライズを行うためのインタフェース。</summary>
    public interface IXInternalizeStreamElement : IDisposable
    {
        /// <summary>このオブジェクトが表す要素の定義名を表す文字列。実装クラスの中で、この文字列を返すのは再帰的にデシリアライズを行うときに利用される。</summary>
        string ElementName { get; }

        /// <summary>このオブジェクトが表すストリーム内の要素の子要素の中から、次のIXInternalizeStreamElementを返す。</summary>
        /// <returns>要素を内容化したIXInternalizeStreamElement。</returns>
        IXInternalizeStreamElement ReadElement();

        /// <summary>現在のStreamElementから文字列を読み取る。</summary>
        /// <returns>文字列。</returns>
        string ReadString();

        /// <summary>現在のStreamElementからBool値を読み取る</summary>
        /// <returns>bool値</returns>
        bool ReadBool();
    }
}
