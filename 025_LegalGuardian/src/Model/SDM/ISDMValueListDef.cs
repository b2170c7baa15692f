using System;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// バリューオブジェクトの定義リストを表す。
    /// </summary>
    public interface ISDMValueListDef
    {
        /// <summary>このリストオブジェクトが実装するタイプを返す。</summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "ことさら処理を掛けたくない、型の情報を直に取る")]
        Type ValueListType { get; }

        /// <summary>値リスト内の保持するアイテムリストを返す。</summary>
        ISDMValueListItemDef[] ValueListItems { get; }

        /// <summary>
        /// 指定した名前の値定義オブジェクトを返す。
        /// </summary>
        /// <param name="name">忌避したい値定義オブジェクトの名前。</param>
        /// <returns>値定義オブジェクトのインスタンス。</returns>
        ISDMValueListItemDef FindItem(string name);

        /// <summary>
        /// 指定した型名の値定義オブジェクトを返す。
        /// </summary>
        /// <param name="typ">忌避したい値定義オブジェクトのタイプ。</param>
        /// <returns>値定義オブジェクトのインスタンス。</returns>
        ISDMValueListItemDef FindItem(Type typ);
    }
}
