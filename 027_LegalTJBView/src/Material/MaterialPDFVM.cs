/*
 * View model for PDF material that adds a bookmark number, which stays -1 until something assigns
 * it.
 */
using JalsaLia.UI.Core.Util;
using Ltkb = Legal.ToukiJouhouBox;

namespace Legal.TJBView.Material
{
	/// <summary>
	/// PDFデータのビューモデル
	/// </summary>
	public class MaterialPDFVM : MaterialVM
	{
		#region Constructor
		public MaterialPDFVM(Ltkb.ToukiJouhouBox box)
			: base(box)
		{
			BookMarkNumber = -1;
		}
		#endregion

		#region Property
		/// <summary>
		/// ブックマーク番号
		/// </summary>
		public int BookMarkNumber { get; set; }

		#endregion
	}
}
