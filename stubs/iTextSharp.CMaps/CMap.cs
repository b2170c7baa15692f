// Replacement for iTextSharp's CMap (iTextSharp.text.pdf.fonts.cmaps), absent from the served
// iTextSharp.LGPLv2.Core: the character codes of a ToUnicode CMap and the text each one maps to,
// filled by CMapParser.
using System.Collections.Generic;

namespace iTextSharp.text.pdf.fonts.cmaps
{
    public class CMap
    {
        // Key: the code's byte count in the top bits, its value in the low 32 bits.
        private readonly Dictionary<long, string> _map = new Dictionary<long, string>();
        private readonly List<byte[][]> _codespaceRanges = new List<byte[][]>();

        /// <summary>
        /// The text that the code of length bytes at offset maps to, or null when the CMap
        /// does not map it or the code lies outside every code space range.
        /// </summary>
        public string Lookup(byte[] code, int offset, int length)
        {
            if (!InCodespace(code, offset, length))
            {
                return null;
            }
            string text;
            return _map.TryGetValue(Key(code, offset, length), out text) ? text : null;
        }

        internal void AddCodespaceRange(byte[] low, byte[] high)
        {
            _codespaceRanges.Add(new byte[][] { low, high });
        }

        internal void AddMapping(byte[] code, string text)
        {
            _map[Key(code, 0, code.Length)] = text;
        }

        private bool InCodespace(byte[] code, int offset, int length)
        {
            if (_codespaceRanges.Count == 0)
            {
                return true;
            }
            foreach (byte[][] range in _codespaceRanges)
            {
                if (range[0].Length != length)
                {
                    continue;
                }
                bool inside = true;
                for (int i = 0; i < length && inside; i++)
                {
                    byte b = code[offset + i];
                    inside = range[0][i] <= b && b <= range[1][i];
                }
                if (inside)
                {
                    return true;
                }
            }
            return false;
        }

        private static long Key(byte[] code, int offset, int length)
        {
            long value = 0;
            for (int i = 0; i < length; i++)
            {
                value = (value << 8) | code[offset + i];
            }
            return ((long)length << 32) | (value & 0xFFFFFFFFL);
        }
    }
}
