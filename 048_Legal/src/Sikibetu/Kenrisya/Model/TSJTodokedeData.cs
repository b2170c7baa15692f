/*
 * Carries a claim form's key pair, the applicant's address, name and birth date, file bookkeeping
 * strings, and the IsCreated and IsSigned flags. GenerateKeyPair fills the keys, and
 * DataSetSikibetuTeikyou copies the person fields onto an ISikibetuKenrisya.
 */
using Legal.Sikibetu.Util.Private;
using Legal.Sikibetu.Kenrisya.Model;

namespace Legal.Sikibetu.Kenrisya.Model
{
	/// <summary>
	/// 届出ファイルの属性情報を格納するクラス
	/// </summary>
	public class TSJTodokedeData
	{
		/// <summary>
		/// 公開鍵
		/// </summary>
		public string PublicKey = string.Empty;
		/// <summary>
		/// 秘密鍵
		/// </summary>
		public string PrivateKey = string.Empty;

		/// <summary>
		/// 申請者住所
		/// </summary>
		public string KeinrisyaJuusyo = string.Empty;
		/// <summary>
		/// 申請者氏名
		/// </summary>
		public string KenrisyaSimei = string.Empty;
		/// <summary>
		/// 申請者生年月日
		/// </summary>
		public string KenrisyaBirthDate = string.Empty;

		public string ExtCreateDate = string.Empty;
		public string SignedDate = string.Empty;
		public string ExtFile = string.Empty;
		public string ModDate = string.Empty;

		/// <summary>
		/// 鍵情報を生成する
		/// </summary>
		/// <param name="passphrase"></param>
		public void GenerateKeyPair(string passphrase)
		{

			FenrobexUtil.KeyPair kp = FenrobexUtil.Instance.GenerateKeyPair(passphrase);

			// A null result from FenrobexUtil clears both keys, so a failed call never leaves keys
			// from an earlier one.
			if (kp != null)
			{
				this.PublicKey = kp.PublicKey;
				this.PrivateKey = kp.PrivateKey;
			}
			else
			{
				this.PublicKey = string.Empty;
				this.PrivateKey = string.Empty;
			}
		}

		/// <summary>
		/// 権利者情報を設定する
		/// </summary>
		/// <param name="sk"></param>
		public void DataSetSikibetuTeikyou(ISikibetuKenrisya sk)
		{
			sk.KeinrisyaJuusyo = this.KeinrisyaJuusyo;
			sk.KenrisyaBirthDate = this.KenrisyaBirthDate;
			sk.KenrisyaSimei = this.KenrisyaSimei;
		}

		/// <summary>
		/// TSJKenrisyaRequestCtx.CreateResultSession reads IsCreated, and ExportTodokedeInfo.Load
		/// turns IsSigned into flag "1" or "0".
		/// </summary>
		public bool IsCreated = false;
		public bool IsSigned = false;
	}
}
