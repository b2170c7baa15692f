using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer {
	//#####################################
	//# 外部（内部）クラス
	//#####################################
	/** Tokinet Server Model クラス
	 * WCF 通信のサービスホストを準備し、ユーザ編集で取り扱うサーバオブジェクト（受送信サーバ）を開始する
	 */
	internal class TokinetServerModel : IModelComponent, ITokinetWServer {
		public TokinetServerModel() { }
		/// <summary>
		/// Requests whose User-Agent differs from this string are rejected by the check behavior,
		/// so every test client must send exactly this value.
		/// </summary>
		private const string USER_AGENT_VAL = "pasoypmuutB31Gwf6";	// HTTP User-Agent チェックに利用するユーザエージェント文字列（条件文字列）

		//#####################################
		//# EndpointBehavior 用フィールド
		//#####################################

		/// <summary>
		/// 通信プロトコルに、送信者チェック HTTP User-Agent チェック用行動
		/// </summary>
		private HttpUserAgentCheckEndpointBehavior _uaCheckBehavior = new HttpUserAgentCheckEndpointBehavior(USER_AGENT_VAL);
		/// <summary>
		/// 通信プロトコルに、 http_session の付与・チェック用行動
		/// </summary>
		private SessionCookieEndpointBehavior _cookieBehavior = new SessionCookieEndpointBehavior();


		//#####################################
		//# サーバ管理
		//#####################################
		/// <summary>
		/// このサーバが管理している通信エンドポイント
		/// </summary>
		private List<ServiceHost> _services = new List<ServiceHost>();

		/// <summary>
		/// ServiceEndpoint に共通設定を適用する
		/// </summary>
		/// <param name="svh">付与先の ServiceHost</param>
		private void SetEndpointBehaviors(ServiceHost svh) {
			// Behaviors are added per endpoint, so this must run before Open; endpoints added to
			// the host after this call get no User-Agent or cookie check.
			foreach (ServiceEndpoint e in svh.Description.Endpoints) {
				// The same behavior instances are shared by every endpoint of every host started
				// here.
				e.Behaviors.Add(_uaCheckBehavior);
				e.Behaviors.Add(_cookieBehavior);
			}
		}
		/// <summary>
		/// サービスホストを開始始し、このサーバの管理対象にする
		/// </summary>
		/// <param name="host">開始するサービスホスト</param>
		private void StartService(ServiceHost host) {
			SetEndpointBehaviors(host);

			// A host is recorded only after Open succeeds, so a host that fails to open is never
			// closed by Shutdown.
			host.Open();
			_services.Add(host);
		}

		/// <summary>
		/// サーバを開始する。
		/// ユーザがコジ製作するWCF実装・サーバ用オブジェクトに置き換える場合は、ここに追加・削除を行う。
		/// </summary>
		void IModelComponent.Startup() {
			//#####################################
			//# 回収系
			//#####################################
			StartService(new ServiceHost(typeof(ShinseiAnkenUketsukeServiceImpl)));
			// Hosts start in this order; if one throws, the earlier ones stay open and tracked
			// while the later ones are never created.
			StartService(new ServiceHost(typeof(ShinseiAnkenJokyoShokaiServiceImpl)));

			//#####################################
			//# 通信系
			//#####################################
			StartService(new ServiceHost(typeof(ShinseiKyotsuServiceImpl)));
			StartService(new ServiceHost(typeof(CharsetManagerServiceImpl)));
		}
		/// <summary>
		/// サーバを終了する
		/// 現状は、 Startup で追加したサーバインスタンスを閉じることのみ
		/// </summary>
		void IModelComponent.Shutdown() {
			// Close on a faulted host throws, which stops the loop and leaves the rest open and
			// the list uncleared.
			foreach (ServiceHost e in _services) {
				e.Close();
			}
			// Clearing lets Startup run again without closing stale hosts twice.
			_services.Clear();
		}

		//#####################################
		//# ITokinetWServer の実装
		//#####################################
		/// <summary>
		/// WSサーバでメッセージを受信した場合に発生する event
		/// </summary>
		public event EventHandler<WSReceivedMsgEventArgs> ReceiveMsg;

		/// <summary>
		/// メッセージ受信の際に呼ぶ
		/// </summary>
		/// <param name="e">メッセージの内容情報が設定された引数</param>
		public void OnReceiveMsg(WSReceivedMsgEventArgs e) {
			// Copying to a local keeps an unsubscribe on another thread from leaving a null
			// delegate between the check and the call.
			EventHandler<WSReceivedMsgEventArgs> handler = ReceiveMsg;
			if (handler != null) handler(this, e);
		}
	}
}
