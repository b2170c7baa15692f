/*
 * Exception carrying the user name that was not found; the message is formatted from that name,
 * and UserName returns it unchanged.
 */
using System;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// 設定情報が見つからない場合の例外通知用クラス
    /// </summary>
    public class ToukiJouhouUserNotFoundException: Exception
    {
        private string _userName;

        public ToukiJouhouUserNotFoundException(string userName)
            : base(string.Format("利用者({0})の情報は登録されていません", userName)) {
            _userName = userName;
        }

        public string UserName {
            get { return _userName; }
        }
    }
}
