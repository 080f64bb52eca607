/*
 * Computes CRC-32 checksums with a 256-entry lookup table built from the reflected polynomial. The
 * checksums are used to compare bundle files on disk against the server's version list.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// CRC32のハッシュ値を計算する
/// </summary>
public class Crc32
{
    uint[] table;

    public Crc32()
    {
        // Each table entry is the CRC of one byte value after eight shift-and-xor steps, which
        // lets ComputeChecksum handle one byte per lookup.
        uint ulPolynomial = 0xedb88320;
        table = new uint[256];
        uint dwCrc;
        for (uint i = 0; i < table.Length; ++i)
        {
            dwCrc = i;
            for (int j = 8; j > 0; --j)
            {
                if ((dwCrc & 1) == 1)
                {
                    dwCrc = (dwCrc >> 1) ^ ulPolynomial;
                }
                else
                {
                    dwCrc >>= 1;
                }
            }
            table[i] = dwCrc;
        }
    }

    public uint GetCRC32 (string path)
    {
        byte[] buffer = null;

        try
        {
            using ( FileStream fs = new FileStream (path, FileMode.Open, FileAccess.Read) )
            {
                // Reads the whole file into memory at once.
                buffer = new byte[fs.Length];
                fs.Read (buffer, 0, buffer.Length);
                fs.Close ();
            }
        }
        catch ( Exception )
        {

        }

        return ComputeChecksum (buffer);
    }

    public uint ComputeChecksum(byte[] bytes)
    {
        // Starts at all ones and is inverted at the end, so an empty array returns 0.
        uint crc = 0xffffffff;
        for (int i = 0; i < bytes.Length; ++i)
        {
            // The low byte of the running CRC, xored with the input byte, picks the table entry.
            // The rest of the CRC shifts down eight bits.
            byte index = (byte)(((crc) & 0xff) ^ bytes[i]);
            crc = (crc >> 8) ^ table[index];
        }
        return ~crc;
    }

    public byte[] ComputeChecksumBytes(byte[] bytes)
    {
        // BitConverter uses the machine's byte order.
        return BitConverter.GetBytes(ComputeChecksum(bytes));
    }
}
