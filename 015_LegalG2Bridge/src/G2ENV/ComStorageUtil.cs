/*
 * Runs a helper executable, expected in the same folder as this assembly, to pull data out of a
 * storage file and write it to disk. There are two modes: "/copy" extracts one entry and "/stgout"
 * extracts everything. It also builds unique scratch paths under the temp folder to receive that
 * output. A caller gets a path from CreateWorkPath, passes it as the destination, and then checks
 * for the file, because ExecFMS blocks until the helper exits.
 */
using Legal.G2Bridge.G2ENV;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Legal.G2Bridge.G2ENV
{
    public static class ComStorageUtil
    {
        public static void ExportFile(string srcPath, string dstPath)
        {
            // Each path is wrapped in double quotes so that spaces inside a path do not split it
            // into separate helper arguments.
            string Arguments = "/copy \"" + srcPath + "\" \"" + dstPath + "\"";
            ExecFMS(Arguments);            
        }


        public static void ExportAll(string srcPath, string dstPath)
        {
            string Arguments = "/stgout \"" + srcPath + "\" \"" + dstPath + "\"";
            ExecFMS(Arguments);
        }

        private static string GetLglFMSPath()
        {
            Assembly Assm = Assembly.GetExecutingAssembly();
            // The helper is resolved relative to the loaded assembly's location, so it has to be
            // deployed beside this DLL.
            string FMSPath = Path.Combine(Path.GetDirectoryName(Assm.Location), "LglFMSW.exe");
            return FMSPath;
        }

        private static void ExecFMS(string arguments)
        {
            using (Process process = new Process())
            {

                process.StartInfo.FileName = GetLglFMSPath();
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.Arguments = arguments;
                process.Start();
                // The call waits for the helper to exit so the output file is complete on return;
                // the exit code is never read, so a failed extraction only shows as a missing
                // destination file.
                process.WaitForExit();
                process.Close();
            }
        }

        private static string GetWorkFolder()
        {
            string Path3 = Path.Combine(Path.GetTempPath(), "Legal\\G2Bridge\\TSG");
            if (!Directory.Exists(Path3))
            {
                Directory.CreateDirectory(Path3);
            }
            return Path3;
        }

        /// <summary>
        /// Returns a path only and creates no file; the "N" format gives 32 hex digits without
        /// hyphens, so each call yields a fresh name inside the work folder.
        /// </summary>
        public static string CreateWorkPath()
        {
            string Path1 = GetWorkFolder();
            string FilePath = Path.Combine(Path1, Guid.NewGuid().ToString("N"));
            return FilePath;
        }
    }
}
