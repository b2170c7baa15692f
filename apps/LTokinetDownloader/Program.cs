/*
 * Command-line updater that loads a session file, runs its update requests in order and adds one
 * result per request. Afterwards it either deletes the file, when the session asks for that, or
 * saves the results back into it. A failing request only fills its result's message, so later
 * requests still run. Each result records the feed before and after: the shared feed for a Share
 * target, the local feed otherwise.
 */
using System;
using System.IO;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;

namespace LTokinetDownloader
{
    /// <summary>
    /// リソースダウンローダー: /Action=更新 /SessionFile=ファイル
    /// セッションの要求毎にリソースを更新し、結果をセッションファイルに書き戻す
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string action = GetArgValue(args, "/Action");
            string sessionFile = GetArgValue(args, "/SessionFile");
            // The option name matches in any case, but the action must be exactly 更新; otherwise,
            // or without a session file, the exit code is 1.
            if (action != "更新" || string.IsNullOrEmpty(sessionFile))
            {
                return 1;
            }

            var session = new UpdateRequestSession();
            session.Load(sessionFile);
            foreach (UpdateRequest request in session.Requests)
            {
                session.Results.Add(Update(request));
            }

            if (session.AutoDeleteSessionFile)
            {
                File.Delete(sessionFile);
            }
            else
            {
                session.Save(sessionFile);
            }
            return 0;
        }

        /// <summary>
        /// 一つの要求を実行する。失敗はその理由を結果に残し、次の要求に進む
        /// </summary>
        private static UpdateResult Update(UpdateRequest request)
        {
            var result = new UpdateResult(request);
            try
            {
                ResourceInfo info = ResourceInfo.Create(request.ResourceType);
                result.Before = GetFeed(info, request.UpdateTarget);
                try
                {
                    var engine = new ResourceUpdateEngine(info);
                    // Any target other than Local updates the share, and any other than Share
                    // updates the local copy, so a target that is neither does both, share first.
                    if (request.UpdateTarget != DownloadResourceUpdateTarget.Local)
                    {
                        engine.UpdateShareResouce(request.UpdateMode);
                    }
                    if (request.UpdateTarget != DownloadResourceUpdateTarget.Share)
                    {
                        engine.UpdateLocalResouce(request.UpdateMode);
                    }
                }
                finally
                {
                    // After is read in finally so that it shows the state reached even when an
                    // update throws; that exception then reaches the outer catch and becomes the
                    // message.
                    result.After = GetFeed(info, request.UpdateTarget);
                }
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
            }
            if (result.Before == null) result.Before = new ResourceFeed();
            if (result.After == null) result.After = new ResourceFeed();
            return result;
        }

        private static ResourceFeed GetFeed(ResourceInfo info, DownloadResourceUpdateTarget target)
        {
            return target == DownloadResourceUpdateTarget.Share ? info.ShareFeed : info.LocalFeed;
        }

        private static string GetArgValue(string[] args, string name)
        {
            foreach (string arg in args)
            {
                if (arg.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
                {
                    return arg.Substring(name.Length + 1).Trim('"');
                }
            }
            return null;
        }
    }
}
