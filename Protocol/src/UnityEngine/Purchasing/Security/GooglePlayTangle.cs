/*
 * Mirrors the Apple class for Google Play: its Base64 field is decoded once at class
 * initialization, and Data passes those bytes with the fifteen-entry list and the integer to the
 * same static helper, returning its result.
 */
namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        private static byte[] data = System.Convert.FromBase64String("5K2I5TTCMc7HAMVi2jeK1d+k0JZT4Ph16WH8GjnlSo/3fX7INasX+xxLCndSUuvUJB6y3kIDy8oWCs8d1yicDVlK96zoF1XlJjo8WtEHIsda2dfY6FrZ0tpa2dnYctiGG8zc/87uv1PJlYYJ4d9h3t+S4t/hu9qTs7z1hkm8HFqEWZ0pkaSwHe0oRK1JqS170a4QHprWN6Y1UT6oI63UFWA80DKTp33zXT18FZUi1iYQKSHh6J4NTTpk7oz14z7f9Q70+WfWFtPoWtn66NXe0fJekF4v1dnZ2d3Y29HsH+ZOOtnxkYpGKKifJLgsWkvOrLXaNzalL1ntNw6+P8zvg1Iy3lsvvhtMGPKySB4cLEkjwNv1x1j20v4CQfrgsrlaXdrb2djZ");
        private static int[] order = new int[] { 12,9,11,4,9,5,9,8,10,10,12,12,12,13,14 };
        private static int key = 216;

        public static byte[] Data()
        {
        	return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
