using System;
using GameServices;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Sign-in and the best-level leaderboard of the platform game service. Scores are sent and
    /// loaded only when signed in; a loaded score goes to the callback set last.
    /// </summary>
    public static class GameServiceManager
    {
        private const string LeaderboardId = "best_level";

        private static Action<int> _loadScoreCallback;

        public static void Authenticate()
        {
            if (GameService.IsAuthenticated)
            {
                return;
            }
            GameService.Authenticate(success => Debug.Log("[GameService] signed in: " + success));
        }

        public static void SendScore(int score)
        {
            if (GameService.IsAuthenticated)
            {
                GameService.ReportScore(score, LeaderboardId, null);
            }
        }

        public static void SetLoadScoreCallback(Action<int> callback)
        {
            _loadScoreCallback = callback;
        }

        public static void LoadScore()
        {
            if (!GameService.IsAuthenticated)
            {
                return;
            }
            GameService.LoadScore(LeaderboardId, score =>
            {
                if (_loadScoreCallback != null)
                {
                    _loadScoreCallback((int)score);
                }
            });
        }

        /// <summary>
        /// Signs in first when needed.
        /// </summary>
        public static void ShowLeaderboard()
        {
            if (GameService.IsAuthenticated)
            {
                GameService.ShowLeaderboardUI(LeaderboardId);
            }
            else
            {
                GameService.Authenticate(success =>
                {
                    if (success)
                    {
                        GameService.ShowLeaderboardUI(LeaderboardId);
                    }
                });
            }
        }
    }
}
