/*
 * Passes received web-service message details to ReceiveMsg subscribers by way of OnReceiveMsg.
 */
using System;

namespace Legal.FENROBEX.Tokinet.TestServer {
	/// <summary>
	/// TokinetServerModel raises ReceiveMsg only when a handler is attached.
	/// </summary>
	public interface ITokinetWServer {
		/// <summary>WSサーバでメッセージを受信した場合に発生する event</summary>
		event EventHandler<WSReceivedMsgEventArgs> ReceiveMsg;

		/// <summary>メッセージ受信の際に呼ぶ</summary>
		/// <param name="e">メッセージの内容情報が設定された引数</param>
		void OnReceiveMsg(WSReceivedMsgEventArgs e);
	}
}
