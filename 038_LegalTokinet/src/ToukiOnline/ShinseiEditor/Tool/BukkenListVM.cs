/*
 * Holds the display fields of a property record for a grid, and a base for lists that share a date
 * range. BukkenVM's office-name setter accepts only names found among the real-estate registry
 * office sites and copies that office's name and code into the OL properties. BaseCollectionVM
 * keeps a start and end date; each real change to either calls the virtual MakeG2DataList, which
 * derived classes override to rebuild their data. The month buttons move the range to a whole
 * calendar month.
 */
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.UI.Core.Util;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    // PropertyGridに表示する物件のViewModel
    public class BukkenVM
    {
        public string Type { get; set; }
        public string Syozai { get; set; }
        public string Chiban { get; set; }
        public string HdoBango { get; set; }
        public string Informer { get; set; }
        public string CreateDate { get; set; }

        /// <summary>
        /// Shows "●" when an informer is recorded and an empty string otherwise.
        /// </summary>
        public string HasInformer { get { return (String.IsNullOrEmpty(this.Informer)) ? String.Empty : "●"; } }

        public string ToukishoMei
        {
            get { return this.toukishoMei; }
            set
            {
                // Setting the same name does nothing; a name matching no site record is ignored,
                // and the current name, OL name and code are all kept.
                if (this.toukishoMei != value)
                {
                    ITokishoSiteSet siteSet =
                        G2TokinetResourceManager.Resources.TokishoSiteManager.GetSiteSetByKubun(TokishoSiteSetKubun.Fudosan);
                    // Each real set scans the real-estate site set in order and stops at the first
                    // record whose office name equals the value.
                    foreach (ISiteDataRecord record in siteSet)
                    {
                        if (record.ToukisyoName == value)
                        {
                            this.toukishoMei = record.ToukisyoName;
                            this.OLToukishoMei = record.ToukisyoName;
                            this.OLToukishoCode = record.ToukisyoCode;
                            break;
                        }
                    }
                }
            }
        }
        public string OLToukishoMei { get; private set; }
        public string OLToukishoCode { get; private set; }

        /// <summary>
        /// Starts empty, so the first non-empty set always performs the lookup.
        /// </summary>
        private string toukishoMei = String.Empty;
    }

    /// <summary>
    /// 管轄内とか他の一覧情報を共有して取り扱うためのBaseです
    /// </summary>
    public class BaseCollectionVM : VMBase
    {
        private DateTime? startDate = null;
        private DateTime? endDate = null;

        public BaseCollectionVM()
            : base()
        {
        }

        /// <summary>
        /// A plain untyped list with no change notification; binding code assigns it directly.
        /// </summary>
        public System.Collections.IList SelectedItems { get; set; }

        public DateTime? StartDate
        {
            get
            {
                return this.startDate;
            }
            set
            {
                // Nullable Equals treats two nulls as equal and otherwise compares the values, so
                // assigning the same date, or null twice, does not rebuild.
                if (this.startDate.Equals(value) == false)
                {
                    this.startDate = value;
                    this.OnPropertyChanged("StartDate");

                    // Each real change rebuilds the list at once, so changing both dates rebuilds
                    // twice.
                    MakeG2DataList();
                }
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return this.endDate;
            }
            set
            {
                if (this.endDate.Equals(value) == false)
                {
                    this.endDate = value;
                    this.OnPropertyChanged("EndDate");

                    MakeG2DataList();
                }
            }
        }

        /// <summary>
        /// 期間の変更を通知します
        /// </summary>
        public new void Refresh()
        {
            this.OnPropertyChanged("StartDate");
            this.OnPropertyChanged("EndDate");
        }

        /// <summary>
        /// 期間からデータ一覧を作成します
        /// 派生クラスで実装します
        /// </summary>
        virtual public void MakeG2DataList()
        {
        }

        
        /// <summary>
        /// 前の月ボタン
        /// </summary>
        public ICommand MovePrevCommand
        {
            get
            {
                // Every read of the property creates a new command instance.
                return new RelayCommand((parameter) =>
                {
                    try
                    {
                        // With no start date the button does nothing.
                        if (this.StartDate != null)
                        {
                            DateTime next = this.StartDate.Value;
                            next = next.AddMonths(-1);

                            // The range snaps to a whole month: a start on 15 March becomes 1
                            // February at midnight, and the end becomes the last day of February,
                            // 28th or 29th.
                            this.StartDate = new DateTime(next.Year, next.Month, 1, 0, 0, 0);

                            this.EndDate = StartDate.Value.AddMonths(1).AddDays(-1);

                            Refresh();
                            // Setting StartDate and EndDate above each rebuild already, so one
                            // click can rebuild up to three times.
                            this.MakeG2DataList();
                        }
                    }
                    catch { }
                });
            }
        }

        /// <summary>
        /// 次の月ボタン
        /// </summary>
        public ICommand MoveNextCommand
        {
            get
            {
                return new RelayCommand((parameter) =>
                {
                    try
                    {
                        if (this.StartDate != null)
                        {
                            DateTime next = this.StartDate.Value;
                            next = next.AddMonths(1);

                            // Same snapping as the previous-month button, one month later; e.g. a
                            // start on 31 January moves to 1 February, and the end to the last day
                            // of February.
                            this.StartDate = new DateTime(next.Year, next.Month, 1, 0, 0, 0);

                            this.EndDate = StartDate.Value.AddMonths(1).AddDays(-1);

                            Refresh();
                            this.MakeG2DataList();
                        }
                    }
                    catch { }
                });
            }
        }
    }

    
}
