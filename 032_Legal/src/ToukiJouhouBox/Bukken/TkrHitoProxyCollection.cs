/*
 * Keeps wrappers for TkrHito items in the order they were added, and they can only be created
 * through AddHito. The collection can look up the first holder by name, drop holders flagged
 * IsDisable, and total every holder's share through the legal fraction calculator. Enumeration
 * hands out the inner list's own enumerator, so the collection must not be changed while it is
 * being enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.ToukiJouhouBox.Bukken {
	public class TkrHitoProxyCollection : IEnumerable<TkrHitoProxy> {
		private List<TkrHitoProxy> _items = new List<TkrHitoProxy>();

		public int Count {
			get { return _items.Count; }
		}

		public TkrHitoProxy this[int index] {
			get { return _items[index]; }
		}
		/// <summary>
		/// A null item adds nothing and returns null. Otherwise every call appends a fresh wrapper,
		/// so adding the same TkrHito twice gives two entries.
		/// </summary>
		public TkrHitoProxy AddHito( TkrHito item ) {
			if (item == null) return null;
			TkrHitoProxy newItem = new TkrHitoProxy( item );
			_items.Add( newItem );
			return newItem;
		}
		public void Remove( TkrHitoProxy item ) {
			if (_items.Contains( item )) {
				_items.Remove( item );
			}
		}
		
		/// <summary>
		/// The calculator is reset and then fed each holder's share. An empty share counts as "1",
		/// so two holders with no share are summed as 1 + 1. If the calculator reports an error,
		/// the result stays "0".
		/// </summary>
		public string SumMochibun() {
			Legal.ToukiJouhouBox.Bukken.Fraction.ILegalFractionCalculator calc = Legal.ToukiJouhouBox.Bukken.Fraction.LegalFractionCalculator.CreateInstance();
			calc.reset();

			string result = "0";
			string mochibun;
			//1人は分母分子が異なる文字列で、分数を構成するのに不具合が出る場合がある
			foreach (TkrHitoProxy p in this._items) {
				mochibun = p.Mochibun;
				if (string.IsNullOrEmpty( mochibun )) {
					calc.plusStr( "1" );
				} else {
					calc.plusStr( mochibun );
				}
			}
			if (!calc.isError()) {
				result = calc.getCurValueStr( true );
			}
			return result;
		}
		/// <summary>
		/// A null or empty name returns null without scanning. Otherwise the first holder in
		/// insertion order that passes IsMatchShimei is returned.
		/// </summary>
		public TkrHitoProxy SearchHitoTN( string name ) {

			if (!string.IsNullOrEmpty( name )) {
				foreach (TkrHitoProxy hp in _items) {
					if (hp.IsMatchShimei( name )) {
						return hp;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Disabled holders are gathered first and removed afterwards, because removing from _items
		/// inside the first foreach would break that enumeration.
		/// </summary>
		public void RemoveDisableHito() {
			List<TkrHitoProxy> deleteList = new List<TkrHitoProxy>();
			foreach (TkrHitoProxy hp in _items) {
				if (hp.IsDisable) {
					deleteList.Add( hp );
				}
			}
			foreach (TkrHitoProxy hp in deleteList) {
				_items.Remove( hp );
			}
		}
		#region IEnumerable<TkrHitoProxy> メンバ

		public IEnumerator<TkrHitoProxy> GetEnumerator() {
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
