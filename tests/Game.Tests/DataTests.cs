/*
 * Checks level lookup, profile persistence, the new-ball notice and the ball collect effect
 * against the game's loaded data. Every test starts from World.FreshWithData or World.Fresh and
 * then works through the G services. The persistence tests write values, call G.Reload and read
 * them back through G again.
 */
using System;
using Data.Achievement;
using Data.Collection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DataTests
    {
        [Fact]
        public void LevelsPast300WrapToTheFirstRangesAndALevelOutsideTheRangesThrows()
        {
            World.FreshWithData();
            var levels = G.DataCenter.Levels;

            // The test expects level 300 to give the last entry of the data's level list and 301
            // to give the same object as level 1. Level 0 must throw IndexOutOfRangeException
            // instead of being clamped.
            Assert.Same(levels[levels.Count - 1], G.DataService.GetDataForLevel(300));
            Assert.Same(G.DataService.GetDataForLevel(1), G.DataService.GetDataForLevel(301));
            Assert.Throws<IndexOutOfRangeException>(() => G.DataService.GetDataForLevel(0));
        }

        [Fact]
        public void TheProfileKeepsCoinsBestLevelBallsAndAchievementsThroughASaveAndReload()
        {
            World.FreshWithData();
            var profile = G.ProfileService;
            // This is a baseline, because a fresh profile may already hold coins; the assert adds
            // 120 to it.
            int coins = profile.Coin;
            // The last ball of the data, not the default one.
            string ball = G.DataCenter.Balls[G.DataCenter.Balls.Count - 1].Id;

            profile.AddCoin(120);
            profile.SetBestLevel(42);
            profile.CollectBall(ball);
            profile.AddAchievementUnit(AchievementID.BLOCK_MINATOR, 7);
            profile.Save();
            // The asserts read G.ProfileService again rather than profile, so they check what the
            // reload produced and not the object that was written to.
            G.Reload();

            Assert.Equal(coins + 120, G.ProfileService.Coin);
            Assert.Equal(42, G.ProfileService.BestLevel);
            Assert.True(G.ProfileService.IsBallCollected(ball));
            Assert.Equal(7, G.ProfileService.GetAchievementUnit(AchievementID.BLOCK_MINATOR));
        }

        [Fact]
        public void TheTypedNewBallCountSkipsASavedIdWithNoBallData()
        {
            World.FreshWithData();
            // Only the second id has ball data. A count of 1 for COMMON means the unknown id was
            // skipped after the reload, with no count and no exception.
            G.CollectionNotif.AddNewBall("ball_no_longer_in_data");
            G.CollectionNotif.AddNewBall("ball_common_basic_2");
            G.Reload();

            Assert.Equal(1, G.CollectionNotif.GetNumNewBall((int)BallType.COMMON));
        }

        [Fact]
        public void TheBallEffectOnLongFramesReachesItsTargetRunsItsCallbackAndIsRemoved()
        {
            World.Fresh();
            var effect = Scenes.Build<UI.CollectBallEffect>();
            bool done = false;
            // 0.06 s frames step 1.2 units, more than twice the 0.5 stop distance.
            effect.StartAnim(new Vector3(1.8f, 0f, 0f), Vector3.zero, 2f, () => done = true);

            // This runs up to 200 frames of 0.06 s each; effect == null uses UnityEngine.Object's
            // equality, which reports destroyed objects as null. Suppose each frame moves the
            // effect a fixed 1.2 toward the target. From 1.8 away, the first frame leaves 0.6,
            // which is above the 0.5 stop distance. The next frame overshoots to 0.6 on the far
            // side. An effect that only stopped inside 0.5 would swing back and forth forever, so
            // the test requires it to end anyway.
            Assert.True(PlayerLoop.RunUntil(() => effect == null, 200, 0.06f), "the effect is still there");
            Assert.True(done);
        }
    }
}
