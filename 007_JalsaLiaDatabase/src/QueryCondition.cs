/*
 * Describes a query on one table as a list of filter expressions and a list of sort orders, and
 * renders it as a SELECT * statement. QueryCondition collects QueryExpression and QueryOrder
 * objects, and its ToSqlCondition joins the expressions with AND and the orders with commas,
 * calling each object's own ToSqlCondition. A QueryExpression can chain further expressions
 * through Trailer, which render as OR alternatives inside the same parenthesised group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using JalsaLia.Util;

namespace JalsaLia.Database
{
    /// <summary>
    /// Num operators emit the literal unquoted after a numeric check, and String operators quote
    /// it. NumLargerThan and NumSmallerThan render as &gt;= and &lt;=, and StringLargerThan renders
    /// as &gt;=.
    /// </summary>
    public enum QueryOperator
    {
        NumEqual,
        NumLarger,
        NumLargerThan,
        NumSmaller,
        NumSmallerThan,

        StringEqual,
        StringContains,
        StringStartWith,
        StringLargerThan,
        StringSmaller
    }

    public enum SortDirection
    {
        Ascending,
        Descending
    }

    //==========================================================================
    /// <summary>
    /// a. this class is used to describe the query items
    /// b. and is also used to get a SQL clause string
    /// </summary>
    public class QueryCondition
    {
        private List<string> _required = new List<string>();
        private List<QueryExpression> _expr = new List<QueryExpression>();
        private List<QueryOrder> _order = new List<QueryOrder>();

        public string TableName { get; set; }
        public List<string> RequiredProp { get { return _required; } }

        //	methods of class QueryCondition
        public QueryExpression AddExpression(QueryExpression exp)
        {
            // Null throws ArgumentNullException; the same expression may be added twice, and each
            // copy is rendered again.
            if (exp == null)
                throw new ArgumentNullException("QueryExpression exp");

            _expr.Add(exp);
            return exp;
        }

        public QueryExpression AddExpression(string propName, QueryOperator op, string literal)
        {
            return this.AddExpression(propName, op, literal, false);
        }
        public QueryExpression AddExpression(string propName, QueryOperator op, string literal, bool not)
        {
            QueryExpression exp = new QueryExpression();
            exp.TargetProp = propName;
            exp.Operator = op;
            exp.Literal = literal;
            exp.Not = not;

            return this.AddExpression(exp);
        }

        /// <summary>
        /// Each item goes through AddExpression, so a null item throws and the items before it stay
        /// added.
        /// </summary>
        public void MergeExpressions(IEnumerable<QueryExpression> explist)
        {
            foreach (QueryExpression exp in explist)
                this.AddExpression(exp);
        }

        /// <summary>
        /// Returns the live list, so changes made through it show up in later SQL output.
        /// </summary>
        public IList<QueryExpression> ExprList
        {
            get { return _expr; }
        }

        /// <summary>
        /// The order is stored without a null check, and ToSqlCondition calls into every stored
        /// order, so it must not be null.
        /// </summary>
        public QueryOrder AddOrder(QueryOrder order)
        {
            _order.Add(order);
            return order;
        }
        public QueryOrder AddOrder(string propName, SortDirection direction)
        {
            QueryOrder order = new QueryOrder();
            order.TargetProp = propName;
            order.Sort = direction;
            return this.AddOrder(order);
        }

        public IList<QueryOrder> OrderList
        {
            get { return _order; }
        }

        /// <summary>
        /// Example: table Item, expressions price NumLarger 10 and name StringStartWith ab, and
        /// order name Descending give SELECT * FROM Item WHERE (price &gt; 10) AND (name LIKE
        /// 'ab%') ORDER BY name DESC. With no expressions or orders, the WHERE and ORDER BY parts
        /// are left out.
        /// </summary>
        public string ToSqlCondition()
        {
            //	generate the SQL clause
            StringBuilder _sql = new StringBuilder();

            _sql.Append("SELECT ");
            _sql.Append("* ");

            _sql.Append("FROM " + this.TableName);

            if (_expr.Count > 0)
            {
                string _wh = string.Empty;
                foreach (QueryExpression exp in _expr)
                {
                    if (StringUtility.IsBlank(_wh))
                    {
                        // EnQuote is given parentheses so each expression, including its OR
                        // trailer chain, stays one unit under the AND joins.
                        _wh = StringUtility.EnQuote(exp.ToSqlCondition(), "(", ")");
                    }
                    else
                    {
                        _wh = _wh + " AND " + StringUtility.EnQuote(exp.ToSqlCondition(), "(", ")");
                    }
                }

                if (!StringUtility.IsBlank(_wh))
                    _sql.Append(" WHERE " + _wh);
            }

            if (_order.Count > 0)
            {
                string _odr = string.Empty;

                foreach (QueryOrder order in _order)
                {
                    if (StringUtility.IsBlank(_odr))
                    {
                        _odr = order.ToSqlCondition();
                    }
                    else
                    {
                        _odr = _odr + "," + order.ToSqlCondition();
                    }
                }

                if (!StringUtility.IsBlank(_odr))
                    _sql.Append(" ORDER BY " + _odr);
            }

            return _sql.ToString();
        }

    }

    //==========================================================================
    public class QueryExpression
    {
        public static QueryExpression Create(string targetProp, QueryOperator op, string literal)
        {
            return Create(targetProp, op, literal, false);
        }
        /// <summary>
        /// Sets the same fields as QueryCondition.AddExpression does, but the result is only
        /// returned, not stored anywhere.
        /// </summary>
        public static QueryExpression Create(string targetProp, QueryOperator op, string literal, bool not)
        {
            QueryExpression qe = new QueryExpression();
            qe.TargetProp = targetProp;
            qe.Operator = op;
            qe.Literal = literal;
            qe.Not = not;

            return qe;
        }

        /// <summary>
        /// Null lists count as empty. Any exception during enumeration is swallowed and the items
        /// copied so far are returned.
        /// </summary>
        public static IList<QueryExpression> Merge(IEnumerable<QueryExpression> exlist, IEnumerable<QueryExpression> otherlist)
        {
            IList<QueryExpression> list = new List<QueryExpression>();
            try
            {
                if (exlist != null)
                {
                    foreach (QueryExpression e in exlist)
                        list.Add(e);
                }
                if (otherlist != null)
                {
                    foreach (QueryExpression e in otherlist)
                        list.Add(e);
                }
            }
            catch { }

            return list;
        }

        // methods of class QueryExpression
        public bool Not { get; set; }
        public string TargetProp { get; set; }
        public QueryOperator Operator { get; set; }
        public string Literal { get; set; }

        /// <summary>
        /// Head of a singly linked chain of alternatives; ToSqlCondition joins each link to this
        /// one with OR.
        /// </summary>
        public QueryExpression Trailer { get; set; }

        /// <summary>
        /// Appends at the end of the chain by recursing through the existing trailers, so a chain
        /// of n links takes n calls. Returns the appended expression, not this one.
        /// </summary>
        public QueryExpression AddTrailer(QueryExpression exp)
        {
            if (exp == null)
                throw new ArgumentNullException("QueryExpression");

            if (Trailer == null)
            {
                this.Trailer = exp;
            }
            else
            {
                this.Trailer.AddTrailer(exp);
            }
            return exp;
        }
        public QueryExpression AddTrailer(string propName, QueryOperator op, string literal, bool not)
        {
            QueryExpression exp = new QueryExpression();
            exp.TargetProp = propName;
            exp.Operator = op;
            exp.Literal = literal;
            exp.Not = not;

            return this.AddTrailer(exp);
        }

        /// <summary>
        /// Doubles single quotes so the text stays inside one SQL string literal, e.g. O'Neil
        /// becomes O''Neil; null stays null.
        /// </summary>
        private static string EscapeQuotes(string literal)
        {
            return literal == null ? null : literal.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only text that decimal.TryParse reads under the invariant culture with
        /// NumberStyles.Float: surrounding spaces, a sign, a decimal point and an exponent pass,
        /// but a thousands separator as in 1,000, or null, throws ArgumentException. The returned
        /// text is the input trimmed, not reformatted, so " 1e3 " yields 1e3.
        /// </summary>
        private static string NumericLiteral(string literal)
        {
            decimal value;
            if (literal == null || !decimal.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new ArgumentException("Literal is not a number: " + literal);

            return literal.Trim();
        }

        /// <summary>
        /// Example: price NumEqual 5 with Not set and trailer name StringContains a'b gives NOT
        /// (price = 5) OR name LIKE '%a''b%'. NOT wraps only this link, and each trailer is
        /// rendered by the same method recursively.
        /// </summary>
        public string ToSqlCondition()
        {
            string _op = string.Empty;
            string _literal = string.Empty;
            QueryOperator op;

            // append the operator
            op = this.Operator;
            switch (op)
            {
                // number
                case QueryOperator.NumEqual:
                    _op = "=";
                    _literal = NumericLiteral(this.Literal);
                    break;
                case QueryOperator.NumLarger:
                    _op = ">";
                    _literal = NumericLiteral(this.Literal);
                    break;
                case QueryOperator.NumLargerThan:
                    _op = ">=";
                    _literal = NumericLiteral(this.Literal);
                    break;
                case QueryOperator.NumSmaller:
                    _op = "<";
                    _literal = NumericLiteral(this.Literal);
                    break;
                case QueryOperator.NumSmallerThan:
                    _op = "<=";
                    _literal = NumericLiteral(this.Literal);
                    break;
                // string
                case QueryOperator.StringEqual:
                    _op = "=";
                    _literal = StringUtility.EnQuote(EscapeQuotes(this.Literal), "'");
                    break;
                case QueryOperator.StringContains:
                    _op = "LIKE";
                    // EnQuote with '% and %' wraps the escaped text for a substring match;
                    // StringStartWith below puts the wildcard only at the end.
                    _literal = StringUtility.EnQuote(EscapeQuotes(this.Literal), "'%", "%'");
                    break;
                case QueryOperator.StringStartWith:
                    _op = "LIKE";
                    _literal = StringUtility.EnQuote(EscapeQuotes(this.Literal), "'", "%'");
                    break;
                case QueryOperator.StringLargerThan:
                    _op = ">=";
                    _literal = StringUtility.EnQuote(EscapeQuotes(this.Literal), "'");
                    break;
                case QueryOperator.StringSmaller:
                    _op = "<";
                    _literal = StringUtility.EnQuote(EscapeQuotes(this.Literal), "'");
                    break;
            }

            string _ret = this.TargetProp + " " + _op + " " + _literal;

            //	append the NOT operator
            if (this.Not)
            {
                _ret = "NOT (" + _ret + ")";
            }

            // append the condition trailer
            if (this.Trailer != null)
            {
                _ret = _ret + " OR " + this.Trailer.ToSqlCondition();
            }

            return _ret;
        }
    }

    //==========================================================================
    public class QueryOrder
    {
        /// <summary>
        /// Sort defaults to Ascending, which renders as the bare property name.
        /// </summary>
        public QueryOrder()
        {
            this.Sort = SortDirection.Ascending;
        }

        public string TargetProp { get; set; }
        public SortDirection Sort { get; set; }

        /// <summary>
        /// Example: TargetProp price with Descending gives price DESC; ascending adds nothing after
        /// the name.
        /// </summary>
        public string ToSqlCondition()
        {
            string _ret = TargetProp;
            if (this.Sort == SortDirection.Descending)
            {
                _ret += " DESC";
            }

            return _ret;
        }
    }
}
