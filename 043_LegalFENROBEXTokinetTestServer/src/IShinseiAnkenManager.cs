using System;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer {
	/// <summary>
	/// 申請案件を管理するクラスのインターフェース
	/// </summary>
	public interface IShinseiAnkenManager {
		//##################################################
		//# 回収系
		//##################################################

		/// <summary>
		/// 申請案件を回収（登録）する
		/// </summary>
		/// <param name="data">回収データ</param>
		/// <returns>臨時申請番号が設定された添付ファイル含む申請案件</returns>
		MtsShinseiAnken Uketsuke(MtsShinseiAnkenCtx ctx, byte[] data);

		/// <summary>
		/// 複数の申請案件を登録する
		/// </summary>
		/// <param name="data">回収データ</param>
		/// <returns>案件の配列</returns>
		MtsShinseiAnken[] UketsukeRenken(MtsShinseiAnkenCtx ctx, byte[] data);

		/// <summary>
		/// 連件の意思確認についてレスポンスする
		/// </summary>
		/// <param name="rctx">リクエスト元の処理コンテキスト</param>
		/// <param name="renkenBango">連件番号</param>
		/// <param name="decision">結果</param>
		bool RespondToRenkenIshiKakunin(MtsRequestCtx rctx, string renkenBango, bool decision);

		//##################################################
		//# 申請状況照会
		//##################################################

		/// <summary>
		/// 複数の申請情報を取得する
		/// </summary>
		/// <param name="rctx">リクエスト元の処理コンテキスト</param>
		/// <param name="shinseiBangos">申請番号</param>
		/// <returns>申請案件（無ければ空）</returns>
		MtsShinseiAnken[] FindAnkens(MtsRequestCtx rctx, string[] shinseiBangos);

		/// <summary>
		/// 申請情報のうち一つを取得する
		/// </summary>
		/// <param name="rctx">リクエスト元の処理コンテキスト</param>
		/// <param name="shinseiBango">申請番号</param>
		/// <returns>申請案件（無ければ空）</returns>
		MtsShinseiAnken FindAnken(MtsRequestCtx rctx, string shinseiBango); 

		/// <summary>
		/// 全案件を検索する（現在登録されている案件すべてを返す）
		/// </summary>
		MtsShinseiAnken[] GetAnkenAll();

		/// <summary>
		/// 申請案件に関して、管理システムで状態が変化した時に発生するイベント
		/// </summary>
		event EventHandler<WPAnkenManagerEvent> ManagerStateChanged;

		/// <summary>
		/// Looks up one filing by its payment number and confirmation number, scoped to the calling
		/// request's context.
		/// </summary>
		MtsShinseiAnken FindAnkenByNofuJoho(MtsRequestCtx rctx, string nofuBango, string kakuninBango);
	}
}
