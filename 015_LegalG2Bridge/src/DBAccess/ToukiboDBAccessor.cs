/*
 * Searches the "Bukken" property table over the "ToukiboDB" connection, filtering by property type
 * and, when given, by location and lot or house number, all as exact string matches. Get builds
 * the expression list, hands it with this class's own connection name to
 * DBAccessorBase.GetKVBagList, and turns any failure into a null result.
 */
using JalsaLia.Database;
using JalsaLia.Util;
using System.Collections.Generic;

namespace Legal.G2Bridge.DBAccess
{
    public class ToukiboDBAccessor : DBAccessorBase
    {
        /// <summary>
        /// This hides the base field; Get hands it to GetKVBagList.
        /// </summary>
        public static string CONNECTION_NAME = "ToukiboDB";

        public enum BukkenType
        {
            Tochi = 0,  // 土地
            Tatemono,   // 建物
            Kubun,      // 区分
        }

        /// <summary>
        /// Maps each defined enum value to the label stored in the "type" column. A value outside
        /// the three members, such as a cast 7, falls through and yields an empty string, which Get
        /// still adds as a filter.
        /// </summary>
        public static string ConvertBukkenTypeToString(BukkenType type)
        {
            switch (type)
            {
                case BukkenType.Tochi:
                    return "土地";
                case BukkenType.Tatemono:
                    return "建物";
                case BukkenType.Kubun:
                    return "区分";
            }
            return string.Empty;
        }

        /// <summary>
        /// 不動産DBを検索
        /// </summary>
        /// <param name="type">不動産の種類</param>
        /// <param name="syozai">所在</param>
        /// <param name="chiban">家屋番号/地番</param>
        /// <returns></returns>
        public static IKVBagList Get(BukkenType type, string syozai, string chiban)
        {
            List<QueryExpression> queExps = new List<QueryExpression>();
            // The type condition is always present; null or empty syozai and chiban add nothing,
            // so Get(Tochi, null, null) asks for every land record.
            queExps.Add(new QueryExpression() { TargetProp = "type", Operator = QueryOperator.StringEqual, Literal = ConvertBukkenTypeToString(type) });
            if (!string.IsNullOrEmpty(syozai))
            {
                queExps.Add(new QueryExpression() { TargetProp = "syozai2", Operator = QueryOperator.StringEqual, Literal = syozai });
            }
            if (!string.IsNullOrEmpty(chiban))
            {
                queExps.Add(new QueryExpression() { TargetProp = "bango", Operator = QueryOperator.StringEqual, Literal = chiban });
            }

            IKVBagList kvbs = null;
            try
            {
                kvbs = DBAccessorBase.GetKVBagList("Bukken", queExps, CONNECTION_NAME);
            }
            catch (System.Exception)
            {
                kvbs = null;
            }
            return kvbs;
        }


    }
}
