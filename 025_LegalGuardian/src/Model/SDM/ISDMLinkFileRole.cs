/*
 * Declares a role that keeps linked-file entries keyed by a string. Each entry pairs a path with
 * an extension. Entries can be set, looked up by key, listed or removed by key.
 */
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    public interface ISDMLinkFileRole : ISDMEntityRole, IXStreamable
    {
        LinkFileInfoValue SetLinkFileInfo(SDMStringValue key, SDMStringValue path, SDMStringValue ext);

        LinkFileInfoValue GetLinkFileInfoByKey(string key);
        LinkFileInfoValue GetLinkFileInfoByKey(SDMStringValue key);

        SDMStringValue GetLinkFilePathByKey(SDMStringValue key);
        SDMStringValue GetLinkFileExtByKey(SDMStringValue key);


        LinkFileInfoValue[] GetAllLinkFileInfo();

        LinkFileInfoValue RemoveLinkFileInfoByKey(SDMStringValue key);
    }
}
