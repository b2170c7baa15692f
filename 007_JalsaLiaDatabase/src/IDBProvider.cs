using System;
using JalsaLia.Util;

namespace JalsaLia.Database
{
    /// <summary>
    /// A database connection that reads and writes records as key/value bags. Implemented by
    /// SqlDBProvider (SQL Server) and the Jet provider of the G2 bridge.
    /// </summary>
    public interface IDBProvider : IDisposable
    {
        bool Set(string tableName, IKVBag kvb);
        IKVBag GetSingleRecord(QueryCondition cond);
        IKVBagList Get(QueryCondition cond);
        bool Execute(string sqlString);
        IDBRecordReader ExecuteQuery(string sqlString);
        IDBRecordReader ExecuteQuery(QueryCondition cond);
    }
}
