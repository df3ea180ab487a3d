/*
 * Draws a key at random with odds in proportion to its priority, adding up the priorities and
 * walking its own copy of the table on each call.
 */
using System.Collections.Generic;

namespace Util
{
    /// <summary>
    /// Draws a key with probability priority / total priority. An empty table gives default(T).
    /// </summary>
    public class PrioritisedRandomGenerator<T>
    {
        private readonly Dictionary<T, int> _priorities;

        public PrioritisedRandomGenerator(Dictionary<T, int> priorities)
        {
            // The table is copied, so later edits to the caller's dictionary do not change the
            // draws.
            _priorities = new Dictionary<T, int>(priorities);
        }

        public T GetRandom()
        {
            int total = 0;
            foreach (var priority in _priorities.Values)
            {
                total += priority;
            }
            if (total <= 0)
            {
                return default(T);
            }

            int r = XRandom.Range(0, total);
            foreach (var pair in _priorities)
            {
                // Example with a=1 and b=3, so the total is 4 and r is 0 to 3: r=0 gives a, while
                // r=2 fails a, drops to 1 and gives b.
                if (r < pair.Value)
                {
                    return pair.Key;
                }
                r -= pair.Value;
            }
            return default(T);
        }
    }
}
