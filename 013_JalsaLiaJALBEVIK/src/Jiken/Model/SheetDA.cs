/*
 * Creates, saves and queries case sheets, and builds the query expressions used to filter them.
 * Create fills a new SheetEntity in layers: profile defaults for the case type, then an optional
 * caller bag, then fresh IDs, a folder number and today's dates. Set persists such an entity by
 * saving its base data through JikenDA first and the sheet row second. Reads go through QryJiken
 * on the NgmMain connection, combining the expression lists that the condition methods below
 * produce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalsaLia.Database;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using JalsaLia.Database.Provider;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Storage;
using Legal.G2Bridge.G2Storage.G2Serv;

namespace JalsaLia.JALBEVIK.Jiken.Model
{
	public class SheetDA : ISheetCondigionProvider
	{
		/// <summary>
		/// Sheet rows are written to this table, while every read in this class queries QryJiken.
		/// </summary>
		private const string TABLE_ATTLINK = "AttendLink";
		private const string PROFILE_PATH = @"dsSetting\QryJiken.ini";

		private static ILog _log = Logger.GetLog(typeof(SheetDA));

		public static SheetEntity Create(string jikenType, IKVBag kvb)
		{
			string[] kubunList = new string[] { "相談", "民事事件", "刑事事件", "行政事件", "裁判外業務", "他事件", "任意整理" };
			// This is the fallback section when the type is not in kubunList, so an unknown type
			// gets the civil-case defaults and no folder number.
			string sectionName = "DefaultProp@民事事件";
			if (kubunList.Contains(jikenType))
			{
				sectionName = "DefaultProp@" + jikenType;
			}
			IKVBag defKvb = G2ProfileService.LoadProfile(PROFILE_PATH, sectionName);
			SheetEntity entity = new SheetEntity();
			// The profile defaults are loaded first and the caller's bag second, so the caller's
			// values are applied after the defaults.
			entity.FromKVBag(defKvb);
			if (kvb != null)
			{
				entity.FromKVBag(kvb);
			}

			// 基本情報の設定
			entity.BaseID = NgmIdServ.Instance.GetNextIDStr("JikenBase").ToInt();

			// シート情報の設定
			entity.SheetID = NgmIdServ.Instance.GetNextIDStr("JikenSheet").ToInt();

			// ナンバリング
			if (kubunList.Contains(jikenType))
			{
				string kubun = jikenType;
				// 任意整理 draws its folder number from the 裁判外業務 series, and every other listed type
				// uses its own name as the series key.
				if (jikenType == "任意整理") { kubun = "裁判外業務"; }
				entity.FolderNo = NgmNoServ.Instance.GetNextNo(kubun);
			}

			// Today is read once so that all five date fields receive the same day.
			DateTime today = DateTime.Today;
			entity.CreateDate = today;
			entity.Update = today;
			entity.SheetDate = today;
			entity.SheetUpdate = today;
			entity.StartDate = today;

			return entity;
		}
		public bool Set(SheetEntity entity)
		{
			bool result = true;
			// A null entity is rejected before any storage call is made.
			if (entity == null) { return false; }
			try
			{
				// The base record is saved first. If that save fails, the sheet row is never
				// written; if the sheet write fails afterwards, the base save has already
				// happened.
				JikenDA jdp = new JikenDA();
				if (!jdp.Set(entity))
					throw new Exception("案件情報の保存に失敗しました");

				entity.SheetUpdate = DateTime.Today;
				IKVBag kvb = entity.ToKVBag();
				IDBProvider idb = GetProvider();
				result = idb.Set(TABLE_ATTLINK, kvb);
				if (!result)
					throw new Exception("事件シート情報の保存に失敗しました");
			}
			catch (Exception ex)
			{
				// Every failure, including the two thrown above, is logged and reported as false
				// rather than propagated to the caller.
				_log.Write(ex);
				return false;
			}
			return result;
		}

		/// <summary>
		/// グループIDから全シートを返す
		/// </summary>
		public IList<SheetEntity> GetBaseSheetList(string baseid)
		{
			QueryCondition qc = new QueryCondition();
			qc.TableName = "QryJiken";
			qc.MergeExpressions(NotDeletedCondition());
			qc.MergeExpressions(GetBaseCondition(baseid));
			return GetList(qc);
		}

		public IList<SheetEntity> GetList(IEnumerable<QueryExpression> expList)
		{
			QueryCondition qc = new QueryCondition();
			qc.TableName = "QryJiken";
			qc.MergeExpressions(expList);
			return GetList(qc);
		}
		/// <summary>
		/// Each returned row bag becomes one SheetEntity, and no rows gives an empty list.
		/// </summary>
		public IList<SheetEntity> GetList(QueryCondition cond)
		{
			List<SheetEntity> resultList = new List<SheetEntity>();
			IKVBagList kvbList = GetProvider().Get(cond);
			foreach (IKVBag kvb in kvbList)
			{
				SheetEntity entity = new SheetEntity(kvb);
				resultList.Add(entity);
			}

			return resultList;
		}

		private IDBProvider GetProvider()
		{
			// The provider is taken from the pool on each call rather than held by the instance.
			IDBProvider result = G2ConnectionPool.Instance.GetProvider("NgmMain");
			return result;
		}

		public IList<QueryExpression> GetActiveCondition()
		{
			var result = new List<QueryExpression>();
			result.Add(QueryExpression.Create("SheetActive", QueryOperator.NumEqual, "1"));
			return result;
		}

		public IList<QueryExpression> GetClosedCondition()
		{
			var result = new List<QueryExpression>();
			result.Add(QueryExpression.Create("SheetActive", QueryOperator.NumEqual, "0"));
			return result;
		}

		public IList<QueryExpression> GetBaseCondition(string baseid)
		{
			var result = new List<QueryExpression>();
			result.Add(QueryExpression.Create("BaseID", QueryOperator.NumEqual, baseid));
			return result;
		}

		public IList<QueryExpression> NotDeletedCondition()
		{
			var result = new List<QueryExpression>();
			// Compares SheetDelFlag with 1 and passes the extra true flag to
			// QueryExpression.Create; GetBaseSheetList merges this expression into every base
			// lookup.
			result.Add(QueryExpression.Create("SheetDelFlag", QueryOperator.NumEqual, "1", true));
			return result;
		}

		public IList<QueryExpression> GetDateRangedCondition(DateTime start, DateTime end)
		{
			var result = new List<QueryExpression>();

			// Dates are compared as yyyymmdd integers. A sheet matches when its 開始日 is below end
			// and its 終結日 is above start, and a second test of 終結日 against 0 is attached as a
			// trailer on the same expression.
			result.Add(QueryExpression.Create("開始日", QueryOperator.NumSmallerThan, toDateField(end).ToString()));
			QueryExpression qe = QueryExpression.Create("終結日", QueryOperator.NumLargerThan, toDateField(start).ToString());
			qe.AddTrailer(QueryExpression.Create("終結日", QueryOperator.NumSmallerThan, "0"));
			result.Add(qe);
			return result;
		}

		private int toDateField(DateTime source)
		{
			int result = -1;
			try
			{
				// Year*10000 + Month*100 + Day packs the date as yyyymmdd, so month 3 day 5 adds
				// 305; the largest DateTime gives 99991231, which fits in an int.
				result = source.Year * 10000;
				result += source.Month * 100;
				result += source.Day;
			}
			catch
			{
				return -1;
			}
			return result;
		}

		public IList<QueryExpression> GetJikenKubunCondition(string jikenType)
		{
			var result = new List<QueryExpression>();
			result.Add(QueryExpression.Create("事件詳細区分", QueryOperator.StringContains, jikenType));
			return result;
		}

		public IList<QueryExpression> GetKeywordCondition(string keyword)
		{
			List<QueryExpression> result = new List<QueryExpression>();
			string wildcard = "*";
			// "*" is the default (Jet) wildcard, and "%" is used when the NgmMain provider is SQL Server.
			if (StorageSetting.GetDBProviderType("NgmMain") == DBProviderType.AdoSQL70)
				wildcard = "%";
			keyword = keyword.Cannonicate();
			string pattern = string.Empty;
			// The wildcard is inserted between characters so the letters must appear in order with
			// anything between them: abc becomes a*b*c, or a%b%c on SQL Server. An empty keyword
			// leaves the pattern empty.
			foreach (char c in keyword)
			{
				if (pattern == string.Empty)
					pattern += c;
				else
					pattern += wildcard + c;
			}
	
			// The same pattern is checked against twelve columns, one as the head expression and
			// eleven as trailers, all returned as a single expression.
			QueryExpression qe = QueryExpression.Create("依頼者", QueryOperator.StringContains, pattern);
			qe.AddTrailer(QueryExpression.Create("紹介者", QueryOperator.StringContains, pattern));
			qe.AddTrailer(QueryExpression.Create("代理人", QueryOperator.StringContains, pattern));
			qe.AddTrailer(QueryExpression.Create("相手方", QueryOperator.StringContains, pattern));
			qe.AddTrailer(QueryExpression.Create("相手方代理人", QueryOperator.StringContains, pattern));
			qe.AddTrailer(QueryExpression.Create("関係人", QueryOperator.StringContains, pattern));
			qe.AddTrailer(QueryExpression.Create("ファイル番号", QueryOperator.StringContains, pattern));
			qe.AddTrailer(QueryExpression.Create("事件タイトル", QueryOperator.StringContains, pattern));
			qe.AddTrailer(QueryExpression.Create("事件番号", QueryOperator.StringContains, pattern));
			qe.AddTrailer(QueryExpression.Create("事件名", QueryOperator.StringContains, pattern));
			qe.AddTrailer(QueryExpression.Create("事件詳細メモ", QueryOperator.StringContains, pattern));
			qe.AddTrailer(QueryExpression.Create("結果", QueryOperator.StringContains, pattern));
			result.Add(qe);
			return result;
		}

	}
}
