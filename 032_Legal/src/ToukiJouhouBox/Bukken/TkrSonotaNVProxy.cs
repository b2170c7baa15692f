/*
 * Presents one name/value row backed by exactly one of three sources, picked by the constructor: a
 * plain entry, a joint-security link or a rank-change list. Both properties check the link first,
 * then the rank-change list, then the entry.
 */
namespace Legal.ToukiJouhouBox.Bukken {
	public class TkrSonotaNVProxy {
		public const string KYOUTAN_NAME = "共同担保";
		public const string JUNNIHENKOU_NAME = "順位変更";
		private TkrSonotaNV _entity;
		private TkrKyoutanLink _kyoutan;
		private TkrJunniHenkouList _junni;

		internal TkrSonotaNVProxy( TkrSonotaNV sonota ) {
			_entity = sonota;
		}
		internal TkrSonotaNVProxy( TkrKyoutanLink kyoutan ) {
			_kyoutan = kyoutan;
		}
		internal TkrSonotaNVProxy( TkrJunniHenkouList junni ) {
			_junni = junni;
		}
		
		public string Name {
			get {
				// The link and rank-change rows always report the fixed constant names, whatever
				// their source holds.
				if (_kyoutan != null) return KYOUTAN_NAME;
				if (_junni != null) return JUNNIHENKOU_NAME;
				if (_entity != null) return _entity.Name;
				return string.Empty;
			}
			// Names of link and rank-change rows cannot be changed, so writes to them are ignored.
			set {
				if (_kyoutan != null) return;
				if (_junni != null) return;
				if (_entity != null)
					_entity.Name = value;
			}
		}
		public string Value {
			get {
				if (_kyoutan != null) return _kyoutan.Kigou;
				if (_junni != null) return _junni.GetDisplayString();
				if (_entity != null) return _entity.Value;
				return string.Empty;
			}
			// Writes reach only the link's Kigou or the plain entry's Value. A rank-change row
			// ignores them, since its value is built by GetDisplayString.
			set {
				if (_kyoutan != null) {
					_kyoutan.Kigou = value;
					return;
				}
				if (_junni != null)
					return;
				if (_entity != null)
					_entity.Value = value;
			}
		}
	}
}
