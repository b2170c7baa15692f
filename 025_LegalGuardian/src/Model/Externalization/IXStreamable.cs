namespace Legal.Guardian.Model.Externalization
{
	/// <summary>
	/// IXStreamableインタフェース
	/// </summary>
	public interface IXStreamable
	{
        /// <summary>このオブジェクトの状態をIXExternalizeStreamElementを使用して設定される内容に外部化する。</summary>
        /// <param name="target">外部化先を指定するIXExternalizeStreamElement。</param>
        void ExternalizeTo(IXExternalizeStreamElement target);

        /// <summary>この内部化IXInternalizeStreamElementで与えられる情報を使用して、このオブジェクトの状態を設定する。</summary>
        /// <param name="source">内部化元のIXInternalizeStreamElement。</param>
        void InternalizeFrom(IXInternalizeStreamElement source);
	}
}
