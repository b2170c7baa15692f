/*
 * Gives each test its own temp folder, named with a 32-hex-digit Guid so folders don't collide.
 * Combine joins parts under it, and Dispose removes the tree, ignoring an IOException if files are
 * still held.
 */
using System;
using System.IO;

namespace Legal.Tests.JalsaLiaUtil
{
    /// <summary>
    /// A fresh folder under %TEMP% for one test, deleted afterwards.
    /// </summary>
    internal sealed class TempDir : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "utilsub-" + Guid.NewGuid().ToString("N"));

        public TempDir()
        {
            Directory.CreateDirectory(Path);
        }

        public string Combine(params string[] parts)
        {
            string p = Path;
            foreach (var s in parts) p = System.IO.Path.Combine(p, s);
            return p;
        }

        public void Dispose()
        {
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
