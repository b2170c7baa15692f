/*
 * Backs a month-by-month list of application units of one OLShinseiType and exposes the commands
 * that a DataGrid screen binds to. Most commands that act on a selected unit follow the same
 * sequence: take its OLShinseiLock, reload it with SyncRead, check SyoriStatus, then act. A failed
 * lock or reload stops the command with a message. Changed units are written into the context's
 * shared ShinseiList through AddList, which also marks them as CurrentUnit. RefreshList then drops
 * the cached view, so the ShinseiList getter rebuilds it and selects that unit again. Multi-select
 * commands (sign, send, export) keep every lock they take until their finally block, and every
 * command logs and shows any exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml.Linq;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using Legal.Tokinet.ToukiOnline;
using Legal.Tokinet.ToukiOnline.ShinseiEditor;
using Legal.Tokinet.ToukiOnline.YoshikiSelect;
using Legal.Security.Crypto;
using Legal.Security.PKIKitLib;

namespace Legal.Tokinet.OnlineShinsei.UI
{
	public class OLShinseiIchiranVM : VMBase
	{
		/// <summary>
		/// Parent view model; it supplies the shared context and owner window, and import uses its
		/// OtsugouData, KyoutakuData and SKoukenData to reach the sibling lists.
		/// </summary>
		private OLShinseiIchiransVM _olShinseiIchiransVM = null;
		private Window _window = null;
		/// <summary>
		/// Application type that this list shows; it selects which stored units are loaded and is
		/// the type given to newly created units.
		/// </summary>
		private OLShinseiType _OLOLShinseiType;
		private OLShinseiIchiranCtx _Ctx = null;
		/// <summary>
		/// Unit that the next rebuild of ShinseiList tries to select again, matched by ID. AddList
		/// sets it, and DelList and month changes clear it.
		/// </summary>
		private OLShinseiUnit _CurrentUnit = null;
		public OLShinseiUnit CurrentUnit { get { return _CurrentUnit; } set { _CurrentUnit = value; } }

		/// <summary>
		/// Cached view; null means the next get of ShinseiList reloads it from the context for the
		/// current month.
		/// </summary>
		private ListCollectionView _ShinseiList = null;
		public ListCollectionView ShinseiList
		{
			get {
				if (_ShinseiList == null)
				{
					// The month key is listDate formatted as yyyyMM, so only the year and month of
					// listDate decide which units are loaded.
					List<OLShinseiUnit> list = _Ctx.ShinseiList.GetShinseiDicUnits(_OLOLShinseiType, listDate.ToString("yyyyMM")).Values.ToList<OLShinseiUnit>();
					_ShinseiList = new ListCollectionView(list);
				}
				
				// Runs on every get, not only after a rebuild. It walks the view from the first
				// item until an ID matches CurrentUnit, which leaves the view's current item on
				// that unit.
				if (CurrentUnit != null)
				{
					OLShinseiUnit curUnit = null;
					bool result = _ShinseiList.MoveCurrentToFirst();
					while (result)
					{
						OLShinseiUnit unit = _ShinseiList.CurrentItem as OLShinseiUnit;
						curUnit = unit;
						if (unit != null && curUnit.ID == CurrentUnit.ID)
						{
							break;
						}
						result = _ShinseiList.MoveCurrentToNext();
					}
					// When no ID matches, MoveCurrentToNext returns false past the last item, so
					// CurrentUnit becomes null. When one matches, CurrentUnit becomes the instance
					// held in the new list.
					CurrentUnit = result ? curUnit : null;
				}

				// The filter is reapplied on every get, so toggling MisoushinOnly only needs a
				// property-change notification and no reload.
				_ShinseiList.Filter = _MisoushinOnly ? _filter : null;
				return _ShinseiList; 
			}
		}

		/// <summary>
		/// Keeps only OLShinseiUnit items whose status is not Sousinzumi; anything that is not a
		/// unit is hidden as well.
		/// </summary>
		private Predicate<object> _filter = delegate(object o) {
			OLShinseiUnit unit = o as OLShinseiUnit;
			return unit != null && unit.SyoriStatus != OLShinseiSyoriStatus.Sousinzumi;
		};

		/// <summary>
		/// The list starts at the current month; the parent must already have its Ctx and Window
		/// set.
		/// </summary>
		public OLShinseiIchiranVM(OLShinseiIchiransVM olShinseiIchiransVM, OLShinseiType olShinseiType)
		{
			this._Ctx = olShinseiIchiransVM.Ctx;
			_window = olShinseiIchiransVM.Window;
			_OLOLShinseiType = olShinseiType;
			_olShinseiIchiransVM = olShinseiIchiransVM;
			listDate = DateTime.Now;
		}


		/// <summary>
		/// True by default, so Sousinzumi units start out hidden. The setter leaves the cached view
		/// in place and just raises ShinseiList, whose getter then sets or clears the filter.
		/// </summary>
		private bool _MisoushinOnly = true;
		public bool MisoushinOnly
		{
			get
			{
				return this._MisoushinOnly;
			}
			set
			{
				this._MisoushinOnly = value;
				this.OnPropertyChanged("ShinseiList");
			}
		}


		/// <summary>
		/// Each command follows the same pattern: it is created once on first access, and its
		/// handler receives the bound DataGrid (or a string) as parameter.
		/// </summary>
		private ICommand _NewCmd = null;

		public ICommand NewCmd
		{
			get
			{
				if (_NewCmd == null)
				{
					_NewCmd = new RelayCommand(OnNewCmd);
				}
				return _NewCmd;
			}
		}

		/// <summary>
		/// A new unit is added only when YoshikiSentaku returns true. The result of YoshikiHensyu
		/// is not checked, so the unit is stored even if that editing step returns false.
		/// </summary>
		private void OnNewCmd(object parameter)
		{
			try
			{
				OLShinseiUnit unit = new OLShinseiUnit(_OLOLShinseiType);
				bool ret = unit.YoshikiSentaku();
				if (ret)
				{
					//新規作成
					unit.YoshikiHensyu();
					AddList(unit);
					this.RefreshList();
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}




		private ICommand _EditCmd = null;

		
		public ICommand EditCmd
		{
			get
			{
				if (_EditCmd == null)
				{
					_EditCmd = new RelayCommand(OnEditCmd);
				}
				return _EditCmd;
			}
		}

		/// <summary>
		/// Edits the selected unit while holding its lock. Sousinzumi units go through a
		/// confirmation dialog: OK opens the preview in Creating mode; otherwise, if the dialog
		/// asks for it, the ShinseiEditor unit dialog opens, keyed by OLShinseiID. Units in any
		/// other status go straight to YoshikiHensyu.
		/// </summary>
		private void OnEditCmd(object parameter)
		{
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					OLShinseiUnit unit = dg.SelectedItem as OLShinseiUnit;
					if (unit != null)
					{
						// Disposing the lock at the end of the using block ends this command's
						// hold on the unit on every path, including exceptions.
						using (OLShinseiLock lockObj = unit.GetLockObject())
						{
							if (lockObj.IsLocked)
							{
								// A false result from SyncRead is treated as the unit having been
								// deleted elsewhere, so the list is refreshed to drop it.
								bool ret = unit.SyncRead(lockObj);
								if (ret)
								{
									if (unit.SyoriStatus == OLShinseiSyoriStatus.Sousinzumi)
									{
										SoushinzumiEditKakuninDlg sekDlg = new SoushinzumiEditKakuninDlg();
										sekDlg.Owner = _window;
										bool? ret2 = sekDlg.ShowDialog();
										if (ret2.HasValue && ret2.Value)
										{
											unit.YoshikiPreview(AnkenPreviewMode.Creating);
										}
										else
										{
											if (sekDlg.doShowShinseiUnitDialog)
											{
												//借地権設定登記があるが、個別設定にしたい・・
												ShinseiEditCtx ctx = new ShinseiEditCtx();
												ctx.AnkenId = unit.OLShinseiID;
												AnkenCtx outctx;

												// Unit properties are updated from outctx and saved
												// only when the dialog returns true.
												bool ret3 = ShinseiEditorUtility.Instance.ShowShinseiUnitDialog(ctx, out outctx);
												if (ret3)
												{
													unit.UpdateShinseiUnitProp(outctx);
													this.AddList(unit);
													this.RefreshList();
												}
											}
										}
									}
									else
									{
										YoshikiHensyu(unit);
									}
								}
								else
								{
									MessageBox.Show("既に削除されています");
									this.RefreshList();
								}
							}
							else
							{
								// The lock is held by someone else; the message names the holder's
								// machine and user from the lock object.
								MessageBox.Show("他のユーザが使用中です（ " + lockObj.LockedMachineName + "／" + lockObj.LockedUserName + " ）");
							}
						}
					}
				}

			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Saves and refreshes only when the editor reports true, so a false result leaves the
		/// stored list unchanged.
		/// </summary>
		private void YoshikiHensyu(OLShinseiUnit unit)
		{
			if (unit != null)
			{
				if (unit.YoshikiHensyu())
				{
					AddList(unit);
					this.RefreshList();
				}
			}
		}





		private ICommand _PreviewCmd = null;

		public ICommand PreviewCmd
		{
			get
			{
				if (_PreviewCmd == null)
				{
					_PreviewCmd = new RelayCommand(OnPreviewCmd);
				}
				return _PreviewCmd;
			}
		}

		private void OnPreviewCmd(object parameter)
		{
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					OnPreviewCmdExec(dg, this);
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Static so that it can be called with a null vm, in which case an Edit result only shows
		/// a message. Starting at the selected row, it selects, scrolls to, locks, reloads and
		/// previews each unit in ShoriJokyo mode, moving forward while the preview returns Edit or
		/// Next. For example, with 3 rows and row 1 selected, Next on row 1 moves idx to 2; Next on
		/// row 2 hits the last-row check, shows the final message and stops.
		/// </summary>
		public static void OnPreviewCmdExec(Microsoft.Windows.Controls.DataGrid dg, OLShinseiIchiranVM vm)
		{
			int idx = dg.SelectedIndex;

			// With no selection (SelectedIndex -1) the loop does not run at all.
			while (idx >= 0 && idx < dg.Items.Count)
			{
				OLShinseiUnit unit = dg.Items[idx] as OLShinseiUnit;
				if (unit != null)
				{
					dg.SelectedIndex = idx;
					dg.ScrollIntoView(unit);
					using (OLShinseiLock lockObj = unit.GetLockObject())
					{
						if (lockObj.IsLocked)
						{
							bool ret = unit.SyncRead(lockObj);
							if (ret)
							{
								// Starts as true, so Closed and any other unlisted result end the
								// walk; only Edit and Next clear it.
								bool breakFlag = true;
								AnkenPreviewResult ret2 =
									unit.YoshikiPreview(AnkenPreviewMode.ShoriJokyo);
								switch (ret2)
								{
									case AnkenPreviewResult.Edit:
										if (vm != null)
										{
											vm.YoshikiHensyu(unit);
										}
										else
										{
											MessageBox.Show("ここでは編集はできません");
										}
										breakFlag = false;
										break;
									case AnkenPreviewResult.Next:
										breakFlag = false;
										break;
									case AnkenPreviewResult.Closed:
										break;
								}

								// The break happens inside the using block, so the current unit's
								// lock is still disposed before leaving.
								if (breakFlag) { break; }
							}
							else
							{
								MessageBox.Show("既に削除されています");
								break;
							}
						}
						else
						{
							MessageBox.Show("他のユーザが使用中です（ " + lockObj.LockedMachineName + "／" + lockObj.LockedUserName + " ）");
							break;
						}
					}
				}
				// Checked after every row, including rows that are not units, so reaching the last
				// row always ends with the completion message unless an earlier break fired.
				if (idx >= dg.Items.Count - 1)
				{
					MessageBox.Show("最後の案件まで確認しました。", "プレビュー");
					break;
				}
				idx++;
			}


		}



		/// <summary>
		/// Writes the unit into the shared context list and makes it the one to select again. It
		/// does not rebuild the view, so callers follow it with RefreshList.
		/// </summary>
		public void AddList(OLShinseiUnit unit)
		{
			_Ctx.ShinseiList.SetOLShinseiUnit(unit);
			CurrentUnit = unit;
		}

		public void DelList(OLShinseiUnit unit)
		{
			_Ctx.ShinseiList.DelOLShinseiUnit(unit);
			CurrentUnit = null;
		}

		/// <summary>
		/// Only invalidates the cache; the rebuild happens when the binding reads ShinseiList again
		/// after the notification.
		/// </summary>
		public void RefreshList()
		{
			_ShinseiList = null;
			OnPropertyChanged("ShinseiList");
		}




		/// <summary>
		/// Builds a unit straight from an OpeningAction. ID must parse as a Guid or the constructor
		/// throws, and any ActionType other than exactly "hosei" takes the Torisage path.
		/// </summary>
		public void CallHoseiTorisageEdit(OLShinseiIchiranCtx.OpeningAction oAct)
		{
			OLShinseiUnit unit = new OLShinseiUnit(new Guid(oAct.ID), oAct.ExecType, oAct.ToutokuBi);
			hoseiTorisageEdit(unit, oAct.ActionType == "hosei");
		}


		/// <summary>
		/// Creates a Hosei or Torisage unit from an existing one. The source must reload as
		/// Sousinzumi and allow it through Correct (for Hosei) or Withdraw (for Torisage);
		/// otherwise a message names the condition that failed. A null unit does nothing.
		/// </summary>
		private void hoseiTorisageEdit(OLShinseiUnit unit, bool isHosei)
		{
			if (unit != null)
			{
				using (OLShinseiLock lockObj = unit.GetLockObject())
				{
					if (lockObj.IsLocked)
					{
						bool ret = unit.SyncRead(lockObj);
						if (ret)
						{
							if (unit.SyoriStatus == OLShinseiSyoriStatus.Sousinzumi)
							{
								if ((isHosei && unit.Correct) || (!isHosei && unit.Withdraw))
								{
									OLShinseiUnit newUnit = unit.CreateHoseiTorisage(
										isHosei ? ShinseiYoshikiShubetsu.Hosei : ShinseiYoshikiShubetsu.Torisage);
									if (newUnit != null)
									{
										// Unlocks the source before the new unit is edited, so the
										// source is not held for the whole editing session; the
										// using block still disposes the lock afterwards.
										lockObj.Unlock();
										newUnit.YoshikiHensyu();
										this.AddList(newUnit);
										this.RefreshList();
									}
								}
								else if (isHosei)
								{
									MessageBox.Show("補正できない案件です");
								}
								else
								{
									MessageBox.Show("取り下げできない案件です");
								}
							}
							else if (isHosei)
							{
								MessageBox.Show("補正できる案件は「送信済」の案件です");
							}
							else
							{
								MessageBox.Show("取り下げできる案件は「送信済」の案件です");
							}
						}
						else
						{
							MessageBox.Show("既に削除されています");
							this.RefreshList();
						}
					}
					else
					{
						MessageBox.Show("他のユーザが使用中です（ " + lockObj.LockedMachineName + "／" + lockObj.LockedUserName + " ）");
					}
				}
			}
		}



		private ICommand _HoseiCmd = null;

		public ICommand HoseiCmd
		{
			get
			{
				if (_HoseiCmd == null)
				{
					_HoseiCmd = new RelayCommand(OnHoseiCmd);
				}
				return _HoseiCmd;
			}
		}

		/// <summary>
		/// Hosei and Torisage share hoseiTorisageEdit and differ only in the flag; an empty
		/// selection passes null, which is a no-op there.
		/// </summary>
		private void OnHoseiCmd(object parameter)
		{
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					OLShinseiUnit unit = dg.SelectedItem as OLShinseiUnit;
					hoseiTorisageEdit(unit, true);
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}

		private ICommand _TorisageCmd = null;

		public ICommand TorisageCmd
		{
			get
			{
				if (_TorisageCmd == null)
				{
					_TorisageCmd = new RelayCommand(OnTorisageCmd);
				}
				return _TorisageCmd;
			}
		}

		private void OnTorisageCmd(object parameter)
		{
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					OLShinseiUnit unit = dg.SelectedItem as OLShinseiUnit;
					hoseiTorisageEdit(unit, false);
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}

		private ICommand _CopyCmd = null;

		public ICommand CopyCmd
		{
			get
			{
				if (_CopyCmd == null)
				{
					_CopyCmd = new RelayCommand(OnCopyCmd);
				}
				return _CopyCmd;
			}
		}

		/// <summary>
		/// Copies the selected unit while it is locked, then, as with Hosei/Torisage, unlocks the
		/// source before editing and storing the copy. If CopyShinsei returns null, nothing is
		/// stored.
		/// </summary>
		private void OnCopyCmd(object parameter)
		{
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					OLShinseiUnit unit = dg.SelectedItem as OLShinseiUnit;
					if (unit != null)
					{
						using (OLShinseiLock lockObj = unit.GetLockObject())
						{
							if (lockObj.IsLocked)
							{
								bool ret = unit.SyncRead(lockObj);
								if (ret)
								{
									OLShinseiUnit newUnit = unit.CopyShinsei();
									if (newUnit != null)
									{
										lockObj.Unlock();
										newUnit.YoshikiHensyu();
										this.AddList(newUnit);
										this.RefreshList();
									}
								}
								else
								{
									MessageBox.Show("既に削除されています");
									this.RefreshList();
								}
							}
							else
							{
								MessageBox.Show("他のユーザが使用中です（ " + lockObj.LockedMachineName + "／" + lockObj.LockedUserName + " ）");
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}

		private ICommand _SignCmd = null;

		public ICommand SignCmd
		{
			get
			{
				if (_SignCmd == null)
				{
					_SignCmd = new RelayCommand(OnSignCmd);
				}
				return _SignCmd;
			}
		}

		/// <summary>
		/// Signs every eligible selected unit in two passes. The first pass locks and reloads each
		/// unit, requires Sakuseizumi or Misousin, and counts units needing a signature separately
		/// from NoSign units; any failure stops the whole command. The locks stay in lockList
		/// through signing and are released in the outer finally. Example: with three selected
		/// units, one NoSign, signedCnt is 2, so a message about skipping one unit appears and two
		/// units are signed.
		/// </summary>
		private void OnSignCmd(object parameter)
		{
			List<OLShinseiLock> lockList = new List<OLShinseiLock>();
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					System.Collections.IList selectedItems = dg.SelectedItems;
					if (selectedItems != null && selectedItems.Count > 0)
					{
						bool noSigned = false;
						int signedCnt = 0;
						bool errFlag = false;
						foreach (object item in selectedItems)
						{
							OLShinseiUnit unit = item as OLShinseiUnit;
							if (unit != null)
							{
								// Only locks that were actually acquired go into lockList, so the
								// finally block disposes exactly those.
								OLShinseiLock lockObj = unit.GetLockObject();
								if (lockObj.IsLocked)
								{
									lockList.Add(lockObj);
									bool ret = unit.SyncRead(lockObj);
									if (ret)
									{
										if (unit.SyoriStatus == OLShinseiSyoriStatus.Sakuseizumi ||
											unit.SyoriStatus == OLShinseiSyoriStatus.Misousin)
										{
											if (unit.NoSign)
											{
												noSigned = true;
											}
											else
											{
												signedCnt++;
											}
										}
										else
										{
											MessageBox.Show("署名できる案件は「作成済」及び「未送信」の案件です" + System.Environment.NewLine + "署名を中止します");
											errFlag = true;
											break;
										}
									}
									else
									{
										MessageBox.Show("既に削除されている案件があります" + System.Environment.NewLine + "署名を中止します");
										errFlag = true;
										break;
									}
								}
								else
								{
									MessageBox.Show("他のユーザが使用中の案件があります（ " + lockObj.LockedMachineName + "／" + lockObj.LockedUserName + " ）" + System.Environment.NewLine + "署名を中止します");
									errFlag = true;
									break;
								}
							}
						}

						if (!errFlag)
						{
							if (noSigned)
							{
								// When every selected unit is NoSign, signedCnt is 0, so the
								// message says no signing is needed and the signing block below is
								// skipped.
								if (signedCnt == 0)
								{
									MessageBox.Show("署名は不要です（署名できない案件です）");
								}
								else
								{
									MessageBox.Show("署名できない案件が含まれています" + System.Environment.NewLine + "その案件を除き署名します");
								}
							}
						}

						if (!errFlag && signedCnt > 0)
						{
							IPkiKeyPairToken keytoken = null;

							try
							{
								// Uses the window handle as owner for the key-pair selection. A
								// null token skips signing; the token is disposed in the inner
								// finally whether or not signing throws.
								keytoken = PKIKitKeyPairToken.SelectKeyPairToken(
									new WindowInteropHelper(_window).Handle);

								if (keytoken != null)
								{
									foreach (object item in selectedItems)
									{
										OLShinseiUnit unit = item as OLShinseiUnit;
										if (unit != null)
										{
											// The second pass repeats the NoSign and status checks
											// because it walks the raw selection again rather than
											// a list saved from the first pass.
											if (!unit.NoSign)
											{
												if (unit.SyoriStatus == OLShinseiSyoriStatus.Sakuseizumi ||
													unit.SyoriStatus == OLShinseiSyoriStatus.Misousin)
												{
													OLShinseiType shubetsu = unit.ShinseiType;
													unit.AddSign(keytoken);
													// Each signed unit has Export reset to false before
													// it is stored.
													unit.Export = false;
													this.AddList(unit);
												}
											}
										}
									}
									RefreshList();
								}
							}
							finally
							{
								if (keytoken != null) { keytoken.Dispose(); }
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
			finally
			{
				foreach (OLShinseiLock lockObj in lockList)
				{
					lockObj.Dispose();
				}
			}
		}


		private ICommand _SendCmd = null;

		public ICommand SendCmd
		{
			get
			{
				if (_SendCmd == null)
				{
					_SendCmd = new RelayCommand(OnSendCmd);
				}
				return _SendCmd;
			}
		}

		/// <summary>
		/// Sends only when every selected unit is locked, reloads, and is Misousin; the first unit
		/// that fails stops the command with a message. The locks are held while the send dialog is
		/// open and released in finally.
		/// </summary>
		private void OnSendCmd(object parameter)
		{
			List<OLShinseiLock> lockList = new List<OLShinseiLock>();
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					System.Collections.IList selectedItems = dg.SelectedItems;
					if (selectedItems != null && selectedItems.Count > 0)
					{
						bool sendable = true;
						// Iterates over a copied list, so changes to the grid's selection during
						// the loop do not affect the enumeration.
						foreach (object item in selectedItems.Cast<object>().ToList<object>())
						{
							OLShinseiUnit unit = item as OLShinseiUnit;
							if (unit != null)
							{
								OLShinseiLock lockObj = unit.GetLockObject();
								if (lockObj.IsLocked)
								{
									lockList.Add(lockObj);
									bool ret = unit.SyncRead(lockObj);
									if (ret)
									{
										if (unit.SyoriStatus != OLShinseiSyoriStatus.Misousin)
										{
											MessageBox.Show("送信できる案件は「未送信」の案件です" + System.Environment.NewLine + "送信を中止します");
											sendable = false;
											break;
										}
									}
									else
									{
										MessageBox.Show("既に削除されている案件があります" + System.Environment.NewLine + "送信を中止します");
										sendable = false;
										break;
									}
								}
								else
								{
									MessageBox.Show("他のユーザが使用中の案件があります（ " + lockObj.LockedMachineName + "／" + lockObj.LockedUserName + " ）" + System.Environment.NewLine + "送信を中止します");
									sendable = false;
									break;
								}
							}
						}

						if (sendable)
						{
							OLShinseiSoushinDlg sousiDlg = new OLShinseiSoushinDlg();
							// The dialog receives the grid's live SelectedItems collection, not
							// the copy used for the check.
							OLShinseiSoushinVM sousiVM = new OLShinseiSoushinVM(selectedItems, sousiDlg);
							sousiDlg.DataContext = sousiVM;
							sousiDlg.Owner = _window;
							bool? ret2 = sousiDlg.ShowDialog();
							if (ret2.HasValue && ret2.Value)
							{
								RefreshList();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
			finally
			{
				foreach (OLShinseiLock lockObj in lockList)
				{
					lockObj.Dispose();
				}
			}
		}


		private ICommand _DeleteCmd = null;

		public ICommand DeleteCmd
		{
			get
			{
				if (_DeleteCmd == null)
				{
					_DeleteCmd = new RelayCommand(OnDeleteCmd);
				}
				return _DeleteCmd;
			}
		}

		/// <summary>
		/// Deletes one locked, reloaded unit that is not Sousinzumi, after a Yes/No confirmation
		/// that shows its Kenmei. It is removed from the shared list before its folder is deleted.
		/// </summary>
		private void OnDeleteCmd(object parameter)
		{
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					OLShinseiUnit unit = dg.SelectedItem as OLShinseiUnit;
					if (unit != null)
					{
						using (OLShinseiLock lockObj = unit.GetLockObject())
						{
							if (lockObj.IsLocked)
							{
								bool ret = unit.SyncRead(lockObj);
								if (ret)
								{
									if (unit.SyoriStatus == OLShinseiSyoriStatus.Sousinzumi)
									{
										MessageBox.Show("送信済は削除できません");
									}
									else
									{
										if (MessageBox.Show(
											"件名「" + unit.Kenmei + "」の案件を削除します。" + System.Environment.NewLine + "よろしいですか？",
											"削除", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
										{
											this.DelList(unit);
											unit.DeleteAnkenFolder();
											RefreshList();
										}
									}
								}
								else
								{
									MessageBox.Show("既に削除されています");
									this.RefreshList();
								}
							}
							else
							{
								MessageBox.Show("他のユーザが使用中です（ " + lockObj.LockedMachineName + "／" + lockObj.LockedUserName + " ）");
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}

		private ICommand _OpenFolderCmd = null;

		public ICommand OpenFolderCmd
		{
			get
			{
				if (_OpenFolderCmd == null)
				{
					_OpenFolderCmd = new RelayCommand(OnOpenFolderCmd);
				}
				return _OpenFolderCmd;
			}
		}

		/// <summary>
		/// Takes no lock. Process.Start on a directory path opens it in the shell, and a missing
		/// folder is reported as deleted.
		/// </summary>
		private void OnOpenFolderCmd(object parameter)
		{
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					OLShinseiUnit unit = dg.SelectedItem as OLShinseiUnit;
					if (unit != null)
					{
						if (Directory.Exists(unit.AnkenFolder))
						{
							Process.Start(unit.AnkenFolder);
						}
						else
						{
							MessageBox.Show("既に削除されています");
							this.RefreshList();
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}



		private ICommand _ToSyorijokyoCmd = null;

		
		public ICommand ToSyorijokyoCmd
		{
			get
			{
				if (_ToSyorijokyoCmd == null)
				{
					_ToSyorijokyoCmd = new RelayCommand(OnToSyorijokyoCmd);
				}
				return _ToSyorijokyoCmd;
			}
		}

		/// <summary>
		/// Setting DialogResult closes a modally shown window, and the true/false value tells the
		/// caller which button closed it. An exception thrown here, such as when the window was not
		/// shown as a dialog, is logged and displayed.
		/// </summary>
		private void OnToSyorijokyoCmd(object parameter)
		{
			try
			{
				_window.DialogResult = true;
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}

		private ICommand _CloseMeCmd = null;

		public ICommand CloseMeCmd
		{
			get
			{
				if (_CloseMeCmd == null)
				{
					_CloseMeCmd = new RelayCommand(OnCloseMeCmd);
				}
				return _CloseMeCmd;
			}
		}

		private void OnCloseMeCmd(object parameter)
		{
			try
			{
				_window.DialogResult = false;
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}

		private ICommand _ImportCmd = null;

		public ICommand ImportCmd
		{
			get
			{
				if (_ImportCmd == null)
				{
					_ImportCmd = new RelayCommand(OnImportCmd);
				}
				return _ImportCmd;
			}
		}

		/// <summary>
		/// Imports units from the files that ImportShinseiUnit returns. A null result ends
		/// silently, while an empty array reports that nothing was imported. Each file's AnkenCtx
		/// decides the unit type, and files of other kinds are skipped.
		/// </summary>
		private void OnImportCmd(object parameter)
		{
			try
			{
				string[] ankenIdFiles = XRenkeiShinseiUnitUtil.Instance.ImportShinseiUnit();
				if (ankenIdFiles != null)
				{
					int count = 0;
					if (ankenIdFiles.Length > 0)
					{
						foreach (string ankenIdFile in ankenIdFiles)
						{
							AnkenCtx ctx = AnkenCtxManager.Instance.LoadAnkenInfoXml(ankenIdFile);
							if (ctx != null)
							{
								OLShinseiUnit unit = null;
								switch (OLShinseiUnit.GetTetsudukiKubun(ctx.TetsudukiId))
								{
									// Fudosan and ShougyoHojin files become Otsugou units only
									// when IsOtsugou is set; otherwise unit stays null and the
									// file is skipped.
									case TetsudukiKubun.Fudosan:
									case TetsudukiKubun.ShougyoHojin:
										if (ctx.IsOtsugou)
										{
											//通常の一括登記
											unit = new OLShinseiUnit(OLShinseiType.Otsugou);
										}
										break;
									case TetsudukiKubun.Kyoutaku:
										//一括登記申請書（共担法）
										unit = new OLShinseiUnit(OLShinseiType.Kyoutaku);
										break;
									case TetsudukiKubun.SKouken:
										//SロボAI案件
										unit = new OLShinseiUnit(OLShinseiType.SKouken);
										break;
								}

								if (unit != null)
								{
									AnkenCtx newctx = null;
									// A failed import deletes the folder prepared for the unit, so
									// it leaves nothing behind.
									bool ret = OLShinseiUnit.ImportShinsei(ankenIdFile, unit, out newctx);
									if (ret)
									{
										unit.UpdateShinseiUnitProp(newctx);

										// Picks the sibling list matching the new unit's type. The
										// unit is stored in the shared context through this
										// instance, and the sibling is refreshed so its own list
										// picks the unit up; CurrentUnit is set only on this
										// instance.
										OLShinseiIchiranVM vm = null;
										switch (unit.ShinseiType)
										{
											case OLShinseiType.Otsugou:
												vm = _olShinseiIchiransVM.OtsugouData;
												break;
											case OLShinseiType.Kyoutaku:
												vm = _olShinseiIchiransVM.KyoutakuData;
												break;
											case OLShinseiType.SKouken:
												vm = _olShinseiIchiransVM.SKoukenData;
												break;
										}
										if (vm != null)
										{
											this.AddList(unit);
											vm.RefreshList();
											count++;
										}
									}
									else
									{
										unit.DeleteAnkenFolder();
									}
								}

							}
						}
					}
					if (count > 0)
					{
						MessageBox.Show(count.ToString() + "件の申請データを取り込みました");
					}
					else
					{
						MessageBox.Show("取り込む申請データはありませんでした");
					}
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}



		private ICommand _SignValidateCmd = null;

		public ICommand SignValidateCmd
		{
			get
			{
				if (_SignValidateCmd == null)
				{
					_SignValidateCmd = new RelayCommand(OnSignValidateCmd);
				}
				return _SignValidateCmd;
			}
		}

		/// <summary>
		/// Requires a locked, reloaded unit with SignCount above zero. It runs LXDSigValidator.exe
		/// from the entry assembly's folder on Shinsei\index.rdf inside the unit folder and waits
		/// for it to exit, keeping the lock and the UI thread busy until then.
		/// </summary>
		private void OnSignValidateCmd(object parameter)
		{
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					OLShinseiUnit unit = dg.SelectedItem as OLShinseiUnit;
					if (unit != null)
					{
						using (OLShinseiLock lockObj = unit.GetLockObject())
						{
							if (lockObj.IsLocked)
							{
								bool ret = unit.SyncRead(lockObj);
								if (ret)
								{
									if (unit.SignCount > 0)
									{
										string baseFolder =
											Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
										string exePath =
											Path.Combine(baseFolder, "LXDSigValidator.exe");
										using (Process proc1 = Process.Start(exePath, " /TargetFile=\"" +
												Path.Combine(unit.AnkenFolder, "Shinsei\\index.rdf") + "\""))
										{
											proc1.WaitForExit();
										}
									}
									else
									{
										MessageBox.Show("署名されていません");
									}
								}
								else
								{
									MessageBox.Show("既に削除されています");
									this.RefreshList();
								}
							}
							else
							{
								MessageBox.Show("他のユーザが使用中です（ " + lockObj.LockedMachineName + "／" + lockObj.LockedUserName + " ）");
							}
						}
					}
					else
					{
						MessageBox.Show("署名確認する案件を選択してください");
					}
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}




		private ICommand _ShinseiUserMgrCmd = null;

		public ICommand ShinseiUserMgrCmd
		{
			get
			{
				if (_ShinseiUserMgrCmd == null)
				{
					_ShinseiUserMgrCmd = new RelayCommand(OnShinseiUserMgrCmd);
				}
				return _ShinseiUserMgrCmd;
			}
		}

		/// <summary>
		/// Opens the user list dialog owned by this window; the list is refreshed only when the
		/// dialog returns true.
		/// </summary>
		private void OnShinseiUserMgrCmd(object parameter)
		{
			try
			{
				ShinseiUsersList shinseiUserDlg = new ShinseiUsersList();
				ShinseiUsersListVM shinseiUserVM = new ShinseiUsersListVM(shinseiUserDlg);
				shinseiUserDlg.DataContext = shinseiUserVM;
				shinseiUserDlg.Owner = _window;
				bool? ret = shinseiUserDlg.ShowDialog();
				if (ret.HasValue && ret.Value)
				{
					this.RefreshList();
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}




		private ICommand _ExportCmd = null;

		public ICommand ExportCmd
		{
			get
			{
				if (_ExportCmd == null)
				{
					_ExportCmd = new RelayCommand(OnExportCmd);
				}
				return _ExportCmd;
			}
		}

		/// <summary>
		/// Exports the selection through an external exchanger. The first pass locks, reloads and
		/// requires Sakuseizumi or Misousin. Whenever exportable ends up false, the message at the
		/// end is shown, including after the lock and deletion cases have already shown their own
		/// message. All locks are held until finally.
		/// </summary>
		private void OnExportCmd(object parameter)
		{
			List<OLShinseiLock> lockList = new List<OLShinseiLock>();
			try
			{
				Microsoft.Windows.Controls.DataGrid dg = parameter as Microsoft.Windows.Controls.DataGrid;
				if (dg != null)
				{
					System.Collections.IList selectedItems = dg.SelectedItems;
					if (selectedItems != null && selectedItems.Count > 0)
					{
						bool exportable = true;
						foreach (object item in selectedItems)
						{
							OLShinseiUnit unit = item as OLShinseiUnit;
							OLShinseiLock lockObj = unit.GetLockObject();
							if (lockObj.IsLocked)
							{
								lockList.Add(lockObj);
								bool ret = unit.SyncRead(lockObj);
								if (ret)
								{
									if (unit == null ||
										(unit.SyoriStatus == OLShinseiSyoriStatus.Sakuseizumi ||
										unit.SyoriStatus == OLShinseiSyoriStatus.Misousin))
									{
										//OK
									}
									else
									{
										exportable = false;
										break;
									}
								}
								else
								{
									MessageBox.Show("既に削除されている案件があります" + System.Environment.NewLine + "外部出力を中止します");
									exportable = false;
									break;
								}
							}
							else
							{
								MessageBox.Show("他のユーザが使用中の案件があります（ " + lockObj.LockedMachineName + "／" + lockObj.LockedUserName + " ）" + System.Environment.NewLine + "外部出力を中止します");
								exportable = false;
								break;
							}
						}

						if (exportable)
						{
							string xmlfolder = Path.Combine(
								OLShinseiIchiranUtility.GetOLShinseiTempFolder(), "OLAnkenExportXML");
							Directory.CreateDirectory(xmlfolder);
							// A new Guid in "N" form gives each export its own session file name
							// in the temp folder.
							string xmlpath = Path.Combine(xmlfolder, Guid.NewGuid().ToString("N") + ".xml");
							XElement xml = new
								XElement(XName.Get("Requests"));
							foreach (object item in selectedItems)
							{
								OLShinseiUnit unit = item as OLShinseiUnit;
								if (unit != null)
								{
									// Each unit becomes one Request element with its ID, folder
									// and Kenmei, with empty strings in place of nulls, a fixed
									// GenerateCategory of "ex" and an empty CategoryID.
									xml.Add(new XElement(XName.Get("Request"),
														new XElement(XName.Get("AnkenID"), unit.GetIDString() ?? string.Empty),
														new XElement(XName.Get("AnkenFolder"), unit.AnkenFolder ?? string.Empty),
														new XElement(XName.Get("AnkenMei"), unit.Kenmei ?? string.Empty),
														new XElement(XName.Get("GenerateCategory"), "ex"),
														new XElement(XName.Get("CategoryID"), string.Empty)
														));
								}
							}
							XElement session = new XElement(XName.Get("ExportSession"), xml);
							session.Save(xmlpath);

							string exePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "LTokinetExchanger.exe"); // Exchangerアプリへの実行ファイル名
							// Passes the session file path and waits for the process to exit
							// before the same file is read back.
							using (Process proc1 = Process.Start(exePath, " /Action=OlAnkenExport /SessionFile=\"" + xmlpath + "\""))
							{
								proc1.WaitForExit();
							}

							string ret = string.Empty;
							try
							{
								// The result is read as ExportSession/Results/State from the same
								// file. If any element is missing, the exception is swallowed and
								// ret stays empty, which counts as not exported.
								ret = XDocument.Load(xmlpath).Root.Element(XName.Get("Results")).Element(XName.Get("State")).Value;
							}
							catch{}
							// Only State "0" marks the units as exported and stores them; any
							// other value leaves them unchanged and shows nothing.
							if (ret == "0")
							{
								foreach (object item in selectedItems)
								{
									OLShinseiUnit unit = item as OLShinseiUnit;
									if (unit != null)
									{
										unit.Export = true;
										this.AddList(unit);
									}
								}
								RefreshList();
							}
						}
						else
						{
							MessageBox.Show("外部出力できる案件は「作成済」または「未送信」の案件です");
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
			finally
			{
				foreach (OLShinseiLock lockObj in lockList)
				{
					lockObj.Dispose();
				}
			}
		}

		/// <summary>
		/// 一覧指定月
		/// </summary>
		private DateTime listDate { get; set; }

		/// <summary>
		/// 一覧期間の表示テキスト
		/// </summary>
		public string ListPeriod
		{
			// Covers the first through the last day of listDate's month, using DaysInMonth with
			// two-digit padding; a February in a leap year ends on 29.
			get
			{
				string ret = listDate.ToString("yyyy/MM/");
				return ret + "01 ～ " + ret + (DateTime.DaysInMonth(listDate.Year, listDate.Month)).ToString("D2");
			}
		}


		private ICommand _ListChangeCmd = null;

		public ICommand ListChangeCmd
		{
			get
			{
				if (_ListChangeCmd == null)
				{
					_ListChangeCmd = new RelayCommand(OnListChangeCmd);
				}
				return _ListChangeCmd;
			}
		}

		/// <summary>
		/// Moves the shown month by one year ("&lt;&lt;", "&gt;&gt;") or one month ("&lt;",
		/// "&gt;"), or returns to now ("n"), then drops the cache and notifies both ListPeriod and
		/// ShinseiList. Only "n" keeps CurrentUnit, so the selection can come back if that unit is
		/// in the current month. An unknown parameter leaves the date as it is but still rebuilds
		/// the list.
		/// </summary>
		private void OnListChangeCmd(object parameter)
		{
			try
			{

				switch (parameter as string)
				{
					case "<<":
						listDate = listDate.AddYears(-1);
						CurrentUnit = null;
						break;
					case "<":
						// AddMonths clamps the day (for example, the 31st becomes the 30th in a
						// 30-day month), and this has no effect because only the year and month
						// are read.
						listDate = listDate.AddMonths(-1);
						CurrentUnit = null;
						break;
					case "n":
						listDate = DateTime.Now;
						break;
					case ">":
						listDate = listDate.AddMonths(1);
						CurrentUnit = null;
						break;
					case ">>":
						listDate = listDate.AddYears(1);
						CurrentUnit = null;
						break;
				}

				_ShinseiList = null;

				OnPropertyChanged("ListPeriod");
				OnPropertyChanged("ShinseiList");
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Rebuilds the stored list data for this type and month with a progress dialog, which is
		/// disposed before the completion message is shown and the view is refreshed.
		/// </summary>
		public void RemakeListData()
		{
			using (PleaseWaitProgress waitDlg = new PleaseWaitProgress("一覧再作成"))
			{
				waitDlg.Message = "一覧再作成中．．．";
				_Ctx.ShinseiList.RemakeListData(_OLOLShinseiType, listDate.ToString("yyyyMM"), waitDlg);
			}
			MessageBox.Show("一覧の再作成が終了しました。", "一覧再作成");
			RefreshList();
		}




		/// <summary>
		/// Gathers the selected units that are Sousinzumi, judged from their in-memory status
		/// without locking or reloading, and hands them, with the progress dialog, to
		/// OLShinseiSoushinVM.ReRegistAnken. Nothing is called when none qualify.
		/// </summary>
		public void ReRegistAnken(Microsoft.Windows.Controls.DataGrid dg)
		{
			if (dg == null)
			{
				return;
			}

				using (PleaseWaitProgress waitDlg = new PleaseWaitProgress("再登録"))
				{
					waitDlg.Message = "選択案件状態確認中．．．";
					List<OLShinseiUnit> applyList = new List<OLShinseiUnit>();

					OLShinseiUnit unit;
					foreach (object item in dg.SelectedItems)
					{
						unit = item as OLShinseiUnit;
						if (unit.SyoriStatus == OLShinseiSyoriStatus.Sousinzumi)
						{
							applyList.Add(unit);
						}
					}
					if (applyList.Count > 0)
					{
						OLShinseiSoushinVM.ReRegistAnken(applyList, waitDlg);
					}
				}

		}

		/// <summary>
		/// Shared logger that every command's catch block writes to before showing the exception
		/// message.
		/// </summary>
		private static ILog Log = Logger.GetLog(typeof(OLShinseiIchiranVM));

	}
}
