/*
 * Holds the separator that splits DoCmd command paths into segments.
 */
using JalsaLia.ExternalAccess.Service;

namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    public class DoCmdCommandDef
    {
        public const string Cmd_Delimiter = "/";
    }
}
