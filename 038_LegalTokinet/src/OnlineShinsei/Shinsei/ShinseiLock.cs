using System.IO;

namespace Legal.Tokinet.OnlineShinsei.Shinsei
{
    /// <summary>
    /// 申請ロック（データフォルダ\Lock\申請ID.lock）
    /// </summary>
    public class ShinseiLock
    {
        private string _lockFolder;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataFolder">データフォルダ</param>
        public ShinseiLock(string dataFolder)
        {
            this._lockFolder = Path.Combine(dataFolder, "Lock");
        }

        /// <summary>
        /// 申請をロックします。取得できたかは IsLocked で判断します。
        /// </summary>
        /// <param name="id">申請ID</param>
        public OLShinseiLock GetLockShinsei(string id)
        {
            Directory.CreateDirectory(this._lockFolder);
            return new OLShinseiLock(Path.Combine(this._lockFolder, id + ".lock"));
        }
    }
}
