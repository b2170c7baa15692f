/*
 * Start-and-stop contract; TokinetServerModel opens WCF service hosts in Startup and closes them
 * in Shutdown.
 */
namespace Legal.FENROBEX.Tokinet.TestServer {
	//#####################################
	//# インターフェース
	//#####################################
	internal interface IModelComponent {
		void Startup();
		void Shutdown();
	}
}
