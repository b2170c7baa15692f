/*
 * View model for a registration box that adds roster data read lazily from Meibo.xml in the box's
 * root directory. Everything else comes from the shared base view model.
 */
using System.IO;
using System.Xml.Linq;
using JalsaLia.UI.Core.Util;
using Ltkb = Legal.ToukiJouhouBox;

namespace Legal.TJBView.Syougyou
{
	/// <summary>
	/// 商業登記情報BOXのビューモデル
	/// </summary>
	public class SyougyouBoxVM : ToukiJouhouBoxBaseVM
	{
		#region Field
		MeiboDataVM _meiboData;
		#endregion

		#region Constructor
		public SyougyouBoxVM(Ltkb.ToukiJouhouBox box)
			: base(box)
		{
		}
		#endregion

		#region Property
		/// <summary>
		/// 名簿番号の情報
		/// </summary>
		public MeiboDataVM MeiboData
		{
			get
			{
				if (_meiboData == null)
				{
					_meiboData = new MeiboDataVM();
					// The object is created before the read, so a failed load is never retried and
					// keeps whichever fields were set before the failure. Toukisyo and MeiboType
					// are never filled here.
					try
					{
						string path = Path.Combine(_box.RootDirectry, "Meibo.xml");
                        XElement root = XElement.Load(path);
                        XElement meiboItem = root.Element("meiboitem");
                        _meiboData.Syougou = meiboItem.Element("name").Value;
                        _meiboData.Honten = meiboItem.Element("add_y").Value;
					}
					catch { }
				}
				return _meiboData;
			}
		}
		#endregion

	}
}
