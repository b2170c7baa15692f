/*
 * Starts a file or program through the shell. It first moves the current directory to the user's
 * Personal folder if that directory no longer exists.
 */
using System;
using System.IO;

namespace JalsaLia.NAuth.UI.Util
{
    public static class ProcessUtil
    {
        public static void ExecuteApp(string fileName)
        {
            string cd = string.Empty;
            // Errors here are swallowed, so the start below still runs.
            try
            {
                cd = Directory.GetCurrentDirectory();
                if (!Directory.Exists(cd))
                {
                    Directory.SetCurrentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                }
            }
            catch { }
            System.Diagnostics.Process.Start(fileName);
        }
    }
}
