/*
 * Read-only view of an applicant's login user name, password, and own name in kanji and kana.
 */
namespace Legal.FENROBEX.Tokinet.TestServer {
	public interface IShinseishaJoho {
		/// <summary>ユーザ名</summary>
		string UserName { get; }

		/// <summary>暗証</summary>
		string Password { get; }

		/// <summary>申請者本人の氏名(漢字)</summary>
		string Shimei { get; }
		/// <summary>申請者本人の氏名(カナ)</summary>
		string ShimeiKana { get; }

		/// <summary>
		/// Returns the concrete ShinseishaJoho type behind this read-only view.
		/// </summary>
		ShinseishaJoho MakeCloneValue();
	}
}
