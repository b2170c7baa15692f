using System.Text;

namespace JalsaLia.Util.Zip
{
    /// <summary>
    /// zipの作成・展開の設定
    /// </summary>
    public class ZipToolCreateParam
    {
        public ZipToolCreateParam()
        {
            EntryEncoding = Encoding.UTF8;
        }

        /// <summary>
        /// エントリ名の文字コード
        /// </summary>
        public Encoding EntryEncoding { get; set; }

        /// <summary>
        /// パスワード。空ならパスワード無し。
        /// </summary>
        public string Password { get; set; }
    }
}
