/*
 * Command kinds passed to ITJSWebDoc.GetCmd. They cover page moves, login, location selection and
 * request submission, and the last three are MOJOPS input-form, search-return and download steps.
 */
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public enum TJSCmdType
    {
        MoveToLoginPage,
        DoLogin,
        MoveToService,
        SelectPrefecture,
        SelectSyozai,
        MoveToSeikyuuJikouKakunin,
        MoveToUserConfig,
        SubmitSeikyuu,
        MoveToMyPage,
        MoveToError,

        MOJOPSMoveToInputForm,
        GoBackSearchMainPage,
        MOJOPSDoDownload
    }
}
