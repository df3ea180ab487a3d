/*
 * Answers lookups over the data that G.DataCenter has loaded: the Level settings for a level
 * number, the default block weights, a ball by id, and a ball's rarity type. It holds no state of
 * its own and reads G.DataCenter on every call, so it gives results only after G.Init has finished
 * loading.
 */
using System;
using System.Collections.Generic;
using Data.Collection;
using UnityEngine;

namespace Data
{
    public class DataService
    {
        public DataCenter DataCenter
        {
            get { return G.DataCenter; }
        }

        // Game property
        public Level GetDataForLevel(int level)
        {
            // Turns the 1-based level into a 0-based index and wraps it: level 1 gives 0, and
            // level 305 gives 304 % 300 = 4. Level 0 or below stays negative, because C# % keeps
            // the sign of the dividend, and then fails the range check below.
            level--;
            level %= C.LoopOverLevels;

            var levels = DataCenter.Levels;

            // Only the first and last entries are checked, which assumes the ranges are sorted
            // ascending. An empty list throws ArgumentOutOfRangeException at levels[0]. A gap
            // between ranges passes this check, matches nothing in the loop and returns null.
            if (level < levels[0].StartLevel || level > levels[levels.Count - 1].EndLevel)
            {
                throw new IndexOutOfRangeException();
            }

            for (int i = 0, iMax = levels.Count; i < iMax; i++)
            {
                var l = levels[i];

                if (level >= l.StartLevel && level <= l.EndLevel)
                {
                    return l;
                }
            }

            return null;
        }

        public IList<BlockWeightByType> GetDefaultBlockWeights()
        {
            return DataCenter.DefaultBlockWeights;
        }

        /// <summary>
        /// Linear search over Balls using ordinal string ==. The first match wins, and an unknown
        /// id returns null.
        /// </summary>
        public BallData FindBallDataById(string ballId)
        {
            var balls = G.DataCenter.Balls;

            for (int i = 0, iMax = balls.Count; i < iMax; i++)
            {
                var b = balls[i];
                if (b.Id == ballId)
                {
                    return b;
                }
            }

            return null;
        }

        /// <summary>
        /// Collections are checked in the order Common, Rare, Epic, Legend, Lite, so a ball listed
        /// in several of them gets the first type that matches. An id not found in Balls returns
        /// COMMON, the same result as a real common ball.
        /// </summary>
        public BallType GetTypeByBallId(string ballId)
        {
            var ballData = FindBallDataById(ballId);

            if (ballData != null)
            {
                if (G.DataCenter.CommonBallCollection.ListBall.Contains(ballData))
                {
                    return BallType.COMMON;
                }
                if (G.DataCenter.RareBallCollection.ListBall.Contains(ballData))
                {
                    return BallType.RARE;
                }
                if (G.DataCenter.EpicBallCollection.ListBall.Contains(ballData))
                {
                    return BallType.EPIC;
                }
                if (G.DataCenter.LegendBallCollection.ListBall.Contains(ballData))
                {
                    return BallType.LEGEND;
                }
                if (G.DataCenter.LiteBallCollection.ListBall.Contains(ballData))
                {
                    return BallType.LITE;
                }
            }
            return BallType.COMMON;
        }
    }
}
