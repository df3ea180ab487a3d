// Stand-in for UnityEngine.Random: only the members this project calls; a real pseudo-random source.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        // Upper bound excluded.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
                return minInclusive;
            return _random.Next(minInclusive, maxExclusive);
        }

        // Both bounds included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
        }

        // A random point inside the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                        return p;
                }
            }
        }
    }
}
