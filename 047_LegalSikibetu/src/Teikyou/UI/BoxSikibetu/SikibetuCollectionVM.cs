/*
 * Holds SikibetuSelectVM rows built from TSJTeikyouData and exposes the WPF default collection
 * view over itself, so bound grids can refresh and return to the first row.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Microsoft.Windows.Controls;

namespace Legal.Sikibetu.Teikyou.UI.BoxSikibetu {
	public class SikibetuCollectionVM : List<SikibetuSelectVM> {
		private ICollectionView _listView;
		public SikibetuCollectionVM() {
			SelectionMode = DataGridSelectionMode.Extended;
		}

		public ICollectionView ListView {
			get {
				if (_listView == null) {
					// The view is fetched once and cached, and Refresh works through this same
					// view.
					_listView = CollectionViewSource.GetDefaultView(this);
				}
				return _listView;
			}
		}

		public void Add(Legal.Sikibetu.Teikyou.Model.TSJTeikyouData data) {
			var vm = new SikibetuSelectVM(data);
			if (vm != null) {
				Add(vm);
			}
		}

		public void Refresh() {
			ListView.Refresh();
			ListView.MoveCurrentToFirst();
		}

		public System.Collections.IList SelectedItems { get; set; }

		public DataGridSelectionMode SelectionMode { get; set; }
	}
}
