/*
 * Holds the two documents that a comparison window shows side by side; the constructor takes the
 * newer document first, and callers pass them in that order.
 */
using System.Windows.Documents;

namespace Legal.TJBView.Material
{
    /// <summary>
    /// 新旧二つの登記情報を並べて見比べるビューモデル
    /// </summary>
    public class DiffVM : BaseDataVM
    {
        public DiffVM(FlowDocument newFlow, FlowDocument oldFlow)
        {
            this.NewFlow = newFlow;
            this.OldFlow = oldFlow;
        }

        /// <summary>
        /// 新しい方の登記情報
        /// </summary>
        public FlowDocument NewFlow { get; private set; }

        /// <summary>
        /// 古い方の登記情報
        /// </summary>
        public FlowDocument OldFlow { get; private set; }
    }
}
