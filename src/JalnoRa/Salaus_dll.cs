/*
 * Encrypts or decrypts a whole text file block by block and writes the result to a second file,
 * for callers that reach it through COM. Salaa_dll reads the source in 1024-character chunks as
 * Windows-1252 and splits each chunk into 16-character blocks. Each block runs through a 14-round
 * substitution-permutation cipher chained from block to block, using round keys that
 * Salaus_dll_apu.ExpandKey builds from the password. The lookup tables and a static progress
 * counter live in Salarrayt; Salaa_dll updates the counter after each chunk and Paluu reads it.
 * Asc and Chr convert between characters and byte values.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace JalnoRa
{
    /// <summary>
    /// Exposed to COM with a late-bound dispatch interface built from the public methods, so
    /// scripting clients can create it by ProgId.
    /// </summary>
    [ProgId("DOTNET.Net_Salaus")]
    [Guid("B1D467A6-F81c-45E3-9B4A-428759544053")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComSourceInterfaces(typeof(IDorientation))]
    [ComVisible(true)]
    public class Salaus_dll

    {
        /// <summary>
        /// Returns the characters written so far by the running or last Salaa_dll call. The value
        /// is read from the static Salarrayt.palnro, so it is shared by every instance and a caller
        /// can poll it for progress.
        /// </summary>
        [return: MarshalAs(UnmanagedType.SysInt)]
        public int Paluu()
        {
            return Salarrayt.palnro;
        }

        /// <summary>
        /// Reads sFile and writes the result to kohdetiedosto_nimi, replacing any existing file,
        /// then returns that path. Only the first 32 password characters count. When decoding,
        /// filukoko is the plaintext length used to cut off block padding; 0 means the source file
        /// length.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        public string Salaa_dll([In][MarshalAs(UnmanagedType.BStr)] string sFile, [In][MarshalAs(UnmanagedType.BStr)] string sPassIn, [In][MarshalAs(UnmanagedType.Bool)] bool isEncode, [In][MarshalAs(UnmanagedType.BStr)] string kohdetiedosto_nimi, [In][MarshalAs(UnmanagedType.SysInt)] Int64 filukoko)

        {
            Int64 position = 0;
            bool isLastPart;
            int[] Key = new int[240];
            int[] input = new int[16];
            int[] pass = new int[32];
            int i = 0;
            bool paattynyt;
            int cypherindex;
            string srows, cyphertext;
            string block = null;
            // Chaining value, which is all zeros for the first block. Encoding and decoding must
            // both start from zero to match.
            int[] prev = new int[16];
            int[] temprow = new int[16];
            char[] merkit = new char[1024];
            int rowlenght;
            Int64 filukokoa;
            int rowsofar, tmp, keyindex;
            int[] source2 = new int[4];

            Salaus_dll_apu apu = new Salaus_dll_apu();

            if (filukoko == 0)
            {
                filukoko = apu.Tsekkaa_filukoko(sFile);
            }

            // filukokoa is always the real source length and sizes the chunks, while filukoko may
            // be a caller-supplied original length.
            filukokoa = apu.Tsekkaa_filukoko(sFile);

            position = 0;
            // Windows-1252 maps each byte to one character, so the character counts here equal
            // byte counts.
            StreamReader sr = new StreamReader(sFile, Encoding.GetEncoding("Windows-1252"), false);

            //Poistaa kohdetiedoston, jos on
            File.Delete(kohdetiedosto_nimi);

            // FileMode.CreateNew throws if the file exists, which is why the delete above must
            // come first.
            StreamWriter fsw = new StreamWriter(new FileStream(kohdetiedosto_nimi, FileMode.CreateNew), Encoding.GetEncoding("Windows-1252"));

            for (i = 0; i < 16; i++)
            {
                prev[i] = 0;
            }
            for (i = 0; i < sPassIn.Length && i < 32; i++)
            {
                pass[i] = Salaus_dll_apu.Asc(sPassIn[i]);
            }
            // Zero-fills the rest of the password. For "abc", entries 3 to 31 become 0; a password
            // of 32 or more characters skips this loop.
            for (i = sPassIn.Length; i <= 31; i++)
            {
                pass[i] = 0;
            }

            // Expands the 32 password values into 240 values, which is 15 round keys of 16.
            Key = apu.ExpandKey(pass, Salarrayt.sbox, Salarrayt.rcon);
            while (!(sr.EndOfStream))
            {

                rowlenght = 1024;
                // While data remains, the length becomes file length minus position. For a
                // 3000-character file at position 2048 this gives 952 and the chunk is cut to 952;
                // at position 0 it gives 3000, which is not below 1024, so the full 1024 are kept.
                if (filukoko - position + rowlenght > rowlenght)
                {
                    rowlenght = (int)filukokoa - (int)position;
                }
                else
                {
                    rowlenght = 1024;
                }
                sr.Read(merkit, 0, 1024);
                srows = new string(merkit);
                if (rowlenght < 1024)
                {
                    srows = srows.Substring(0, rowlenght);
                }

                cyphertext = "";
                cypherindex = 0;
                paattynyt = false;
                // A chunk shorter than 1024, or one that empties the reader, is the final one;
                // only that chunk may be trimmed after decoding.
                if (srows.Length < 1024 || sr.EndOfStream)
                {
                    isLastPart = true;
                }
                else
                {
                    isLastPart = false;
                }

                while (true)
                {
                    rowsofar = 16;
                    // Fewer than 16 characters are left in the chunk, so this block is the short
                    // tail.
                    if ((srows.Length - (cypherindex * 16)) < 16)
                    {
                        isEncode = true;
                        rowsofar = (srows.Length - (cypherindex * 16));
                    }
                    block = srows.Substring((cypherindex * 16), rowsofar);
                    if (block.Length < 16)
                    {
                        // Pads the short tail with null characters so that indexes up to 15 exist.
                        for (i = block.Length; i <= 16; i++)
                        {
                            block += "\0";
                        }
                    }

                    for (i = 0; i <= 15; i++)
                    {
                        // Transposes the block into a row-major 4x4 state: input[r*4+c] takes
                        // block[c*4+r], so input[1] is block[4] and input[4] is block[1].
                        input[i] = Salaus_dll_apu.Asc(block[((i % 4) * 4) + (i / 4)]);
                    }

                    //Row can be 1 or 0, that's why no -1 needed
                    if ((cypherindex + 1) * 16 >= srows.Length)
                    {
                        paattynyt = true;
                    }
                    cypherindex += 1;
                    if (true == isEncode)
                    {
                        keyindex = 0;
                        //CBC
                        //Step 1
                        for (i = 0; i <= 15; i++)
                        {
                            // Chains the plaintext with the previous cipher block and adds round
                            // key 0. The key index is transposed the same way because round keys
                            // are stored column by column.
                            input[i] = input[i] ^ prev[i] ^ Key[((i % 4) * 4) + (i / 4)];
                        }

                        // Runs 13 full rounds; the 14th, without column mixing, follows the loop.
                        for (i = 1; i <= 13; i++)
                        {
                            //Step 2
                            input[0] = Salarrayt.sbox[input[0]];
                            input[1] = Salarrayt.sbox[input[1]];
                            input[2] = Salarrayt.sbox[input[2]];
                            input[3] = Salarrayt.sbox[input[3]];

                            // Substitutes every value, then rotates row 1 left by one, row 2 by
                            // two and row 3 by three (row 3 is the same as right by one).
                            tmp = Salarrayt.sbox[input[4]];
                            input[4] = Salarrayt.sbox[input[5]];
                            input[5] = Salarrayt.sbox[input[6]];
                            input[6] = Salarrayt.sbox[input[7]];
                            input[7] = tmp;

                            tmp = Salarrayt.sbox[input[8]];
                            input[8] = Salarrayt.sbox[input[10]];
                            input[10] = tmp;

                            tmp = Salarrayt.sbox[input[9]];
                            input[9] = Salarrayt.sbox[input[11]];
                            input[11] = tmp;

                            tmp = Salarrayt.sbox[input[12]];
                            input[12] = Salarrayt.sbox[input[15]];
                            input[15] = Salarrayt.sbox[input[14]];
                            input[14] = Salarrayt.sbox[input[13]];
                            input[13] = tmp;

                            //Step 3
                            keyindex = i * 16;
                            for (int j = 0; j <= 3; j++)
                            {
                                source2[0] = input[j];
                                source2[1] = input[j + 4];
                                source2[2] = input[j + 8];
                                source2[3] = input[j + 12];
                                input[j] = Salarrayt.g2[source2[0]] ^ source2[3] ^ source2[2] ^ Salarrayt.g3[source2[1]] ^ Key[keyindex + (j * 4)];
                                input[j + 4] = Salarrayt.g2[source2[1]] ^ source2[0] ^ source2[3] ^ Salarrayt.g3[source2[2]] ^ Key[keyindex + (j * 4) + 1];
                                input[j + 8] = Salarrayt.g2[source2[2]] ^ source2[1] ^ source2[0] ^ Salarrayt.g3[source2[3]] ^ Key[keyindex + (j * 4) + 2];
                                input[j + 12] = Salarrayt.g2[source2[3]] ^ source2[2] ^ source2[1] ^ Salarrayt.g3[source2[0]] ^ Key[keyindex + (j * 4) + 3];
                            }
                        }
                        // Final round: substitution and row rotation with no mixing, plus key
                        // values 224 to 239. For example, row 1 column 0 gets Key[225] and row 0
                        // column 1 gets Key[228].
                        input[0] = Salarrayt.sbox[input[0]] ^ Key[224];
                        input[1] = Salarrayt.sbox[input[1]] ^ Key[228];
                        input[2] = Salarrayt.sbox[input[2]] ^ Key[232];
                        input[3] = Salarrayt.sbox[input[3]] ^ Key[236];

                        tmp = Salarrayt.sbox[input[4]] ^ Key[237];
                        input[4] = Salarrayt.sbox[input[5]] ^ Key[225];
                        input[5] = Salarrayt.sbox[input[6]] ^ Key[229];
                        input[6] = Salarrayt.sbox[input[7]] ^ Key[233];
                        input[7] = tmp;

                        tmp = Salarrayt.sbox[input[8]] ^ Key[234];
                        input[8] = Salarrayt.sbox[input[10]] ^ Key[226];
                        input[10] = tmp;

                        tmp = Salarrayt.sbox[input[9]] ^ Key[238];
                        input[9] = Salarrayt.sbox[input[11]] ^ Key[230];
                        input[11] = tmp;

                        tmp = Salarrayt.sbox[input[12]] ^ Key[231];
                        input[12] = Salarrayt.sbox[input[15]] ^ Key[227];
                        input[15] = Salarrayt.sbox[input[14]] ^ Key[239];
                        input[14] = Salarrayt.sbox[input[13]] ^ Key[235];
                        input[13] = tmp;

                        for (i = 0; i <= 15; i++)
                        {
                            // The new cipher block becomes the chaining value for the next block.
                            prev[i] = input[i];
                        }
                    }
                    else
                    {
                        //Decode and CBC
                        for (i = 0; i <= 15; i++)
                        {
                            // Keeps the incoming cipher block, since it must become the chaining
                            // value after this block is decoded.
                            temprow[i] = input[i];
                        }
                        // Undoes the final round: removes key values 224 to 239, reverses the row
                        // rotations and applies the inverse substitution.
                        input[0] = Salarrayt.sboxinv[input[0] ^ Key[224]];
                        input[1] = Salarrayt.sboxinv[input[1] ^ Key[228]];
                        input[2] = Salarrayt.sboxinv[input[2] ^ Key[232]];
                        input[3] = Salarrayt.sboxinv[input[3] ^ Key[236]];

                        tmp = Salarrayt.sboxinv[input[4] ^ Key[225]];
                        input[4] = Salarrayt.sboxinv[input[7] ^ Key[237]];
                        input[7] = Salarrayt.sboxinv[input[6] ^ Key[233]];
                        input[6] = Salarrayt.sboxinv[input[5] ^ Key[229]];
                        input[5] = tmp;

                        tmp = Salarrayt.sboxinv[input[8] ^ Key[226]];
                        input[8] = Salarrayt.sboxinv[input[10] ^ Key[234]];
                        input[10] = tmp;

                        tmp = Salarrayt.sboxinv[input[9] ^ Key[230]];
                        input[9] = Salarrayt.sboxinv[input[11] ^ Key[238]];
                        input[11] = tmp;

                        tmp = Salarrayt.sboxinv[input[12] ^ Key[227]];
                        input[12] = Salarrayt.sboxinv[input[13] ^ Key[231]];
                        input[13] = Salarrayt.sboxinv[input[14] ^ Key[235]];
                        input[14] = Salarrayt.sboxinv[input[15] ^ Key[239]];
                        input[15] = tmp;
                        // Undoes rounds 13 down to 1. Each pass removes that round's key, reverses
                        // the column mixing with the g14, g11, g13 and g9 tables, and then
                        // reverses rotation and substitution.
                        for (i = 13; i >= 1; i--)
                        {
                            keyindex = i * 16;
                            for (int j = 0; j <= 3; j++)
                            {
                                source2[0] = input[j] ^ Key[keyindex + (j * 4)];
                                source2[1] = input[j + 4] ^ Key[keyindex + (j * 4) + 1];
                                source2[2] = input[j + 8] ^ Key[keyindex + (j * 4) + 2];
                                source2[3] = input[j + 12] ^ Key[keyindex + (j * 4) + 3];
                                input[j] = Salarrayt.g14[source2[0]] ^ Salarrayt.g9[source2[3]] ^ Salarrayt.g13[source2[2]] ^ Salarrayt.g11[source2[1]];
                                input[j + 4] = Salarrayt.g14[source2[1]] ^ Salarrayt.g9[source2[0]] ^ Salarrayt.g13[source2[3]] ^ Salarrayt.g11[source2[2]];
                                input[j + 8] = Salarrayt.g14[source2[2]] ^ Salarrayt.g9[source2[1]] ^ Salarrayt.g13[source2[0]] ^ Salarrayt.g11[source2[3]];
                                input[j + 12] = Salarrayt.g14[source2[3]] ^ Salarrayt.g9[source2[2]] ^ Salarrayt.g13[source2[1]] ^ Salarrayt.g11[source2[0]];
                            }

                            input[0] = Salarrayt.sboxinv[input[0]];
                            input[1] = Salarrayt.sboxinv[input[1]];
                            input[2] = Salarrayt.sboxinv[input[2]];
                            input[3] = Salarrayt.sboxinv[input[3]];

                            tmp = Salarrayt.sboxinv[input[4]];
                            input[4] = Salarrayt.sboxinv[input[7]];
                            input[7] = Salarrayt.sboxinv[input[6]];
                            input[6] = Salarrayt.sboxinv[input[5]];
                            input[5] = tmp;
                            tmp = Salarrayt.sboxinv[input[8]];
                            input[8] = Salarrayt.sboxinv[input[10]];
                            input[10] = tmp;
                            tmp = Salarrayt.sboxinv[input[9]];
                            input[9] = Salarrayt.sboxinv[input[11]];
                            input[11] = tmp;
                            tmp = Salarrayt.sboxinv[input[12]];
                            input[12] = Salarrayt.sboxinv[input[13]];
                            input[13] = Salarrayt.sboxinv[input[14]];
                            input[14] = Salarrayt.sboxinv[input[15]];
                            input[15] = tmp;
                        }
                        keyindex = 0;
                        for (i = 0; i <= 15; i++)
                        {
                            // Removes round key 0 and the previous cipher block to recover the
                            // plaintext, then stores this block's ciphertext as the next chaining
                            // value.
                            input[i] = input[i] ^ Key[((i % 4) * 4) + (i / 4)] ^ prev[i];
                            prev[i] = temprow[i];
                        }
                    }

                    for (i = 0; i <= 15; i++)
                    {
                        // Reads the state back in transposed order, so block order is restored,
                        // and turns each value into a character.
                        cyphertext += Salaus_dll_apu.Chr(input[(i % 4) * 4 + (i / 4)]);
                    }

                    if (paattynyt == true)
                    {
                        break;
                    }
                }
                //Jos paattynyt normi
                if (isLastPart && false == isEncode && filukoko > 0 && filukoko > position)
                {
                    // Cuts decoded output to the original length. For a 20-character plaintext,
                    // encoding writes 32 characters; decoding with filukoko 20 at position 0 keeps
                    // 20.
                    cyphertext = cyphertext.Substring(0, (int)filukoko - (int)position);
                }
                position += cyphertext.Length;
                // Publishes progress for Paluu after each chunk.
                Salarrayt.palnro = (int)position;
                fsw.Write(cyphertext);

            }

            sr.Close();
            fsw.Close();
            return kohdetiedosto_nimi;
        }

    }

    /// <summary>
    /// Character and byte conversion, key expansion and file-size helpers used by Salaa_dll.
    /// </summary>
    public class Salaus_dll_apu
    {
        //VB6 Asc Function
        public static int Asc(Char c)
        {
            // Characters below 128 keep their code. Others take their Windows-1252 byte value; if
            // the encoding yields two bytes, they combine big-endian.
            int code = c;
            if (code >= 128)
            {
                Byte[] bytes = new Byte[2];
                if (System.Text.Encoding.GetEncoding("Windows-1252").GetBytes(new char[] { c }, 0, 1, bytes, 0) == 1)
                {
                    code = bytes[0];
                }
                else
                {
                    code = (bytes[0] << 8) | bytes[1];
                }
            }
            return code;
        }

        public static string Chr(int src)
        {
            // Keeps only the first byte BitConverter returns, which on little-endian platforms is
            // the low byte. For example, 0x141 becomes 0x41, and the result is decoded as one
            // Windows-1252 character.
            return System.Text.Encoding.GetEncoding("Windows-1252").GetString(new byte[] { System.BitConverter.GetBytes(src)[0] });
        }
        /// <summary>
        /// Builds 240 values from a 32-value key. Each step of 4 derives one word from the word
        /// before it and the word 32 positions back.
        /// </summary>
        public int[] ExpandKey(int[] Key, int[] box, int[] rcon)
        {
            int rcon_index;
            int[] temp_row = new int[4];
            int[] Key_expanded = new int[240];
            rcon_index = 1;
            int i = 0;
            for (; i <= 31; i++)
            {
                Key_expanded[i] = Key[i];
            }
            // Runs for i = 32, 36, ..., 236, which is 52 words.
            for (i = 32; i <= 239; i += 4)
            {
                temp_row[0] = Key_expanded[i - 4];
                temp_row[1] = Key_expanded[i - 3];
                temp_row[2] = Key_expanded[i - 2];
                temp_row[3] = Key_expanded[i - 1];
                // At each multiple of 32 (i = 32, 64, ..., 224), the word is rotated, substituted
                // and mixed with rcon; rcon_index therefore runs from 1 to 7.
                if (i % 32 == 0)
                {
                    temp_row = this.KeyScheduleCore(temp_row, rcon_index, box, rcon);
                    rcon_index++;
                }
                // Halfway between those steps (i = 48, 80, ...), the word is only substituted.
                if (i % 32 == 16)
                {
                    temp_row[0] = box[temp_row[0]];
                    temp_row[1] = box[temp_row[1]];
                    temp_row[2] = box[temp_row[2]];
                    temp_row[3] = box[temp_row[3]];
                }
                Key_expanded[i] = Key_expanded[i - 32] ^ temp_row[0];
                Key_expanded[i + 1] = Key_expanded[i - 31] ^ temp_row[1];
                Key_expanded[i + 2] = Key_expanded[i - 30] ^ temp_row[2];
                Key_expanded[i + 3] = Key_expanded[i - 29] ^ temp_row[3];
            }
            return Key_expanded;
        }

        /// <summary>
        /// Rotates the word left by one, since (n+5)%4 picks row[1], row[2], row[3], row[0]. It
        /// substitutes each value through box and XORs rcon[rcon_index] into the first.
        /// </summary>
        public int[] KeyScheduleCore(int[] row, int rcon_index, int[] box, int[] rcon)
        {
            int[] new_row = new int[4];
            for (int n_count = 0; n_count <= 3; n_count++)
            {
                new_row[n_count] = box[row[(n_count + 5) % 4]];
            }
            new_row[0] = new_row[0] ^ rcon[rcon_index];
            return new_row;
        }

        /// <summary>
        /// Returns the file length in bytes from FileInfo, which throws if the file does not exist.
        /// </summary>
        public Int64 Tsekkaa_filukoko(string filu)
        {


            // Create a new file info object.
            FileInfo file = new FileInfo(filu);

            // Return the file size.
            return file.Length;

        }
    }

}//namespace
