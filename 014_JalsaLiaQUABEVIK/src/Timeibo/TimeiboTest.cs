/*
 * Reads a database path from the TimeiDbPath profile in Tool\Tools.ini, opens that Jet database
 * and reads the TIM value of the first Timeibo row whose TC1 is 1. The method returns nothing, so
 * the value goes no further.
 */
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database.Provider;
using JalsaLia.Util;
using System.Windows;
using JalsaLia.Database;
using Legal.G2Bridge.G2Storage.Provider;

namespace JalsaLia.QUABEVIK.Timeibo
{
    
    public class TimeiboTest
    {

        public void TestSystemDB()
        {
            IKVBag dbInfo = StorageSetting.LoadProfile(@"Tool\Tools.ini", "TimeiDbPath");
            //データパス

            string DbPath = dbInfo["DbPath"];
            // mdbパス
            
            //DBの設定
            JetConnectCtx config = new JetConnectCtx();
            config.MdbFileName = DbPath;

            // The nested using blocks dispose the reader before the provider, so the query result
            // is closed before the connection it belongs to.
            using (IDBProvider provider = new JetDBProvider(config,null)) //最後nullはSchemaRepository
            {

                //データを取得
                using (IDBRecordReader reader = provider.ExecuteQuery("select * from Timeibo where TC1=1"))
                {
                    // Only the first record is read; when no row has TC1 = 1, IsEnd is already
                    // true and no field is read.
                    if (reader.IsEnd == false)
                    {
                        IKVBag content = reader.GetContent();//Timeiboテーブルのレコードセットが取れている
                        string tim = content["TIM"];
                    }
                }
            }
        

        return;
            
        }
    }
}
