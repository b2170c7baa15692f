/*
 * Pairs one material view model with a check flag for the comparison picker; Checked stores the
 * flag and raises PropertyChanged on every set, even when the value does not change.
 */
namespace Legal.TJBView.Material
{
    /// <summary>
    /// 比較する登記情報を選ぶ一覧の一項目
    /// </summary>
    public class DiffSelectItemVM : BaseDataVM
    {
        private bool _checked;

        public DiffSelectItemVM(MaterialVM material)
        {
            this.Material = material;
        }

        /// <summary>
        /// 資料
        /// </summary>
        public MaterialVM Material { get; private set; }

        /// <summary>
        /// 比較に選ばれているか
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                OnPropertyChanged("Checked");
            }
        }
    }
}
