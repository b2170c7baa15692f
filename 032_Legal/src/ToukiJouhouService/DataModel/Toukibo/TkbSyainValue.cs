
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
	/// <summary>
	/// 社員欄値クラス（商業登記簿）
	/// </summary>
	public class TkbSyainValue : TkbSyougyouPersonValue
	{
		#region internal メソッド

		/// <summary>コンストレクタ</summary>
		/// <param name="tkItem">有効な登記事項行</param>
		internal TkbSyainValue(TkbSyougyouToukiLine tkItem) : base(tkItem)
		{
		}

		#endregion


		#region Pirvate 変数


		#endregion


		#region public メソッド

		#endregion


		#region internal メソッド

		#endregion


		#region Private メソッド

		#endregion

	}
}
