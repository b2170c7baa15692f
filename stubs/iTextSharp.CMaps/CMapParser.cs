// Replacement for iTextSharp's CMapParser (iTextSharp.text.pdf.fonts.cmaps), absent from the
// served iTextSharp.LGPLv2.Core: reads a ToUnicode CMap stream (codespacerange, bfchar and
// bfrange sections, destinations in UTF-16BE) into a CMap. Other operators are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace iTextSharp.text.pdf.fonts.cmaps
{
    public class CMapParser
    {
        public CMap Parse(Stream input)
        {
            CMap cmap = new CMap();
            List<object> operands = new List<object>();
            Tokenizer tokens = new Tokenizer(input);
            object token;
            while ((token = tokens.Next()) != null)
            {
                string keyword = token as string;
                if (keyword == null)
                {
                    operands.Add(token);
                    continue;
                }
                switch (keyword)
                {
                    case "endcodespacerange":
                        for (int i = 0; i + 1 < operands.Count; i += 2)
                        {
                            cmap.AddCodespaceRange(AsBytes(operands[i]), AsBytes(operands[i + 1]));
                        }
                        break;
                    case "endbfchar":
                        for (int i = 0; i + 1 < operands.Count; i += 2)
                        {
                            byte[] dst = operands[i + 1] as byte[];
                            if (dst != null)
                            {
                                cmap.AddMapping(AsBytes(operands[i]), ToText(dst));
                            }
                        }
                        break;
                    case "endbfrange":
                        for (int i = 0; i + 2 < operands.Count; i += 3)
                        {
                            AddRange(cmap, AsBytes(operands[i]), AsBytes(operands[i + 1]), operands[i + 2]);
                        }
                        break;
                }
                operands.Clear();
            }
            return cmap;
        }

        /// <summary>
        /// Maps each code from low to high: to the destination string with its last code unit
        /// raised by the code's distance from low, or to the array's entry at that distance.
        /// </summary>
        private static void AddRange(CMap cmap, byte[] low, byte[] high, object destination)
        {
            long first = ToNumber(low);
            long last = ToNumber(high);
            List<object> array = destination as List<object>;
            byte[] start = destination as byte[];
            for (long n = first; n <= last; n++)
            {
                byte[] code = ToBytes(n, low.Length);
                int step = (int)(n - first);
                if (array != null)
                {
                    if (step < array.Count && array[step] is byte[])
                    {
                        cmap.AddMapping(code, ToText((byte[])array[step]));
                    }
                }
                else if (start != null && start.Length > 0)
                {
                    byte[] dst = (byte[])start.Clone();
                    // Here the destination's last two bytes rise as one number and wrap inside
                    // them, so <D83D FFFF> raised by one gives <D83D 0000>; iTextSharp's parser
                    // instead raises the last byte and carries into every earlier byte, giving
                    // <D83E 0000>.
                    int unit = dst.Length >= 2 ? 2 : 1;
                    long value = ToNumber(dst, dst.Length - unit, unit) + step;
                    byte[] raised = ToBytes(value, unit);
                    Array.Copy(raised, 0, dst, dst.Length - unit, unit);
                    cmap.AddMapping(code, ToText(dst));
                }
            }
        }

        private static byte[] AsBytes(object operand)
        {
            return operand as byte[] ?? new byte[0];
        }

        private static string ToText(byte[] utf16be)
        {
            if (utf16be.Length == 1)
            {
                return ((char)utf16be[0]).ToString();
            }
            return Encoding.BigEndianUnicode.GetString(utf16be);
        }

        private static long ToNumber(byte[] bytes)
        {
            return ToNumber(bytes, 0, bytes.Length);
        }

        private static long ToNumber(byte[] bytes, int offset, int length)
        {
            long value = 0;
            for (int i = offset; i < offset + length; i++)
            {
                value = (value << 8) | bytes[i];
            }
            return value;
        }

        private static byte[] ToBytes(long value, int length)
        {
            byte[] bytes = new byte[length];
            for (int i = length - 1; i >= 0; i--)
            {
                bytes[i] = (byte)(value & 0xFF);
                value >>= 8;
            }
            return bytes;
        }

        /// <summary>
        /// Splits a CMap program into tokens: a hex string becomes byte[], an array List&lt;object&gt;,
        /// a name, number, literal string or dictionary bracket a Name, and an operator keyword a string.
        /// </summary>
        private class Tokenizer
        {
            private readonly Stream _input;
            private int _peek = -2;

            public Tokenizer(Stream input)
            {
                _input = input;
            }

            public object Next()
            {
                int c = SkipSpaceAndComments();
                if (c < 0)
                {
                    return null;
                }
                switch (c)
                {
                    case '<':
                        if (Peek() == '<')
                        {
                            Read();
                            return new Name("<<");
                        }
                        return ReadHex();
                    case '>':
                        if (Peek() == '>')
                        {
                            Read();
                        }
                        return new Name(">>");
                    case '[':
                        List<object> items = new List<object>();
                        object item;
                        while ((item = Next()) != null && !(item is Name && ((Name)item).Text == "]"))
                        {
                            items.Add(item);
                        }
                        return items;
                    case ']':
                        return new Name("]");
                    case '(':
                        SkipLiteral();
                        return new Name("()");
                    case '/':
                        return new Name("/" + ReadWord());
                }
                string word = ((char)c) + ReadWord();
                if (word.Length > 0 && (char.IsDigit(word[0]) || word[0] == '-' || word[0] == '+' || word[0] == '.'))
                {
                    return new Name(word);
                }
                return word;
            }

            private byte[] ReadHex()
            {
                StringBuilder hex = new StringBuilder();
                int c;
                while ((c = Read()) >= 0 && c != '>')
                {
                    if (Uri.IsHexDigit((char)c))
                    {
                        hex.Append((char)c);
                    }
                }
                if (hex.Length % 2 == 1)
                {
                    hex.Append('0');
                }
                byte[] bytes = new byte[hex.Length / 2];
                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = System.Convert.ToByte(hex.ToString(i * 2, 2), 16);
                }
                return bytes;
            }

            private void SkipLiteral()
            {
                int depth = 1;
                int c;
                while (depth > 0 && (c = Read()) >= 0)
                {
                    if (c == '\\')
                    {
                        Read();
                    }
                    else if (c == '(')
                    {
                        depth++;
                    }
                    else if (c == ')')
                    {
                        depth--;
                    }
                }
            }

            private string ReadWord()
            {
                StringBuilder word = new StringBuilder();
                while (true)
                {
                    int c = Peek();
                    if (c < 0 || IsSpace(c) || "<>[]()/%{}".IndexOf((char)c) >= 0)
                    {
                        return word.ToString();
                    }
                    word.Append((char)Read());
                }
            }

            private int SkipSpaceAndComments()
            {
                while (true)
                {
                    int c = Read();
                    if (c == '%')
                    {
                        while ((c = Read()) >= 0 && c != '\n' && c != '\r')
                        {
                        }
                    }
                    if (c < 0 || !IsSpace(c))
                    {
                        return c;
                    }
                }
            }

            private static bool IsSpace(int c)
            {
                return c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\f' || c == 0;
            }

            private int Read()
            {
                if (_peek != -2)
                {
                    int c = _peek;
                    _peek = -2;
                    return c;
                }
                return _input.ReadByte();
            }

            private int Peek()
            {
                if (_peek == -2)
                {
                    _peek = _input.ReadByte();
                }
                return _peek;
            }
        }

        /// <summary>An operand that no CMap section reads: a name, number, literal string or bracket.</summary>
        private class Name
        {
            public Name(string text)
            {
                Text = text;
            }

            public string Text { get; private set; }
        }
    }
}
