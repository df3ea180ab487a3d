using System;

namespace Battle.Statistics
{
    /// <summary>
    /// One gacha roll: the ball it gave and the coins it cost. Kept as JSON by GachaSessionService.
    /// </summary>
    [Serializable]
    public class GachaSession
    {
        public string BallId;
        public int Cost;
        public long TimeStamp;
    }
}
