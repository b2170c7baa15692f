/*
 * Carries the inputs for one request to create real-estate registration information: the requested
 * ID, given at construction, and a flag for hiding the generated result, both settable afterwards.
 */
namespace JalsaLia.QUABEVIK.ToukiJoho
{
    /// <summary>
    /// 不動産の登記情報要求を送信する際のコンテキストクラス
    /// </summary>
    public class CreateRequestCtx
    {
        /// <summary>
        /// コンテキストクラスを初期化する
        /// </summary>
        /// <param name="toukijohoID">要求する登記情報ID</param>
        public CreateRequestCtx( string toukijohoID )
        {
            // The ID is stored without any check, so a null or empty value passes through as
            // given.
            this.ToukiJohoID = toukijohoID;
            this.IsHidden    = false;
        }

        //------------------------------------------------------------
        /// <summary>
        /// 要求する登記情報ID
        /// </summary>
        public string ToukiJohoID
        {
            get;
            set;
        }

        //------------------------------------------------------------
        /// <summary>
        /// 生成結果を非表示にするのかどうか
        /// </summary>
        public bool IsHidden
        {
            get;
            set;
        }
    }
}
