/*
 * Holds one export request read from a session file, and fills in the subject (Kemmei) when the
 * request did not supply one.
 */
namespace Legal.Tokinet.Exchanger.DataModel
{
    public class AnkenSessionItem
    {
        public string AnkenFolder { get; set; }
        public string GenerateCategory { get; set; }
        public string CategoryID { get; set; }
        public string AnkenMei { get; set; }
        public string Kemmei { get; set; }
        public void GenerateKemmei()
        {
            // Only an empty Kemmei is replaced; for example, AnkenMei "A" with CategoryID "5"
            // gives "A_L5".
            if (string.IsNullOrEmpty(Kemmei))
            {
                //識別IDメタデータの設定がない場合は件名には簡単な処理で付加する形で
                Kemmei = AnkenMei + "_L" + CategoryID;
            }
        }
    }
}
