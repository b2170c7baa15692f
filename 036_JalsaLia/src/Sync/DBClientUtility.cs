/*
 * Wipes the sync state. Every schedule, staff, account and GooglePubDA record is deleted, the
 * shared ID map is cleared, and Session.ini is removed from two locations resolved through
 * SymbolMap.GetEvalString.
 */
using System.IO;
using System.Collections.Generic;
using JalsaLia.DataAccess.UserAccount;
using G2ENV = Legal.G2Bridge.G2ENV;
using JalsaLia.DataAccess.Contact;
using JalsaLia.DataAccess.Calendar;
using JalsaLia.Sync.IDMap;

namespace JalsaLia.Sync
{
    /// <summary>
    /// DBに入っているデータを一掃するのだ。
    /// </summary>
    public class DBClientUtility
    {
        public static void ResetDBContents()
        {
            IScheduleDataAccess scac = new ScheduleDA();
            scac.DeleteAll();

            IStaffDataAccess scfac = new StaffDA();
            scfac.DeleteAll();

            IAccountDataAccess sauac = new AccountDA();
            sauac.DeleteAll();

            IGooglePubDataAccess sgcfac = new GooglePubDA();
            sgcfac.DeleteAll();

            // The map is cleared only after the stores, so a DeleteAll that throws leaves the map
            // and the session files untouched.
            IIDMap map = IDMapUtility.getIDMap();
            map.Clear();

            G2ENV.SymbolMap sm = G2ENV.SymbolMap.Instance;
            
            List<string> sessionIniPathList = new List<string>{
                sm.GetEvalString(@"$(LglOrgFilesDir)Profile\Sync\Session.ini"),
                sm.GetEvalString(@"$(LglDataRootDir)SysConfig\Profile\Sync\Session.ini"),
            };
            foreach (string sessionIniPath in sessionIniPathList)
            {
                // Errors while checking or deleting a file are discarded, so the second path is
                // still tried when the first one fails.
                try
                {
                    if (File.Exists(sessionIniPath))
                    {
                        File.Delete(sessionIniPath);
                    }
                }
                catch { }
            }
        }

    }
}
