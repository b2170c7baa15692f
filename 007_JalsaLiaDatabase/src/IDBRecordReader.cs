using System;
using JalsaLia.Util;

namespace JalsaLia.Database
{
    /// <summary>
    /// Forward cursor over the records of a query, starting on the first record.
    /// </summary>
    public interface IDBRecordReader : IDisposable
    {
        bool IsEnd { get; }
        string GetValue(string fieldName);
        IKVBag GetContent();
        bool NextRecord();
    }
}
