/*
 * Returns the next id string for an object name; when none comes back, it seeds the counter with
 * "1" and asks again.
 */
using Legal.G2Bridge.G2Storage.G2Serv;

namespace JalsaLia.QUABEVIK {
    public class IDServUtil {

        public static string GetNextIDStr(string objName) {
            var str = G2IdServ.Instance.GetNextIDStr(objName);

            if (string.IsNullOrEmpty(str)) {
                G2IdServ.Instance.SetIDStr(objName, "1");
                str = G2IdServ.Instance.GetNextIDStr(objName);
            }

            return str;
        }
    }
}
