using System.Collections.Generic;
using UI.Logic;
using Xunit;

namespace Game.Tests
{
    public class UiLogicTests
    {
        [Fact]
        public void ToggleNotifiesOnlyARealChangeAndPushesItsValueOnceToALateView()
        {
            var toggle = new XToggle();
            var seen = new List<bool>();
            int changes = 0;
            toggle.OnChange += t => changes++;
            toggle.IsOn = false;
            Assert.Equal(0, changes);

            toggle.IsOn = true;
            toggle.IsOn = true;
            Assert.Equal(1, changes);

            toggle.ValueSetter = seen.Add;
            toggle.PresenterReady();
            toggle.PresenterReady();
            Assert.Equal(new[] { true }, seen);
        }
    }
}
