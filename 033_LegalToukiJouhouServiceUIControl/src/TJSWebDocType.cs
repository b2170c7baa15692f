/*
 * Page types a document reports through WebDocType. Unknown comes first, so it is the zero and
 * default value of any field of this type. TJWdYamachiKouchibanSentaku and MOJOPSWdDownload follow
 * the MOJOPSWd entries at the end.
 */
using System.Windows.Forms;


namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public enum TJSWebDocType
    {
        Unknown,
        TJWdEntrance,
        TJWdMyPage,
        TJWdLogin,
        TJWdLogout,
        TJWdUserConfig,
        TJWdUserConfigRemind,
        TJWdUserConfigHenkouKakunin,
        TJWdServiceMenu,
        TJWdFudousanSeikyuuMain,
        TJWdFudousanSyozaiSentaku,
        TJWdFudousanSeikyuuKakunin,
        TJWdSyogyoSeikyuuKakunin,
        TJWdSeikyuujikouKakunin,
        TJWdCapacityOver,
        TJWdError,
        MOJOPSWdEntrance,
        MOJOPSWdImmInput,
        MOJOPSWdImmKakunin,
        TJWdYamachiKouchibanSentaku,
        MOJOPSWdDownload
    }
}
