/*
 * Lists the two form kinds: Jusango and Inshi.
 */
namespace Legal.Tokinet.Anken.Yoshiki
{
    public enum YoshikiType
    {
        Jusango,        //抽出後書面（市町村長：住所証明情報）
        Inshi           //印紙
    }
}
