// Stand-in for shdocvw's ShellWindows collection (the open Internet Explorer windows), renamed into
// Legal.MS.TLB.IE. With no Internet Explorer here, it lists the stand-in browsers of this process that have
// not quit.
using System;
using System.Collections.Generic;

namespace Legal.MS.TLB.IE
{
    public interface ShellWindows
    {
        int Count { get; }
        object Item(object index);
    }

    public class ShellWindowsClass : ShellWindows
    {
        private static readonly List<InternetExplorerClass> open = new List<InternetExplorerClass>();

        internal static void Add(InternetExplorerClass ie)
        {
            lock (open) open.Add(ie);
        }

        internal static void Remove(InternetExplorerClass ie)
        {
            lock (open) open.Remove(ie);
        }

        public int Count
        {
            get { lock (open) return open.Count; }
        }

        public object Item(object index)
        {
            int i = Convert.ToInt32(index);
            lock (open) return i >= 0 && i < open.Count ? open[i] : null;
        }
    }
}
