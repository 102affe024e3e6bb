using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JalnoRa;
using Xunit;

namespace Tests
{
    public class JalnoRaTests
    {
        // Its non-ASCII characters are Windows-1252 bytes whatever the locale.
        const string Salasana = "Salasana€ä";

        // Every byte value, in a file of the given length.
        static byte[] Tavut(int pituus) => Enumerable.Range(0, pituus).Select(i => (byte)(i * 7)).ToArray();

        readonly string kansio = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        // The framework's AES-256-CBC with a zero IV and zero padding; the key is the password's
        // Windows-1252 bytes cut or padded with zeros to 32.
        static byte[] Aes(byte[] data, string salasana = Salasana)
        {
            using (var aes = new AesManaged { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros, IV = new byte[16] })
            {
                byte[] avain = new byte[32];
                byte[] tavut = Encoding.GetEncoding("Windows-1252").GetBytes(salasana);
                Array.Copy(tavut, avain, Math.Min(tavut.Length, 32));
                aes.Key = avain;
                return aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            }
        }

        // Only the first 32 characters of a longer password make the key.
        [Theory]
        [InlineData(Salasana)]
        [InlineData(Salasana + "0123456789012345678901234")]
        public void EncryptsAsAes256CbcAndReportsProgress(string salasana)
        {
            string lahde = Path.Combine(kansio, "lahde.bin"), kohde = Path.Combine(kansio, "salattu.bin");
            File.WriteAllBytes(lahde, Tavut(1300));
            var salaus = new Salaus_dll();

            Assert.Equal(kohde, salaus.Salaa_dll(lahde, salasana, true, kohde, 0));

            Assert.Equal(Aes(Tavut(1300), salasana), File.ReadAllBytes(kohde));
            Assert.Equal(1312, salaus.Paluu());
        }

        // With the original size the padding is cut off, also when the encrypted file is exactly
        // 1024 bytes; with 0 it stays.
        [Theory]
        [InlineData(1300, 1300, 1300)]
        [InlineData(1300, 0, 1312)]
        [InlineData(1020, 1020, 1020)]
        public void DecryptsToTheGivenSize(int pituus, long koko, int odotettu)
        {
            string salattu = Path.Combine(kansio, "salattu.bin"), kohde = Path.Combine(kansio, "purettu.bin");
            File.WriteAllBytes(salattu, Aes(Tavut(pituus)));
            var salaus = new Salaus_dll();

            Assert.Equal(kohde, salaus.Salaa_dll(salattu, Salasana, false, kohde, koko));

            byte[] purettu = File.ReadAllBytes(kohde);
            Assert.Equal(Tavut(pituus).Concat(new byte[12]).Take(odotettu), purettu);
            Assert.Equal(odotettu, salaus.Paluu());
        }
    }
}
