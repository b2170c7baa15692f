/*
 * Keeps an observable list of WPAnkenItemVM objects, one per MtsShinseiAnken held by
 * ModelManager's ShinseiAnkenManager. The list is shown sorted by ShinseiBango in descending
 * order. The constructor loads every existing entry and then subscribes to the manager. Later
 * AddNew events are passed to the view's UI thread and added there. NoDispShuryoAnken switches a
 * filter that hides entries whose ShoriJokyo is above 50.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using JalsaLia.Util.Logging;
using JalsaLia.UI.Core.Util;

namespace Legal.FENROBEX.Tokinet.TestServer.UI
{
	/// <summary>
	/// WPAnkenEditWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class WPAnkenEditWindow : Window
	{
		public WPAnkenEditWindow()
		{
			InitializeComponent();
		}
	}


	class WPAnkenVM : VMBase
	{
		public WPAnkenManageView View{get;set;}
		private object m_colLock = new object();
		public WPAnkenVM(WPAnkenManageView view)
		{
			View = view;
			// The sort and filter live on the default collection view, so every binding to Ankens
			// sees them without copying the collection.
			System.ComponentModel.ICollectionView dataView = CollectionViewSource.GetDefaultView(_vms);
			dataView.SortDescriptions.Add(new System.ComponentModel.SortDescription(@"ShinseiBango", System.ComponentModel.ListSortDirection.Descending));

			// The handler is attached before GetAnkenAll runs, so an entry added in between can
			// arrive both ways. FindVM in AddShinseiAneken drops the second copy.
			ModelManager.Instance.ShinseiAnkenManager.ManagerStateChanged += new EventHandler<WPAnkenManagerEvent>(ShinseiAnkenManager_ManagerStateChanged);
			MtsShinseiAnken[] anks = ModelManager.Instance.ShinseiAnkenManager.GetAnkenAll();
			foreach(MtsShinseiAnken ank in anks)
			{
				AddShinseiAneken(ank);
			}
		}

		private void ShinseiAnkenManager_ManagerStateChanged(object sender, WPAnkenManagerEvent e)
		{
			// Invoke is synchronous, so the raising thread waits until the UI thread has changed
			// the bound ObservableCollection.
			View.Dispatcher.Invoke(new Action<WPAnkenManagerEvent>(OnManagerStateChanged), e);
		}

		private void OnManagerStateChanged(WPAnkenManagerEvent e)
		{
			// Other actions are ignored, so entries are never removed or replaced here.
			if(e.Action == WPAnkenManagerEvent.AnkenAction.AddNew)
			{
				AddShinseiAneken(e.Anken);
			}
		}

		private void AddShinseiAneken(MtsShinseiAnken ank)
		{
			// The lock keeps the find-then-add pair atomic, so one MtsShinseiAnken cannot get two
			// item view models.
			lock(m_colLock)
			{
				if(ank != null)
				{
					WPAnkenItemVM vm = FindVM(ank);
					if(vm == null)
					{
						vm = new WPAnkenItemVM(ank, this);
						Ankens.Add(vm);
					}
				}
			}
		}

		/// <summary>
		/// This is a linear scan by reference, so a different object with equal data still counts
		/// as new.
		/// </summary>
		private WPAnkenItemVM FindVM(MtsShinseiAnken ank)
		{
			foreach(WPAnkenItemVM vm in Ankens)
			{
				if(vm.Anken == ank)
				{
					return vm;
				}
			}

			return null;
		}

		public System.Collections.ObjectModel.ObservableCollection<WPAnkenItemVM> Ankens
		{
			get{ return _vms;}
		}
		private System.Collections.ObjectModel.ObservableCollection<WPAnkenItemVM> _vms = new System.Collections.ObjectModel.ObservableCollection<WPAnkenItemVM>();

		private bool _noDispShuryoAnken = false;
		public bool NoDispShuryoAnken
		{
			get{ return _noDispShuryoAnken; }
			set
			{
				if(NoDispShuryoAnken != value)
				{
					_noDispShuryoAnken = value;
					OnPropertyChanged(@"NoDispShuryoAnken");

					System.ComponentModel.ICollectionView dataView = CollectionViewSource.GetDefaultView(_vms);
					if(dataView != null)
					{
						// Any true value installs ShuryoFilter, and false removes filtering
						// entirely.
						if(_noDispShuryoAnken != false)
						{
							dataView.Filter = new Predicate<object>(ShuryoFilter);
						}
						else
						{
							dataView.Filter = null;
						}
					}
				}
			}
		}

		bool ShuryoFilter(object item)
		{
			WPAnkenItemVM anken = item as WPAnkenItemVM;
			if(anken != null)
			{
				// For example, a ShoriJokyo of 51 is hidden and 50 stays visible. Items that are
				// not WPAnkenItemVM always pass.
				if(anken.Anken.ShoriJokyo > 50)
				{
					return false;
				}
			}

			return true;
		}

		static private ILog Log = Logger.GetLog(typeof(WPAnkenVM));
	}

}
