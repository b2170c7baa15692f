/*
 * Splits a TrueType Collection into standalone .ttf files. ttc2ttf reads the whole file, checks
 * the ttcf tag, and reads the font count and each font's offset-table position. For each font it
 * copies that font's offset table and table records, then lays out every referenced table back to
 * back on 4-byte boundaries. It rewrites each record's offset and checksum to match the new
 * layout. All multi-byte values are read and written big-endian, and the result is the list of
 * written paths, or null on any failure.
 */
using System;
using System.Linq;
using System.Text;

namespace Legal.Util.Font
{
    public class ttcUtility
    {

        // For read ttc headers
        const int sz = 4;                       // LONG sz
        const int szs = 2;                      // WORD sz
        /// <summary>
        /// Twelve bytes: the 4-byte tag, the version and the font count, after which the per-font
        /// offset array begins. The same 12 is also the size of a font's own offset table ahead of
        /// its table records.
        /// </summary>
        const int offsetTable = sz + 8;         // LONG + offset table


        // For read offset tables
        const int Tablelength = sz * 3;
        const int checkSum = sz;                    // DWORD sz
        const int Table = sz * 3;
        /// <summary>
        /// Each table record is 16 bytes, holding tag, checksum, offset and length at positions 0,
        /// 4, 8 and 12. TTFoffset (8) and Tablelength (12) are those field positions, and checkSum
        /// (4) is used as the byte count of a field.
        /// </summary>
        const int directory = 16;

        // For ttc2ttf
        const int numTables = 4;
        const int TTFoffset = sz * 2;

        public byte[] TTCFileReader(string Filename)
        {
            byte[] buffer = System.IO.File.ReadAllBytes(Filename);
            return buffer;
        }
        public void TTCHeaderanalyze(byte[] buffer, ref uint ttc_version, ref uint ttc_count)
        {
            byte[] c_tag = new byte[sz];
            System.Array.Copy(buffer, 0, c_tag, 0, sz);
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("UTF-8");

            String tag;
            tag = enc.GetString(buffer, 0, sz);
            // The tag is compared case-insensitively. A mismatch throws FormatException, which
            // ttc2ttf turns into a null result.
            if (tag.ToLower() != "ttcf") throw new FormatException();
            ttc_version = ByteToUInt32(buffer, sz);
            // The font count is read at byte 8 (4 + 2 + 2), after the 4-byte version read at byte
            // 4.
            ttc_count = ByteToUInt32(buffer, sz + szs + szs);
        }
        public String[] ttc2ttf(String Filename)
        {
            UInt32 ttc_version = 0;
            UInt32 ttc_count = 0;

            try
            {
                byte[] buffer = TTCFileReader(Filename);
                TTCHeaderanalyze(buffer, ref ttc_version, ref ttc_count);

                string[] TTCFILE = new string[ttc_count];

                // Get offset table offsets
                UInt64[] offsetaddrs = new UInt64[ttc_count];
                for (UInt64 i = 0; i < ttc_count; i++)
                {
                    // Offsets are 32-bit values at bytes 12, 16, 20 and onward, each giving where
                    // one font's offset table starts in the collection.
                    offsetaddrs[i] = (UInt64)(ByteToUInt32(buffer,
                        (int)(offsetTable + i * sz)));
                }

                for (UInt64 numFont = 0; numFont < ttc_count; numFont++)
                {

                    UInt64 offsetaddr = offsetaddrs[numFont];

                    // Get Num Tables
                    UInt16 num_tables = (UInt16)ByteToUInt16(buffer,
                        (int)(offsetaddr + sz));

                    // Calc header+table record size
                    UInt64 table_aft_addr = (UInt64)(offsetTable
                        + (UInt32)(num_tables) * (UInt32)(directory));

                    // Calc Table Size
                    UInt64 tables_size = 0;
                    for (UInt16 i = 0; i < num_tables; i++)
                    {

                        // Get Table record length
                        uint length =
                            (uint)ByteToUInt32(buffer, (int)(offsetaddr
                            + offsetTable + Tablelength
                            + (UInt64)(i * directory)));
                        // Each length is rounded up to a multiple of 4 because each table starts
                        // on a 4-byte boundary; for example 5 becomes 8 and 8 stays 8.
                        tables_size += (length + 3) & ~(UInt64)(0x00000003);
                    }
                    // Calc new font buffer size offsettable size + directry table size + all table size
                    UInt64 new_buffer_length = table_aft_addr + tables_size;
                    byte[] new_buffer = new byte[new_buffer_length];

                    // Copy Header+Offsettable
                    System.Array.Copy(buffer, (long)(offsetaddr), new_buffer,
                        0, (long)(table_aft_addr));

                    // Tables are placed right after the records, so each table's new offset is the
                    // running total of the padded sizes before it.
                    UInt64 current_offset = table_aft_addr;
                    for (UInt16 i = 0; i < num_tables; i++)
                    {
                        // The source offset and length are read from the collection's copy of
                        // record i, which still holds collection-wide offsets.
                        UInt64 block_addr =
                            (UInt64)ByteToUInt32(buffer, (int)(offsetaddr
                            + 12 + TTFoffset + (UInt64)(i * directory)));
                        UInt64 block_length = (UInt64)ByteToUInt32(buffer,
                            (int)(offsetaddr + 12 + Tablelength + (UInt64)(i * directory)));
                        // Encodes the new offset with its most significant byte first on
                        // little-endian hosts, matching the big-endian layout of the records.
                        byte[] ba_property = BitConverter.GetBytes(
                            (UInt32)(current_offset));
                        Array.Reverse(ba_property);

                        // Update TTF offset
                        for (int j = 0; j < checkSum; j++)
                        {
                            // Writes into record i's offset field at 12 + 8 + 16 * i, replacing
                            // the collection-relative value.
                            new_buffer[offsetTable + TTFoffset + (i * directory) + j] =
                                ba_property[j];
                        }

                        // Copy Table
                        System.Array.Copy(buffer, (long)(block_addr), new_buffer,
                            (long)(current_offset), (long)(block_length));

                        // Unused space padding
                        for (UInt64 j = current_offset + block_length;
                            j < ((block_length + 3)
                            & (0xFFFFFFFFFFFFFFFC - block_length)); j++)
                        {
                            new_buffer[j] = 0;
                        }

                        // Update Checksum
                        ba_property = BitConverter.GetBytes(
                            (UInt32)(CalcTableChecksum(new_buffer,
                            current_offset, block_length)));
                        Array.Reverse(ba_property);
                        for (int j = 0; j < 4; j++)
                        {
                            // 16 + 16 * i is record i's checksum field: the record starts at 12 +
                            // 16 * i, and the checksum sits 4 bytes in.
                            new_buffer[directory + (i * directory) + j]
                                = ba_property[j];
                        }
                        // Advances by the padded size so that the next table stays 4-byte aligned.
                        current_offset += (block_length + 3)
                            & (UInt64)(0xFFFFFFFFFFFFFFFC);
                    }

                    // The output name drops the input's last four characters and appends the font
                    // index, so fonts.ttc gives fonts0.ttf, fonts1.ttf and so on. Existing files
                    // with those names are overwritten.
                    string fn = Filename.Substring(0, Filename.Length - 4) + numFont + ".ttf";
                    System.IO.File.WriteAllBytes(fn, new_buffer);
                    TTCFILE[numFont] = fn;
                }
                return TTCFILE;

            }
            catch (Exception)
            {
                // Any failure, including a bad tag or an out-of-range read, discards the collected
                // paths and returns null; files already written stay on disk.
                return null;
            }
        }


        private UInt64 CalcTableChecksum(byte[] new_buffer,
            UInt64 current_offset, UInt64 length)
        {
            UInt64 checksum = 0;
            // The end offset covers the length rounded up to 4, so the last partial word includes
            // the zero bytes of the freshly allocated buffer that follow the table.
            UInt64 n_longs = current_offset + ((length + 3) &
                (UInt64)(0xFFFFFFFFFFFFFFFC));

            while (current_offset < n_longs)
            {
                checksum += ByteToUInt32(new_buffer,
                    (int)(current_offset));
                current_offset += sz;
            }
            return checksum;
        }

        private uint ByteToUInt32(byte[] buffer, int offset)
        {
            return BitConverter.ToUInt32(GetByteArray(buffer, offset, sz), 0);
        }
        private ushort ByteToUInt16(byte[] buffer, int offset)
        {
            return BitConverter.ToUInt16(GetByteArray(buffer, offset, szs), 0);
        }
        /// <summary>
        /// Copies the bytes and reverses them on little-endian hosts so that BitConverter yields
        /// the big-endian value; for example, bytes 00 00 01 00 read as 256.
        /// </summary>
        private byte[] GetByteArray(byte[] buffer, int offset, int length)
        {
            byte[] result = new byte[length];
            System.Array.Copy(buffer, offset, result, 0, length);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(result);
            }
            return result;
        }

    }
}
