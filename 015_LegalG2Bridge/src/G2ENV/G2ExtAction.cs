/*
 * Passes an action request to the G2 window through a small INI-style file plus a WM_COPYDATA
 * message. The constructor creates an empty file with a random name in the external-action folder
 * and writes the action type into its ExtAction section; SetInfo adds further keys. DoAction sends
 * the file name to the window and, if the window accepts it, reads back the processing key written
 * under "Status". The file is the only channel for parameters and results, so every SetInfo call
 * must come before DoAction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Legal.G2Bridge.G2ENV
{
    /// <summary>
    /// 外部アクションデータのファイルを操作するクラス
    /// </summary>
    internal class G2ExtAction
    {
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public Int32 cbData;
            public IntPtr lpData;
        }

        private const int WM_COPYDATA = 0x004A;
        private static string INFO_SECTION = "ExtAction";

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each instance gets its own file
        /// and concurrent actions don't share one.
        /// </summary>
        private string _fileName = Guid.NewGuid().ToString("N");
        private ExtActionType _actionType;
        private IntPtr _hWnd;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="actionType">アクションの種類</param>
        /// <param name="hWnd">G2ウインドウのハンドル</param>
        public G2ExtAction(ExtActionType actionType, IntPtr hWnd)
        {
            _actionType = actionType;
            _hWnd = hWnd;

            if (!Directory.Exists(G2ConnectionPath.ExternalActionInfoDirPath))
            {
                Directory.CreateDirectory(G2ConnectionPath.ExternalActionInfoDirPath);
            }

            // Deleting and recreating leaves the file empty before the Action key is written, so
            // no stale keys from a file of the same name can be read back.
            if (File.Exists(InfoFilePath))
            {
                File.Delete(InfoFilePath);
            }
            using (Stream s = File.Create(InfoFilePath))
            {
            }

            ProfileUtil.WriteProfile(InfoFilePath, INFO_SECTION, "Action", _actionType.ToString());
        }

        private string InfoFilePath
        {
            get
            {
                string filePath = Path.Combine(G2ConnectionPath.ExternalActionInfoDirPath, _fileName);
                return filePath;
            }
        }

        public void SetInfo(string name, string value)
        {
            ProfileUtil.WriteProfile(InfoFilePath, INFO_SECTION, name, value);
        }

        public void SetInfo(Dictionary<string, string> nv)
        {
            foreach (var key in nv.Keys)
            {
                this.SetInfo(key, nv[key]);
            }
        }

        public void GetInfo(Dictionary<string, string> nv)
        {
            ProfileUtil.LoadProfile(InfoFilePath, INFO_SECTION, nv);
        }

        public string GetInfo(string name)
        {
            // The case-insensitive comparer lets "status" and "Status" find the same key; a
            // missing key yields an empty string rather than an exception.
            Dictionary<string, string> nv = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            this.GetInfo(nv);
            if (nv.ContainsKey(name))
            {
                return nv[name];
            }
            return string.Empty;
        }

        /// <summary>
        /// アクションを開始する
        /// </summary>
        /// <returns>G2側で採番される処理キー</returns>
        public Int64 DoAction()
        {
            Int64 key = -1;
            try
            {
                // SendMessage returns only after the target window has handled the message, so any
                // Status value the window writes is already in the file when it is read here.
                if (SendData(_hWnd, _fileName, 1001))
                {
                    // A missing or non-numeric Status makes Int64.Parse throw, and the catch
                    // leaves the result at -1, the same value returned when the window rejects the
                    // message.
                    key = Int64.Parse(this.GetInfo("Status"));
                }
            }
            catch
            {
            }
            return key;
        }

        private static bool SendData(IntPtr hWnd, string sendData, int dataType)
        {
            // マーシャル用領域
            COPYDATASTRUCT para = new COPYDATASTRUCT();
            para.lpData = IntPtr.Zero;
            IntPtr pPara = IntPtr.Zero;

            // データ送信
            try
            {
                // 送信するデータをマーシャル
                para.dwData = new IntPtr(dataType);				// データ種別
                sendData = sendData + '\0';					// 文末の'\0' ... LegalApplicationが受信する時に'\0'のハードコードで受信してい る模様。
                para.cbData = sendData.Length + 1;		// 文字列のバイト数の取得
                para.lpData = Marshal.AllocCoTaskMem(sendData.Length); // cbData/2で文字数がわかるとも言えるが。
                para.lpData = Marshal.StringToCoTaskMemAnsi(sendData);

                pPara = Marshal.AllocCoTaskMem(Marshal.SizeOf(para));
                Marshal.StructureToPtr(para, pPara, true);

                // Windowsにメッセージ送信
                IntPtr rpara = SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, pPara);
                return (rpara.ToInt32() != 0 ? true : false);
            }
            catch
            {
                return false;
            }
            finally
            {
                // 確保したデータ領域の開放(マーシャル時のUnicodeへの変換でも領域確保している模様)
                if (para.lpData != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(para.lpData);
                }
                if (pPara != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pPara);
                }
            }
        }
    }
}
