/*
 * Declares a sync provider with a default run and a run taking a local DateTime, each reporting
 * success as a bool.
 */
using System;

namespace JalsaLia.Sync
{
    public interface ISyncProvider
    {
        bool Sync();
        bool Sync(DateTime localDtm);
    }
}
