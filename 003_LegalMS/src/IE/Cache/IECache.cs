// Stand-in for the Internet Explorer (WinINet) cache reader: IE's cache is a host that is not
// here, so every URL answers "not cached" (null), and callers go on to their next source.
using System.IO;

namespace Legal.MS.IE.Cache
{
    public static class IECache
    {
        /// <summary>
        /// Returns a stream over the cached copy of the URL, or null when it is not cached.
        /// </summary>
        public static Stream GetCacheStream(string url)
        {
            return null;
        }
    }
}
