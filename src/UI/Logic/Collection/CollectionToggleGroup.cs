/*
 * Groups four toggle buttons for the common, rare, epic and legend ball types and re-raises any of
 * their toggles through one OnToggle event. A listener therefore subscribes once instead of four
 * times.
 */
using Data.Collection;

namespace UI.Logic.Collection {
    public class CollectionToggleGroup {
        public readonly CollectionToggleButton CommonToggleBtn = new CollectionToggleButton();
        public readonly CollectionToggleButton RareToggleBtn = new CollectionToggleButton();
        public readonly CollectionToggleButton EpicToggleBtn = new CollectionToggleButton();
        public readonly CollectionToggleButton LegendToggleBtn = new CollectionToggleButton();

        public CollectionToggleGroup() {
            // Each handler reads OnToggle at click time, so subscribers added after construction
            // still receive the event.
            CommonToggleBtn.OnToggle += (bool isOn, BallType type) => {
                if (OnToggle != null)
                    OnToggle(isOn, type);
            };

            RareToggleBtn.OnToggle += (bool isOn, BallType type) => {
                if (OnToggle != null)
                    OnToggle(isOn, type);
            };

            EpicToggleBtn.OnToggle += (bool isOn, BallType type) => {
                if (OnToggle != null)
                    OnToggle(isOn, type);
            };

            LegendToggleBtn.OnToggle += (bool isOn, BallType type) => {
                if (OnToggle != null)
                    OnToggle(isOn, type);
            };
        }

        public event OnItemToggle OnToggle;

        public delegate void OnItemToggle(bool isOn, BallType type);
    }
}
