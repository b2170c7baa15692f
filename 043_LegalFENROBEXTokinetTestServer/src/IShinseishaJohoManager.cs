/*
 * Manages applicant records keyed by user name.
 */
namespace Legal.FENROBEX.Tokinet.TestServer {
	/// <summary>
	/// Lookups hand out the read-only IShinseishaJoho view, but adding and modifying take the
	/// concrete ShinseishaJoho type.
	/// </summary>
	public interface IShinseishaJohoManager {
		IShinseishaJoho GetShinseishaJoho(string userName);
		string[] RetrieveShinseishaJoho(string userName);
		IShinseishaJoho[] GetAllShinseishaJoho();
		
		void AddNewShinseisha(ShinseishaJoho joho);
		void RemoveShinseisha(string userName);
		void ModifyShinseisha(ShinseishaJoho joho);
	}
}
