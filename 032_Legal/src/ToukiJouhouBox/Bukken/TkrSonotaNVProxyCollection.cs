/*
 * Builds the ordered list of name/value rows for a registry record. Plain entries are appended
 * unless they are null or disabled, and duplicates are allowed. A joint-security link or a
 * rank-change list first removes the first row whose trimmed name equals its fixed name, then
 * appends its own row at the end. Adding either one again therefore replaces the earlier row
 * rather than duplicating it.
 */
using System;
using System.Collections.Generic;

namespace Legal.ToukiJouhouBox.Bukken {
	public class TkrSonotaNVProxyCollection : IEnumerable<TkrSonotaNVProxy> {
		private List<TkrSonotaNVProxy> _items = new List<TkrSonotaNVProxy>();

		public int Count {
			get { return _items.Count; }
		}
		public TkrSonotaNVProxy this[int index] {
			get { return _items[index]; }
		}
		public TkrSonotaNVProxy AddSonotaNV( TkrSonotaNV item ) {
			if (item == null || item.IsDisable) return null;
			TkrSonotaNVProxy newItem = new TkrSonotaNVProxy( item );
			_items.Add( newItem );
			return newItem;
		}
		public TkrSonotaNVProxy AddKyoutanLink( TkrKyoutanLink item ) {
			if (item == null) return null;
			// The literal equals TkrSonotaNVProxy.KYOUTAN_NAME. A plain entry that happens to
			// carry this name would be removed here too.
			TkrSonotaNVProxy oldItem = FindBy( "共同担保" );
			if (oldItem != null)
				_items.Remove( oldItem );

			TkrSonotaNVProxy newItem = new TkrSonotaNVProxy( item );
			_items.Add( newItem );
			return newItem;
		}
		public TkrSonotaNVProxy AddJunniHenkouList( TkrJunniHenkouList item ) {
			if (item == null) return null;
			TkrSonotaNVProxy oldItem = FindBy( "順位変更" );
			if (oldItem != null)
				_items.Remove( oldItem );

			TkrSonotaNVProxy newItem = new TkrSonotaNVProxy( item );
			_items.Add( newItem );
			return newItem;
		}
		/// <summary>
		/// Both sides are trimmed before an ordinal comparison, so " 順位変更" matches "順位変更". A null
		/// or empty name returns null.
		/// </summary>
		private TkrSonotaNVProxy FindBy( string name ) {
			if (!string.IsNullOrEmpty( name )) {
				foreach (TkrSonotaNVProxy p in _items) {
					if (name.Trim().Equals( p.Name.Trim() )) {
						return p;
					}
				}
			}
			return null;
		}
		#region IEnumerable<TkrSonotaNVProxy> メンバ

		public IEnumerator<TkrSonotaNVProxy> GetEnumerator() {
			return _items.GetEnumerator();
		}

		#endregion

		#region IEnumerable メンバ
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		#endregion
	}
}
