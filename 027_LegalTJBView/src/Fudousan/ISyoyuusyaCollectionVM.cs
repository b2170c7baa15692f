/*
 * Declares only an add command and a delete command; the interface holds no state and has no other
 * members.
 */
using System.Windows.Input;

namespace Legal.TJBView.Fudousan
{
    /// <summary>
    /// 関与者（所有者）の一覧のビューモデル。一覧の項目はこのコマンドで追加・削除を親に頼む。
    /// </summary>
    public interface ISyoyuusyaCollectionVM
    {
        ICommand AddCmd { get; }
        ICommand DeleteCmd { get; }
    }
}
