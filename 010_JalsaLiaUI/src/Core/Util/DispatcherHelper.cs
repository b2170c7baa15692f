using System.Windows.Threading;

namespace JalsaLia.UI.Core.Util
{
    /// <summary>
    /// ディスパッチャに溜まっている処理を実行させるヘルパークラス
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>
        /// 現在のディスパッチャのキューにある処理を、描画と入力を含めてすべて実行させてから戻る
        /// </summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // Background is below Render and Input, so this callback runs after the work queued
            // ahead of it and then ends the nested loop.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        private static object ExitFrame(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
    }
}
