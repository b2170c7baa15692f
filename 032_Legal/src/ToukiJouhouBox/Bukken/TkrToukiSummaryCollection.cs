/*
 * Collects one summary per ranked registry entry. AddKoumoku builds each summary from the entry
 * itself, attaches the entry's rank-change list when it is not empty, and evaluates the entry. It
 * then evaluates each annex entry yielded by TkrYuukouFukiToukiNaiyouEnumerator, in that order.
 * Name-change annexes go through EvalMeihen, and every other annex goes through EvalToukiNaiyou.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.ToukiJouhouBox.Bukken {
	public class TkrToukiSummaryCollection : IEnumerable<TkrToukiSummary> {
		private List<TkrToukiSummary> _items = new List<TkrToukiSummary>();
		public int Count {
			get { return _items.Count; }
		}
		public TkrToukiSummary this[int idx] {
			get { return _items[idx]; }
		}
		#region Add & Remove
		/// <summary>
		/// The Contains check means the same summary is never listed twice.
		/// </summary>
		internal void AddSummary( TkrToukiSummary item ) {
			if (!_items.Contains( item )) {
				_items.Add( item );
			}
		}
		internal void Remove( TkrToukiSummary item ) {
			if (_items.Contains( item )) {
				_items.Remove( item );
			}
		}
		/// <summary>
		/// The summary is listed before it is evaluated. The rank-change row is attached only when
		/// the list exists and has at least one element.
		/// </summary>
		internal void AddKoumoku( TkrToukiNaiyou tNaiyou ) {
			TkrToukiSummary ce = new TkrToukiSummary( tNaiyou );
			AddSummary( ce );
			if (tNaiyou.JunniHenkouList != null
				&& tNaiyou.JunniHenkouList.Count > 0) {
				ce.SonotaList.AddJunniHenkouList( tNaiyou.JunniHenkouList );
			}

			// 順位番号の内容を評価
			ce.EvalToukiNaiyou( tNaiyou );

			// 付記の内容で計算
			TkrYuukouFukiToukiNaiyouEnumerator pe = new TkrYuukouFukiToukiNaiyouEnumerator( tNaiyou.ToukiEntity.FukiList );
			// Annexes are evaluated only after the main entry, in the enumerator's order.
			foreach (TkrToukiNaiyou p in pe) {
				if (p.ToukiType.IsMeihen) {
					ce.EvalMeihen( p );

				} else {
					ce.EvalToukiNaiyou( p );
				}
			}
		}
		#endregion

		#region IEnumerable<TkrToukiSummary> メンバ

		public IEnumerator<TkrToukiSummary> GetEnumerator() {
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
