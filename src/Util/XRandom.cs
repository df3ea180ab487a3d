using System;

namespace Util
{
    /// <summary>
    /// The game's random numbers.
    /// </summary>
    public static class XRandom
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// min inclusive, max exclusive.
        /// </summary>
        public static int Range(int min, int max)
        {
            return _random.Next(min, max);
        }

        public static bool NextBool()
        {
            return _random.Next(2) == 0;
        }

        /// <summary>
        /// In [0, 1).
        /// </summary>
        internal static double NextDouble()
        {
            return _random.NextDouble();
        }
    }
}
