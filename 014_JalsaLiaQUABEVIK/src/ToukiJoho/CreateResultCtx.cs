/*
 * Holds what a handler sees after registration: the property record the request produced and
 * whether processing should go on.
 */
namespace JalsaLia.QUABEVIK.ToukiJoho
{
    /// <summary>
    /// 登記情報を登録した後のイベントハンドラで使用するコンテキストクラス
    /// </summary>
    public class CreateResultCtx
    {
        /// <summary>
        /// コンテキストクラスを初期化する
        /// </summary>
        public CreateResultCtx()
        {
            // Continuing is opt-in; it stays false unless a handler sets it true.
            this.IsContinue = false;
        }

        //------------------------------------------------------------
        /// <summary>
        /// 要求処理によって作られた不動産情報
        /// </summary>
        public DataModel.ToukiJohoFudousan Fudousan
        {
            // Not set by the constructor, so it stays null until assigned.
            get;
            set;
        }

        //------------------------------------------------------------
        /// <summary>
        /// コンテキスト行うを処理を処理を継続するのかどうか
        /// </summary>
        public bool IsContinue
        {
            get;
            set;
        }
    }
}
