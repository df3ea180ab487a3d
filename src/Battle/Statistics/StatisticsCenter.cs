using System;
using UnityEngine;

namespace Battle.Statistics
{
    /// <summary>
    /// Counts what happens in the current match (coins in and out, block hits) and makes the
    /// session records that MatchSessionService and GachaSessionService keep.
    /// </summary>
    public class StatisticsCenter
    {
        private MatchSession _match;

        public void GetCoins(int coins)
        {
            current().EarnedCoins += coins;
        }

        public void UseCoins(int coins)
        {
            current().SpentCoins += coins;
        }

        public void IncHitCount()
        {
            current().HitCount++;
        }

        public void NewMatch()
        {
            _match = new MatchSession { StartTime = GetTimeStamp() };
        }

        /// <summary>
        /// Closes the current match at the given level and hands it back; the next count starts a
        /// new one.
        /// </summary>
        public MatchSession EndMatch(int level)
        {
            var match = current();
            match.Level = level;
            match.EndTime = GetTimeStamp();
            _match = null;
            return match;
        }

        public GachaSession NewGacha(string ballId, int cost)
        {
            return new GachaSession { BallId = ballId, Cost = cost, TimeStamp = GetTimeStamp() };
        }

        public DeviceInfo GetDeviceInfo()
        {
            return new DeviceInfo
            {
                Platform = Environment.OSVersion.Platform.ToString(),
                OSVersion = Environment.OSVersion.VersionString,
                Name = Application.productName,
                Country = Util.NativeHelper.GetCountryCode()
            };
        }

        /// <summary>
        /// Unix time in seconds (UTC).
        /// </summary>
        public long GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// A match resumed from a save had no NewMatch: it starts when first counted.
        /// </summary>
        private MatchSession current()
        {
            if (_match == null)
            {
                NewMatch();
            }
            return _match;
        }
    }
}
