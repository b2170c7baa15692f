/*
 * Runs the application-data creator on the value of the first /SessionFile= argument (name in any
 * case, quotes stripped) after initialising the resource manager, returning 0; with no such
 * argument it returns 1.
 */
using System;
using Legal.G2Bridge.LTokinetShinseiCreator;
using Legal.G2Bridge.Tokinet.DataModel;

namespace LTokinetShinseiCreator
{
    /// <summary>
    /// 申請データ作成: /SessionFile=ファイル
    /// セッションの申請データから申請フォルダを作成・検証し、結果をセッションファイルに書き戻す
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            const string key = "/SessionFile=";
            foreach (var arg in args)
            {
                if (arg.StartsWith(key, StringComparison.OrdinalIgnoreCase))
                {
                    G2TokinetResourceManager.Init();
                    new G2ShinseiAnkenCreator().Run(arg.Substring(key.Length).Trim('"'));
                    return 0;
                }
            }
            return 1;
        }
    }
}
