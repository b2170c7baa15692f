/*
 * Connects to a UNC path with given credentials. The constructor stores the path, user and
 * password, and Connect passes them to WNetAddConnection2 as a disk resource with no local name.
 * Connect returns the Win32 result code instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace Legal.G2Bridge.Patch.Net
{
    /// <summary>
    /// ユーザー名とパスワードを指定してネットワークパス（UNC）に接続する（mpr.dll WNetAddConnection2）。
    /// </summary>
    public class NetConnect
    {
        /// <summary>成功</summary>
        public const int NO_ERROR = 0;

        /// <summary>同じサーバーに別の資格情報で接続済み</summary>
        public const int ERROR_SESSION_CREDENTIAL_CONFLICT = 1219;

        private const int RESOURCETYPE_DISK = 0x00000001;

        /// <summary>
        /// This is a class rather than a struct so that it is marshaled as the pointer the API
        /// takes. The sequential Unicode layout matches the wide-character NETRESOURCE that
        /// CharSet.Unicode selects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NETRESOURCE
        {
            public int dwScope = 0;
            public int dwType = 0;
            public int dwDisplayType = 0;
            public int dwUsage = 0;
            public string lpLocalName = null;
            public string lpRemoteName = null;
            public string lpComment = null;
            public string lpProvider = null;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NETRESOURCE lpNetResource, string lpPassword, string lpUsername, int dwFlags);

        private readonly string _remotePath;
        private readonly string _user;
        private readonly string _password;

        public NetConnect(string remotePath, string user, string password)
        {
            _remotePath = remotePath;
            _user = user;
            _password = password;
        }

        /// <summary>
        /// 接続する。
        /// </summary>
        /// <returns>WNetAddConnection2 の戻り値（NO_ERROR で成功）</returns>
        public int Connect()
        {
            NETRESOURCE resource = new NETRESOURCE();
            resource.dwType = RESOURCETYPE_DISK;
            resource.lpRemoteName = _remotePath;
            // The native parameter order puts the password before the user name. Flags 0 request
            // no special connection options.
            return WNetAddConnection2(resource, _password, _user, 0);
        }
    }
}
