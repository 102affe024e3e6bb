namespace JalnoRa
{
    /// <summary>
    /// AES tables (FIPS-197) that Salaus_dll reads, computed once, and the progress of the last run.
    /// </summary>
    internal static class Salarrayt
    {
        public static int palnro;

        public static int[] sbox = new int[256];
        public static int[] sboxinv = new int[256];
        public static int[] rcon = new int[256];
        public static int[] g2 = Kertotaulu(2);
        public static int[] g3 = Kertotaulu(3);
        public static int[] g9 = Kertotaulu(9);
        public static int[] g11 = Kertotaulu(11);
        public static int[] g13 = Kertotaulu(13);
        public static int[] g14 = Kertotaulu(14);

        static Salarrayt()
        {
            for (int i = 0; i < 256; i++)
            {
                // The multiplicative inverse in GF(2^8) (0 for 0), then the affine transformation.
                int inv = 0;
                for (int j = 1; j < 256 && inv == 0; j++)
                {
                    if (Kerro(i, j) == 1)
                    {
                        inv = j;
                    }
                }
                int s = inv ^ 0x63;
                for (int k = 1; k <= 4; k++)
                {
                    s ^= ((inv << k) | (inv >> (8 - k))) & 0xff;
                }
                sbox[i] = s;
                sboxinv[s] = i;
            }
            // rcon[i] is x^(i-1); rcon[0] is x^-1, so doubling it gives rcon[1] = 1.
            rcon[0] = 0x8d;
            for (int i = 1; i < 256; i++)
            {
                rcon[i] = Kerro(rcon[i - 1], 2);
            }
        }

        static int[] Kertotaulu(int kerroin)
        {
            int[] taulu = new int[256];
            for (int i = 0; i < 256; i++)
            {
                taulu[i] = Kerro(i, kerroin);
            }
            return taulu;
        }

        // Multiplication in AES's GF(2^8), modulo x^8 + x^4 + x^3 + x + 1.
        static int Kerro(int a, int b)
        {
            int tulo = 0;
            for (; b > 0; b >>= 1)
            {
                if ((b & 1) != 0)
                {
                    tulo ^= a;
                }
                a <<= 1;
                if (a > 0xff)
                {
                    a ^= 0x11b;
                }
            }
            return tulo;
        }
    }
}
