/*
 * Checks the SQL text that QueryCondition and QueryExpression build. This covers expressions
 * joined by AND with each in parentheses, trailers joined by OR, NOT around single comparisons and
 * ORDER BY. It also covers quoting of string literals and rejection of non-numeric literals for
 * numeric operators.
 */
using System;
using JalsaLia.Database;
using Xunit;

namespace Legal.Tests.JalsaLiaDatabase
{
    public class QueryConditionTests
    {
        [Fact]
        public void ToSqlCondition_BuildsSelectWithAndOrNotAndOrdering()
        {
            // Built the way the DA classes build their queries (AccountDA, SheetDA).
            QueryCondition cond = new QueryCondition();
            cond.TableName = "LTS_account";
            cond.AddExpression("account_id", QueryOperator.StringEqual, "0f3a", false);
            // The last argument negates, so true here gives NOT (delete_flag = 1), and a numeric
            // literal is written without quotes.
            cond.AddExpression("delete_flag", QueryOperator.NumEqual, "1", true);
            QueryExpression range = QueryExpression.Create("end_day", QueryOperator.NumLargerThan, "20240101");
            // A trailer joins its expression with OR inside the same parentheses. NumLargerThan
            // writes >= and NumSmallerThan writes <=, unlike NumSmaller, which writes <.
            range.AddTrailer(QueryExpression.Create("end_day", QueryOperator.NumSmallerThan, "0"));
            cond.AddExpression(range);
            cond.AddOrder("create_date", SortDirection.Ascending);
            // Ascending adds no keyword and Descending adds DESC; orders are joined by a comma
            // with no space.
            cond.AddOrder("update_date", SortDirection.Descending);

            Assert.Equal(
                "SELECT * FROM LTS_account WHERE (account_id = '0f3a') AND (NOT (delete_flag = 1))"
                + " AND (end_day >= 20240101 OR end_day <= 0) ORDER BY create_date,update_date DESC",
                cond.ToSqlCondition());
        }

        [Fact]
        public void ToSqlCondition_WithoutExpressionsOrOrders_SelectsWholeTable()
        {
            QueryCondition cond = new QueryCondition();
            cond.TableName = "Box";

            Assert.Equal("SELECT * FROM Box", cond.ToSqlCondition());
        }

        /// <summary>
        /// Numeric literals are trimmed, so " 1.5 " gives 1.5. String literals are quoted with each
        /// single quote doubled, and StringContains wraps them in %.
        /// </summary>
        [Theory]
        [InlineData(QueryOperator.NumSmaller, " 1.5 ", "n < 1.5")]
        [InlineData(QueryOperator.StringEqual, "O'Brien", "n = 'O''Brien'")]
        [InlineData(QueryOperator.StringContains, "a'b", "n LIKE '%a''b%'")]
        public void Expression_WritesOperatorAndQuotesStringLiterals(QueryOperator op, string literal, string expected)
        {
            Assert.Equal(expected, QueryExpression.Create("n", op, literal).ToSqlCondition());
        }

        [Theory]
        [InlineData("1; DROP TABLE Box")]
        [InlineData(null)]
        public void NumericOperator_RejectsLiteralThatIsNotANumber(string literal)
        {
            QueryCondition cond = new QueryCondition();
            cond.TableName = "Box";
            cond.AddExpression("lngBoxID", QueryOperator.NumEqual, literal, false);

            // The literal is checked when the SQL is built, not when AddExpression takes it, and
            // null fails too.
            Assert.Throws<ArgumentException>(() => cond.ToSqlCondition());
        }

        [Fact]
        public void Not_CoversOnlyItsOwnComparison_NotTheTrailers()
        {
            QueryExpression exp = QueryExpression.Create("State", QueryOperator.StringEqual, "x", true);
            exp.AddTrailer("State", QueryOperator.StringEqual, "y", false);
            exp.AddTrailer("State", QueryOperator.StringEqual, "z", true);

            // An expression on its own gets no outer parentheses, and each NOT wraps only its own
            // comparison.
            Assert.Equal("NOT (State = 'x') OR State = 'y' OR NOT (State = 'z')", exp.ToSqlCondition());
        }
    }
}
