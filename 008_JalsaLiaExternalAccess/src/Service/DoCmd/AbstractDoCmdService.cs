/*
 * Routes DoCmd command strings to handler methods. DoCmd takes the user from the request when
 * there is one and reads the command's first segment. A command whose first segment equals the
 * Anchor constant goes to DoCmdAnchor with the rest of the string; any other command goes to the
 * subclass's DoCmdImpl with the full string. DoCmdAnchor reads the next segment and calls one of
 * the abstract Anchor handlers. Most of those calls first turn the anc-key parameter into a
 * key/value list with ExternalAnchor.GetParamList, and some also take data or options from the
 * request body. An Anchor subcommand that matches no case goes to the virtual
 * DoCmdAnchorExtendCmdImpl.
 */
using System;
using System.Collections.Generic;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.Service.DoCmd.Anchor;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;

namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>
    /// 外部参照インターフェースサービスのSTUBとなるクラスです。
    /// 外部参照用のインターフェースを利用する場合、各アプリケーションクラスから該当クラスを継承し、仮想メソッドをオーバーライドさせます。
    /// </summary>
    public abstract class AbstractDoCmdService : AbstractAccessService, IJalsaLiaDoCmdService
    {
        /// <summary>
        /// アンカー登録
        /// </summary>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="parameter">アプリケーション引数</param>
        /// <param name="commonData">リクエストボディーの共通フォーマットデータ</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdCreateAnchorTargetImpl(
            IJalsaLiaAppUserInfo appUser,
            IJalsaLiaDoCmdParameter parameter,
            CommonDataAccessor commonData);

        /// <summary>
        /// アンカー選択（戻り値：XMLファイル名）
        /// </summary>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="parameter">アプリケーション引数</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetImpl(
            IJalsaLiaAppUserInfo appUser,
            IJalsaLiaDoCmdParameter parameter);

        /// <summary>
        /// アンカー一覧選択（戻り値：XMLファイル名）
        /// </summary>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="parameter">アプリケーション引数</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetListImpl(
            IJalsaLiaAppUserInfo appUser,
            IJalsaLiaDoCmdParameter parameter);

        /// <summary>
        /// 共通フォーマットデータの取得（戻り値：XMLファイル名）
        /// </summary>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="paramList">引数パラメタ</param>
        /// <param name="formats">取得データフォーマット</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdGetCommonFormatDatasImpl(
            IJalsaLiaAppUserInfo appUser,
            Dictionary<string, string> paramList,
            string[] formats);

        /// <summary>
        /// 共通フォーマットデータの追加
        /// </summary>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="paramList">引数パラメタ</param>
        /// <param name="commonData">追加する共通フォーマットデータ</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdAddCommonFormatDatasImpl(
           IJalsaLiaAppUserInfo appUser,
           Dictionary<string, string> paramList,
           CommonDataAccessor commonData);

        /// <summary>
        /// アンカーの編集
        /// </summary>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="paramList">引数パラメタ</param>
        /// <param name="hParentWnd">親ウィンドウへのハンドル</param>
        /// <param name="modeless">モードレスか否か</param>
        /// <param name="options">外部連携オプション（キー、値）</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdAnchorEditTargetImpl(
            IJalsaLiaAppUserInfo appUser,
            Dictionary<string, string> paramList,
            IntPtr hParentWnd,
            bool modeless,
            Dictionary<string, string> options);

        /// <summary>
        /// アンカー削除
        /// </summary>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="paramList">引数パラメタ</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdAnchorDeleteTargetImpl(
            IJalsaLiaAppUserInfo appUser,
            Dictionary<string, string> paramList);

        /// <summary>
        /// アンカー削除可能か？
        /// </summary>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="paramList">引数パラメタ</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdAnchorCanDeleteTargetImpl(
            IJalsaLiaAppUserInfo appUser,
            Dictionary<string, string> paramList);

        /// <summary>
        /// アンカーデータの状態
        /// </summary>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="paramList">引数パラメタ</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdAnchorGetStatusImpl(
            IJalsaLiaAppUserInfo appUser,
            Dictionary<string, string> paramList);

        /// <summary>
        /// データバインドを生成するXML取得
        /// </summary>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="paramList">引数パラメタ</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdAnchorGetStreamImpl(
            IJalsaLiaAppUserInfo appUser,
            Dictionary<string, string> paramList);

        /// <summary>
        /// 製品ごとに必要な独自コマンドの実行メソッドです。
        /// </summary>
        /// <param name="command">アプリケーション実行要求コマンド名</param>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="parameter">アプリケーション引数</param>
        /// <param name="request">アプリケーション要求入力情報</param>
        /// <returns>要求処理の結果</returns>
        protected abstract IJalsaLiaDoCmdResponse DoCmdImpl(
            string command,
            IJalsaLiaAppUserInfo appUser,
            IJalsaLiaDoCmdParameter parameter,
            IJalsaLiaDoCmdRequest request);


        /// <summary>
        /// DoCommand で呼ばれるメソッドです。
        /// </summary>
        /// <param name="command">アプリケーション実行要求コマンド名</param>
        /// <param name="parameter">アプリケーション引数</param>
        /// <param name="request">アプリケーション要求入力情報</param>
        /// <returns>アプリケーション実行要求結果</returns>
        public IJalsaLiaDoCmdResponse DoCmd(
            string command,
            IJalsaLiaDoCmdParameter parameter,
            IJalsaLiaDoCmdRequest request)
        {
            // リクエスト情報がなければ、ユーザ情報はない
            var user = default(IJalsaLiaAppUserInfo);
            // With a null request the user stays null, and that null is passed on to DoCmdAnchor
            // or DoCmdImpl, so every handler must accept a null appUser.
            if (request != null)
            {
                // あればリクエストからユーザ情報を取得
                user = request.GetRequestUser();
            }

            // コマンドを分解し、Anchorからはじまるコマンドならアンカーのコマンドであると判定し、扱う。
            DoCmdCommandReader cmdReader = new DoCmdCommandReader(command);

            // 最初の「/（スラッシュ）」でコマンドを分類（階層コマンド）
            var cmdName = cmdReader.Read();
            // The == comparison is ordinal and case-sensitive: "Anchor/GetStatus" gives "Anchor"
            // here and hands on "GetStatus", while "anchor/GetStatus" goes to DoCmdImpl. DoCmdImpl
            // receives the whole original command, not the remainder.
            if (cmdName == AnchorCommandDef.Cmd_Anchor)
            {
                // --- ここから Anchor のコマンド --- //
                return DoCmdAnchor(cmdReader.GetRemained(), user, parameter, request);
            }

            // --- ここから 製品ごとに必要な独自コマンド --- //

            // サブクラスで、メソッドをオーバーライドして実装する。
            return DoCmdImpl(command, user, parameter, request);
        }

        /// <summary>
        /// ドライバー参照での Anchor（共通データへのリンク） コマンドの実行関数です。
        /// </summary>
        /// <param name="command">アプリケーション実行要求コマンド名</param>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="parameter">アプリケーション引数</param>
        /// <param name="request">アプリケーション要求入力情報</param>
        /// <returns>要求処理の結果</returns>
        protected IJalsaLiaDoCmdResponse DoCmdAnchor(
            string command,
            IJalsaLiaAppUserInfo appUser,
            IJalsaLiaDoCmdParameter parameter,
            IJalsaLiaDoCmdRequest request)
        {
            // 結果用
            var res = default(IJalsaLiaDoCmdResponse);

            // A missing parameter is replaced by an empty one so that the Items lookups below do
            // not dereference null.
            if (parameter == null)
            {
                // The new dictionary is empty, so any case that indexes anc-key or anc-dat-fmt
                // still throws KeyNotFoundException; those commands need the keys present.
                parameter = new DoCmdParameter();
            }

            // The remainder is split again the same way. "GetStatus" gives cmdName "GetStatus",
            // while "Custom/Sub" gives "Custom", and the default case then receives the whole
            // "Custom/Sub".
            DoCmdCommandReader cmdReader = new DoCmdCommandReader(command);

            // 最初の「/（スラッシュ）」でコマンドを分類
            string cmdName = cmdReader.Read();

            // Each case matches the literal string values held in AnchorCommandDef exactly, so
            // callers must send those values character for character.
            switch (cmdName)
            {
                // --- ここから Anchor のコマンド --- //

                // アンカー作成(データ移行用)
                case AnchorCommandDef.Cmd_Name_Anchor_CreateTarget:
                    // リクエストボディーに共通データが詰まっていることを期待
                    var commonData = request.GetCommonDataBody();
                    // The request is dereferenced without a null check, so CreateTarget needs a
                    // non-null request carrying common data in its body.
                    res = DoCmdCreateAnchorTargetImpl(appUser, parameter, commonData);
                    break;

                // アンカー選択
                case AnchorCommandDef.Cmd_Name_Anchor_SelectTarget:
                    res = DoCmdSelectAnchorTargetImpl(appUser, parameter);
                    break;

                // アンカー一覧選択
                case AnchorCommandDef.Cmd_Name_Anchor_SelectTargetList:
                    res = DoCmdSelectAnchorTargetListImpl(appUser, parameter);
                    break;

                // 共通フォーマットデータの取得
                case AnchorCommandDef.Cmd_Name_Anchor_GetCommonFormatData:
                    // GetParamList turns the anc-key value into the key/value list that the
                    // handler receives. When the parameter is a DoCmdParameter, the key lookup
                    // ignores case.
                    var gPList = ExternalAnchor.GetParamList(parameter.Items[AnchorParameterDef.Request_Param_Key_AnchorKey]);
                    // The format list is split on commas with no trimming: "summary,bukken" gives
                    // ["summary","bukken"], but "summary, bukken" gives a second entry of "
                    // bukken" with a leading space.
                    var gForms = parameter.Items[AnchorParameterDef.Request_Param_Key_Format].Split(',');
                    res = DoCmdGetCommonFormatDatasImpl(appUser, gPList, gForms);
                    break;

                // アンカーの編集
                case AnchorCommandDef.Cmd_Name_Anchor_EditTarget:
                    // The window handle and modeless flag are read from the parameter in the call
                    // below, so EditTarget needs anc-key and those values in the same parameter
                    // set.
                    var ePList = ExternalAnchor.GetParamList(parameter.Items[AnchorParameterDef.Request_Param_Key_AnchorKey]);
                    var eOptions = default(Dictionary<string, string>);
                    // Options stay null when there is no request, and the handler must accept a
                    // null options dictionary.
                    if (request != null)
                    {
                        // リクエストボディーからオプションを取り出す
                        try
                        {
                            // Any exception from reading the body is swallowed, and the options
                            // then stay null. A body that is absent or not in key/value form
                            // therefore still lets the edit proceed with no options.
                            eOptions = request.GetDictioaryBody();
                        }
                        catch { }
                    }
                    res = DoCmdAnchorEditTargetImpl(appUser, ePList, parameter.GetWindowHandle(), parameter.GetModelessMode(), eOptions);
                    break;

                // 共通フォーマットデータの追加   
                case AnchorCommandDef.Cmd_Name_Anchor_AddCommonFormatData:
                    // リクエストボディーに共通データが詰まっていることを期待
                    var nCommonData = request.GetCommonDataBody();
                    // The request body is read before the anc-key lookup, so a null request fails
                    // here even when anc-key is present.
                    var nPList = ExternalAnchor.GetParamList(parameter.Items[AnchorParameterDef.Request_Param_Key_AnchorKey]);
                    res = DoCmdAddCommonFormatDatasImpl(appUser, nPList, nCommonData);
                    break;

                // アンカー削除
                case AnchorCommandDef.Cmd_Name_Anchor_DeleteTarget:
                    var dPList = ExternalAnchor.GetParamList(parameter.Items[AnchorParameterDef.Request_Param_Key_AnchorKey]);
                    res = DoCmdAnchorDeleteTargetImpl(appUser, dPList);
                    break;

                // アンカー削除可能か？
                case AnchorCommandDef.Cmd_Name_Anchor_CanDeleteTarget:
                    var cPList = ExternalAnchor.GetParamList(parameter.Items[AnchorParameterDef.Request_Param_Key_AnchorKey]);
                    res = DoCmdAnchorCanDeleteTargetImpl(appUser, cPList);
                    break;

                // アンカーデータの状態
                case AnchorCommandDef.Cmd_Name_Anchor_GetStatus:
                    var sPList = ExternalAnchor.GetParamList(parameter.Items[AnchorParameterDef.Request_Param_Key_AnchorKey]);
                    res = DoCmdAnchorGetStatusImpl(appUser, sPList);
                    break;

                // バインディング用XMLファイルの取得
                case AnchorCommandDef.Cmd_Name_Anchor_GetStream:
                    var gSPList = ExternalAnchor.GetParamList(parameter.Items[AnchorParameterDef.Request_Param_Key_AnchorKey]);
                    res = DoCmdAnchorGetStreamImpl(appUser, gSPList);
                    break;

                // サブクラスで実装
                default:
                    var exPList = ExternalAnchor.GetParamList(parameter.Items[AnchorParameterDef.Request_Param_Key_AnchorKey]);
                    // The anc-key lookup comes before the extension call, so a subclass's extended
                    // Anchor command is reached only when the parameter carries anc-key.
                    res = DoCmdAnchorExtendCmdImpl(command, appUser, exPList, parameter, request);
                    break;
            }
            // Every case assigns res, so the value returned is whatever the selected handler
            // produced, including null if the handler returned null.
            return res;
        }

        /// <summary>
        /// DoCmdAnchor で、サブクラスでの拡張コマンド実行メソッドです。
        /// 既定ではサポートされていない旨の応答を返します。
        /// </summary>
        /// <param name="command">アプリケーション実行要求コマンド名</param>
        /// <param name="appUser">認証結果（アプリケーション利用者情報）</param>
        /// <param name="paramList">引数パラメタ</param>
        /// <param name="parameter">アプリケーション引数</param>
        /// <param name="request">リクエスト</param>
        /// <returns>アプリケーション実行要求結果</returns>
        protected virtual IJalsaLiaDoCmdResponse DoCmdAnchorExtendCmdImpl(string command,
            IJalsaLiaAppUserInfo appUser,
            Dictionary<string, string> paramList,
            IJalsaLiaDoCmdParameter parameter,
            IJalsaLiaDoCmdRequest request)
        {
            // The message contains only the part after "Anchor/". For "Anchor/Custom/Sub" it names
            // "Custom/Sub".
            return new DoCmdResponseNotSupport(
                "コマンド（" + command + "）はサポートされていません。");
        }
    }
}
