
/*
 * Editor view models expose settable AnkenMei, NofuJoho, Kanyosha and registry-office name and
 * code, plus a read-only IsEditableNofuFurigana flag.
 */
namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// 申請情報エディタVM共通インターフェース
    /// </summary>
    public interface IShinseiEditorVM
    {
        string AnkenMei { get; set; }
        string NofuJoho { get; set; }
        bool IsEditableNofuFurigana { get; }

        string Kanyosha { get; set; }
        string ToukishoMei { get; set; }
        string ToukishoCode { get; set; }

    }
}
