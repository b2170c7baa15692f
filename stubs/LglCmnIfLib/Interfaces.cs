// Stand-in for the G2 host's COM interop library LglCmnIfLib: the record iterators that the host's
// DAO/Jet accessor (ServiceContexts.ini [DaoJet36] progid, ".NextDBAccessor") hands back from createRecord,
// with only the members that 015's G2Recordset calls. Interfaces only; the host's COM objects implement them.
// The int results are HRESULTs (S_OK is 0).

namespace LglCmnIfLib
{
    /// <summary>Iterator over the names of one record's fields.</summary>
    public interface ILegalNamedValueIterator
    {
        bool isEnd();
        int nextElement();
        string getName();
    }

    /// <summary>Read-only iterator over the records of a query.</summary>
    public interface ILegalConstNVBagIterator
    {
        bool isEnd();
        int nextElement();
        int getValueStr(string name, ref string value);
        ILegalNamedValueIterator getNamedValueIterator();
    }

    /// <summary>Editable iterator over the records of a table or query.</summary>
    public interface ILegalEditableNVBagIterator
    {
        bool isEnd();
        int nextElement();
        int getValueStr(string name, ref string value);
        int setValueStr(string name, string value);
        int createNewElement();
        int removeCurrentElement();
        ILegalNamedValueIterator getNamedValueIterator();
    }
}
