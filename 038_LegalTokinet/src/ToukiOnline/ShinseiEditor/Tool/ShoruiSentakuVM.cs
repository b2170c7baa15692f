using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// ゥ｡<para>
    /// 猟周攝戴袈律ちの
    /// ViewModel
    /// </para>
    /// </summary>
    /// 
    public class ShoruiSentakuVM
    {
        private ShoruiVM shoruivm = null;
        /// <summary>
        /// ゥ｡<para>
        /// 猟周攝戴袈律ちの
        /// ViewModel
        /// </para>
        /// </summary>
        /// 
        /// <param name="shoruivm">
        /// ゥ｡<para>
        /// ShoruiVM
        /// </para>
        /// <para>
        /// 内容忰廛 null
        /// </para>
        /// </param>
        /// 
        public ShoruiSentakuVM(ShoruiVM shoruivm)
        {
            this.shoruivm = shoruivm;
        }

        /// <summary>
        /// ゥ｡<para>
        /// ShoruiVM 議函函(忰
        /// </para>
        /// </summary>
        public ShoruiVM GetShoruiVM()
        {
            return shoruivm;
        }

        /// <summary>
        /// ゥ｡<para>
        /// 猟周攝戴袈律兆
        /// </para>
        /// </summary>
        public string Name
        {
            get { return shoruivm.Name; }
        }
    }

    /// <summary>
    /// ゥ｡<para>
    /// 猟周攝戴袈律僉Ж∈コ寞ちの孔瑚倦
    /// ViewModel
    /// </para>
    /// </summary>
    /// 
    public class ShoruiSentakuCollectionVM : ObservableCollection<ShoruiSentakuVM>
    {
        /// <summary>
        /// ゥ｡<para>
        /// 猟周攝戴袈律兆銑棋議寞ち幹峠倖 (ReadOnly)
        /// </para>
        /// </summary>
        public ReadOnlyObservableCollection<ShoruiSentakuVM> ShoruiList
        {
            // Each get wraps this same collection read-only, so items added afterwards are visible
            // through it.
            get { return new ReadOnlyObservableCollection<ShoruiSentakuVM>(this); }
        }

        /// <summary>
        /// ゥ｡<para>
        /// ShoruiManagementVM 議強梓    (ShoruiSentakuVM 議強梓魁
        /// </para>
        /// </summary>
        /// 
        /// <param name="managementvm">
        /// ゥ｡<para>
        /// ShoruiManagementVM
        /// </para>
        /// <para>
        /// 内容忰廛 null
        /// </para>
        /// </param>
        /// 
        public void Load(ShoruiManagementVM managementvm)
        {
            // Keeps the order of the management list, and items already in this collection are not
            // removed.
            foreach (ShoruiVM svm in managementvm)
            {
                //猟周俊柴夕貧揖繍胡
                if (svm.IsAcceptOnlineShorui)
                {
                    // Only documents accepted for online filing are offered, so this list can be
                    // shorter than the management list or empty.
                    this.Add(new ShoruiSentakuVM(svm));
                }
            }
        }

        /// <summary>
        /// ゥ｡<para>
        /// 製壙依議喟旋
        /// </para>
        /// </summary>
        public IList SelectedItems { get; set; }

        /// <summary>
        /// ゥ｡<para>
        /// 製壙依議喟旋
        /// </para>
        /// </summary>
        public ShoruiSentakuVM SelectedItem { get; set; }
    }
}
