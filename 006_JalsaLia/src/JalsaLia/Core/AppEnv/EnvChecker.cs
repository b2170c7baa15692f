/*
 * Decides from HKEY_LOCAL_MACHINE whether a given .NET Framework setup is present at a minimum
 * service pack level. IsDotnetInstalled picks a registry path from the DotnetType and requires the
 * Install value to read "1". For Dotnet45 it also requires a non-empty Release value. When a
 * service pack is demanded, it then compares the SP value; EnvUpdater.CheckEnv calls it once per
 * manifest entry.
 */
using Microsoft.Win32;

namespace JalsaLia.Core.AppEnv
{
    /// <summary>
    /// 環境チェック用クラス
    /// </summary>
    public class EnvChecker
    {
        const string RegPath_Dotnet35 = @"Software\Microsoft\NET Framework Setup\NDP\v3.5";
        const string RegPath_Dotnet40_Full = @"Software\Microsoft\NET Framework Setup\NDP\v4\Full";
        const string RegPath_Dotnet40_Client = @"Software\Microsoft\NET Framework Setup\NDP\v4\Client";
        const string RegPath_Dotnet45 = @"Software\Microsoft\NET Framework Setup\NDP\v4\Full";
        const string RegKey_Install = "Install";
        const string RegKey_SP = "SP";
        const string RegKey_Release = "Release";

        /// <summary>
        /// .NET Framework2.0以上のインストール済みバージョンのチェックを行う
        /// </summary>
        /// <param name="sp">SP</param>
        /// <returns>true=インストール済み/false=未インストール</returns>
        public static bool IsDotnetInstalled(DotnetType dotnetType, int sp)
        {
            // チェック対象のレジストリパス設定
            string regPath = string.Empty;
            // Any type not matched below, including Dotnet35, falls through to the v3.5 key.
            if (dotnetType == DotnetType.Dotnet40Client)
            {
                regPath = RegPath_Dotnet40_Client;
            }
            else if (dotnetType == DotnetType.Dotnet40Full)
            {
                regPath = RegPath_Dotnet40_Full;
            }
            else if (dotnetType == DotnetType.Dotnet45)
            {
                // Dotnet45 shares the v4 Full key with Dotnet40Full; only the Release check below
                // tells them apart.
                regPath = RegPath_Dotnet40_Full;
            }
            else
            {
                regPath = RegPath_Dotnet35;
            }

            // OpenSubKey returns null when the key is absent, which counts as not installed; the
            // using block releases the key handle on every return path.
            using (RegistryKey dotnetReg = Registry.LocalMachine.OpenSubKey(regPath))
            {
                if (dotnetReg == null)
                {
                    return false;
                }

                // GetValue falls back to an empty string when the value is missing, and a DWORD of
                // 1 becomes "1" through ToString.
                string installIsOk = dotnetReg.GetValue(RegKey_Install, "").ToString();
                if (string.IsNullOrEmpty(installIsOk) || installIsOk != "1")
                {
                    return false;
                }

                if (dotnetType == DotnetType.Dotnet45)
                {
                    string act45Ver = dotnetReg.GetValue(RegKey_Release, "").ToString();
                    if (string.IsNullOrEmpty(act45Ver))
                    {
                        return false;
                    }
                }

                if (sp <= 0)
                {
                    // SP指定なし
                    return true;
                }

                // Example with sp=1: SP=2 returns true and SP=0 returns false. A missing SP gives
                // an empty string, int.Parse throws on it, and the catch leads to false.
                string actSp = dotnetReg.GetValue(RegKey_SP, "").ToString();
                try
                {
                    int intActSp = int.Parse(actSp);
                    if (sp <= intActSp)
                    {
                        return true;
                    }
                }
                catch
                {
                    // エラーのときは未インストールとする
                }
            }

            return false;
        }
        
    }
}
