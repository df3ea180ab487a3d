using System;
using Data.Achievement;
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

            Assert.Same(levels[levels.Count - 1], G.DataService.GetDataForLevel(300));
            Assert.Same(G.DataService.GetDataForLevel(1), G.DataService.GetDataForLevel(301));
            Assert.Throws<IndexOutOfRangeException>(() => G.DataService.GetDataForLevel(0));
        }

        [Fact]
        public void TheProfileKeepsCoinsBestLevelBallsAndAchievementsThroughASaveAndReload()
        {
            World.FreshWithData();
            var profile = G.ProfileService;
            int coins = profile.Coin;
            // The last ball of the data, not the default one.
            string ball = G.DataCenter.Balls[G.DataCenter.Balls.Count - 1].Id;

            profile.AddCoin(120);
            profile.SetBestLevel(42);
            profile.CollectBall(ball);
            profile.AddAchievementUnit(AchievementID.BLOCK_MINATOR, 7);
            profile.Save();
            G.Reload();

            Assert.Equal(coins + 120, G.ProfileService.Coin);
            Assert.Equal(42, G.ProfileService.BestLevel);
            Assert.True(G.ProfileService.IsBallCollected(ball));
            Assert.Equal(7, G.ProfileService.GetAchievementUnit(AchievementID.BLOCK_MINATOR));
        }
    }
}
