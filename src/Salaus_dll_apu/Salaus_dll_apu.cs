/*
 * Gives VB6-style character code conversions over the Windows-1252 code page, a key expansion
 * following the 256-bit Rijndael key schedule, and a file size lookup. ExpandKey grows a 32-entry
 * key into 240 entries and calls KeyScheduleCore with the substitution and round-constant tables
 * the caller passes in.
 */
namespace Salaus_dll_apu {

    public class Salaus_dll_apu {
        public static int Asc(char c)
        {
            int code = c;
            // Codes below 128 are returned unchanged; higher chars are replaced by their
            // Windows-1252 byte.
            if (code >= 128)
            {
                byte[] bytes = new byte[2];
                if (System.Text.Encoding.GetEncoding("Windows-1252").GetBytes(c.ToString(), 0, 1, bytes, 0) == 1)
                {
                    code = bytes[0];
                }
                else
                {
                    // The lead byte goes into the high byte, as VB6's Asc gives a double-byte code.
                    code = (bytes[0] << 8) + bytes[1];
                }
            }
            return code;
        }
        public static string Chr(int src)
        {
            // Only the first byte from BitConverter is kept, which is the low byte on
            // little-endian machines, so 321 (0x141) gives the same string as 65.
            return System.Text.Encoding.GetEncoding("Windows-1252").GetString(new byte[] { System.BitConverter.GetBytes(src)[0] });
        }
        public int[] ExpandKey(int[] Key, int[] box, int[] rcon)
        {
            int rconIndex;
            int[] temp = new int[4];
            int[] expanded = new int[240];
            rconIndex = 1;
            int i = 0;
            while (i <= 31)
            {
                expanded[i] = Key[i];
                ++i;
            }
            i = 32;
            while (i <= 239)
            {
                temp[0] = expanded[i - 4];
                temp[1] = expanded[i - 3];
                temp[2] = expanded[i - 2];
                temp[3] = expanded[i - 1];
                // At each 32-entry boundary the previous word is rotated, substituted and mixed
                // with rcon, starting at rconIndex 1; at 16 past a boundary it is only
                // substituted. The 240 entries make 15 round keys of 16.
                if (i % 32 == 0)
                {
                    temp = KeyScheduleCore(temp, rconIndex, box, rcon);
                    ++rconIndex;
                }
                if (i % 32 == 16)
                {
                    temp[0] = box[temp[0]];
                    temp[1] = box[temp[1]];
                    temp[2] = box[temp[2]];
                    temp[3] = box[temp[3]];
                }
                expanded[i] = expanded[i - 32] ^ temp[0];
                expanded[i + 1] = expanded[i - 31] ^ temp[1];
                expanded[i + 2] = expanded[i - 30] ^ temp[2];
                expanded[i + 3] = expanded[i - 29] ^ temp[3];
                i += 4;
            }
            return expanded;
        }
        public int[] KeyScheduleCore(int[] row, int rconIndex, int[] box, int[] rcon)
        {
            int[] result = new int[4];
            for (int i = 0; i <= 3; i++)
            {
                // (i + 5) % 4 equals (i + 1) % 4, so [a,b,c,d] becomes box of [b,c,d,a].
                result[i] = box[row[(i + 5) % 4]];
            }
            result[0] = result[0] ^ rcon[rconIndex];
            return result;
        }
        public long Tsekkaa_filukoko(string filu)
        {
            System.IO.FileInfo info = new System.IO.FileInfo(filu);
            return info.Length;
        }
    }
}
