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
        const string Salasana = "Salasana€ä";

        // Over 1024 bytes, every byte value, and a length that is not a multiple of 16.
        static readonly byte[] Alkuperainen = Enumerable.Range(0, 1300).Select(i => (byte)(i * 7)).ToArray();

        readonly string kansio = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        // The framework's AES-256-CBC with a zero IV and zero padding; the key is the password's
        // Windows-1252 bytes padded with zeros to 32.
        static byte[] Aes(byte[] data)
        {
            using (var aes = new AesManaged { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros, IV = new byte[16] })
            {
                byte[] avain = new byte[32];
                Encoding.GetEncoding("Windows-1252").GetBytes(Salasana).CopyTo(avain, 0);
                aes.Key = avain;
                return aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            }
        }

        [Fact]
        public void EncryptsAsAes256CbcAndReportsProgress()
        {
            string lahde = Path.Combine(kansio, "lahde.bin"), kohde = Path.Combine(kansio, "salattu.bin");
            File.WriteAllBytes(lahde, Alkuperainen);
            var salaus = new Salaus_dll();

            Assert.Equal(kohde, salaus.Salaa_dll(lahde, Salasana, true, kohde, 0));

            Assert.Equal(Aes(Alkuperainen), File.ReadAllBytes(kohde));
            Assert.Equal(1312, salaus.Paluu());
        }

        // With the original size the padding is cut off; with 0 it stays.
        [Theory]
        [InlineData(1300, 1300)]
        [InlineData(0, 1312)]
        public void DecryptsToTheGivenSize(long koko, int odotettu)
        {
            string salattu = Path.Combine(kansio, "salattu.bin"), kohde = Path.Combine(kansio, "purettu.bin");
            File.WriteAllBytes(salattu, Aes(Alkuperainen));
            var salaus = new Salaus_dll();

            Assert.Equal(kohde, salaus.Salaa_dll(salattu, Salasana, false, kohde, koko));

            byte[] purettu = File.ReadAllBytes(kohde);
            Assert.Equal(Alkuperainen.Concat(new byte[12]).Take(odotettu), purettu);
            Assert.Equal(odotettu, salaus.Paluu());
        }
    }
}
