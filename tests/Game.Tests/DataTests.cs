using Data.Collection;
using Xunit;

namespace Game.Tests
{
    public class DataTests
    {
        [Fact]
        public void InitLoadsTheShippedDataSoALevelsRangeAndTheDefaultBallCanBeRead()
        {
            World.FreshWithData();

            var level = G.DataService.GetDataForLevel(1);
            Assert.Equal(0, level.StartLevel);
            Assert.True(level.EndLevel >= 0);

            var ball = G.ProfileService.CurrentBallData();
            Assert.Equal("ball_lite_basic_1", ball.Id);
            Assert.Same(ball, G.DataService.FindBallDataById("ball_lite_basic_1"));
        }
    }
}
