/*
 * Two update event codes, StartUpdate as 100 and Finished as 200.
 */
namespace Legal.Guardian.AppUpdate
{
    /// <summary>AppUpdateEventType値を表します。</summary>
    public enum AppUpdateEventType
    {
        StartUpdate = 100,
        Finished = 200
    }
}
