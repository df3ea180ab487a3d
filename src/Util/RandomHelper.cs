using System.Collections.Generic;

namespace Util
{
    public static class RandomHelper
    {
        /// <summary>
        /// Index drawn with probability weight / total; a zero weight is never drawn. With no
        /// positive weight the last index is returned.
        /// </summary>
        public static int WeightedChoice(IList<float> weights)
        {
            float total = 0;
            for (int i = 0; i < weights.Count; i++)
            {
                total += weights[i];
            }

            float r = (float)(XRandom.NextDouble() * total);
            for (int i = 0; i < weights.Count; i++)
            {
                if (r < weights[i])
                {
                    return i;
                }
                r -= weights[i];
            }
            return weights.Count - 1;
        }

        /// <summary>
        /// One element, all equally likely.
        /// </summary>
        public static T Choice<T>(this IList<T> list)
        {
            return list[XRandom.Range(0, list.Count)];
        }
    }
}
