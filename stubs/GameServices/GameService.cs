// Stand-in for the platform game service (player sign-in and leaderboards), which is not rebuilt:
// only what Util.GameServiceManager calls. Sign-in succeeds at once as a local player, offline;
// the leaderboards are kept in memory for the run.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameServices
{
    public static class GameService
    {
        private static readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();

        public static bool IsAuthenticated { get; private set; }

        public static void Authenticate(Action<bool> callback)
        {
            IsAuthenticated = true;
            if (callback != null)
                callback(true);
        }

        /// <summary>
        /// Keeps the best score of each leaderboard.
        /// </summary>
        public static void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            long best;
            if (!_bestScores.TryGetValue(leaderboardId, out best) || score > best)
                _bestScores[leaderboardId] = score;
            if (callback != null)
                callback(IsAuthenticated);
        }

        /// <summary>
        /// The player's best score on the leaderboard, 0 when there is none.
        /// </summary>
        public static void LoadScore(string leaderboardId, Action<long> callback)
        {
            long best;
            _bestScores.TryGetValue(leaderboardId, out best);
            callback(best);
        }

        public static void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("[GameService] leaderboard " + leaderboardId);
        }
    }
}
