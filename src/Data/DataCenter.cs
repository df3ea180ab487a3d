/*
 * Loads the game's fixed data from Unity Resources assets and keeps it in memory: the level table
 * with default block weights, the achievement list and five ball collections. LoadAllData is a
 * coroutine that requests one asset at a time and waits for each before starting the next, then
 * builds the ball list from the lite collection. Each list property wraps a field that stays null
 * until that load has run, so reading Levels, DefaultBlockWeights, ListAchievementData or Balls
 * earlier throws NullReferenceException. G.Init waits for LoadAllData before it loads profile and
 * session data.
 */
using System.Collections;
using System.Collections.Generic;
using Data.Achievement;
using Data.Collection;
using UnityEngine;

namespace Data
{
    public class DataCenter
    {
        private List<Level> _levels;
        private List<BlockWeightByType> _defaultBlockWeights;
        private List<AchievementItem> _listAchievementData;
        private List<BallData> _balls;

        // balls
        private BallCollection _commonBallCollection;
        private BallCollection _rareBallCollection;
        private BallCollection _epicBallCollection;
        private BallCollection _legendBallCollection;
        private BallCollection _liteBallCollection;

        // Ball collection
        public BallCollection CommonBallCollection => _commonBallCollection;
        public BallCollection RareBallCollection => _rareBallCollection;
        public BallCollection EpicBallCollection => _epicBallCollection;
        public BallCollection LegendBallCollection => _legendBallCollection;
        public BallCollection LiteBallCollection => _liteBallCollection;

        // Level property
        public IList<Level> Levels => _levels.AsReadOnly();
        public IList<BlockWeightByType> DefaultBlockWeights => _defaultBlockWeights.AsReadOnly();

        // Achievement property
        public IList<AchievementItem> ListAchievementData => _listAchievementData.AsReadOnly();
        public IList<BallData> Balls => _balls.AsReadOnly();

        /// <summary>
        /// Each yield return of a ResourceRequest suspends the coroutine until Unity finishes that
        /// load, so isDone is true afterwards and an else branch throws only when the enumerator is
        /// stepped without waiting. If no asset exists at a path, the asset is null. For levels and
        /// achievements, the member access after the cast then throws NullReferenceException; a
        /// null ball collection is stored as it is. Any exception ends the coroutine, leaving every
        /// later field unset.
        /// </summary>
        public IEnumerator LoadAllData()
        {
            // load data level
            var levelReq = Resources.LoadAsync<SLevel>(C.ResPaths.LevelsDataPath);

            yield return levelReq;

            if (levelReq.isDone)
            {
                _levels = ((SLevel) levelReq.asset).Levels;
                _defaultBlockWeights = ((SLevel) levelReq.asset).DefaultBlockWeights;
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            // Load data Achievement
            var achievement = Resources.LoadAsync<ListAchievementData>(C.ResPaths.AchievementDataPath);

            yield return achievement;

            if (achievement.isDone)
            {
                _listAchievementData = ((ListAchievementData) achievement.asset).ListAchievement;
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            // Load ball data
            var commonBallCollection = Resources.LoadAsync<BallCollection>(C.ResPaths.CommonBallDataPath);

            yield return commonBallCollection;

            if (commonBallCollection.isDone)
            {
                _commonBallCollection = ((BallCollection) commonBallCollection.asset);
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            var rareBallCollection = Resources.LoadAsync<BallCollection>(C.ResPaths.RareBallDataPath);

            yield return rareBallCollection;

            if (rareBallCollection.isDone)
            {
                _rareBallCollection = ((BallCollection) rareBallCollection.asset);
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            var epicBallCollection = Resources.LoadAsync<BallCollection>(C.ResPaths.EpicBallDataPath);

            yield return epicBallCollection;

            if (epicBallCollection.isDone)
            {
                _epicBallCollection = ((BallCollection) epicBallCollection.asset);
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            var legendBallCollection = Resources.LoadAsync<BallCollection>(C.ResPaths.LegendBallDataPath);

            yield return legendBallCollection;

            if (legendBallCollection.isDone)
            {
                _legendBallCollection = ((BallCollection) legendBallCollection.asset);
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            var liteBallCollection = Resources.LoadAsync<BallCollection>(C.ResPaths.LiteBallDataPath);

            yield return liteBallCollection;

            if (liteBallCollection.isDone)
            {
                _liteBallCollection = ((BallCollection) liteBallCollection.asset);
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            // Runs after all loads so that the lite collection is present. If that asset was not
            // found, reading its ListBall throws here.
            rebuildListBall();

        }

        /// <summary>
        /// Replaces _balls with a fresh list holding only the lite collection's balls. The common,
        /// rare, epic and legend collections are exposed as separate properties but never added
        /// here, so Balls and DataService.FindBallDataById see lite balls only.
        /// </summary>
        private void rebuildListBall()
        {
            _balls = new List<BallData>();
            _balls.AddRange(_liteBallCollection.ListBall);
        }
    }
}
