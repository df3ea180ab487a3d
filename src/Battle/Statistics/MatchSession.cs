using System;

namespace Battle.Statistics
{
    /// <summary>
    /// One played match; times are Unix seconds. Kept as JSON by MatchSessionService.
    /// </summary>
    [Serializable]
    public class MatchSession
    {
        public long StartTime;
        public long EndTime;
        public int Level;
        public int EarnedCoins;
        public int SpentCoins;
        public int HitCount;
    }
}
