/*
 * Passes a toggle click, with its on state and ball type, on to OnToggle subscribers. When none
 * are attached, nothing happens.
 */
using Data.Collection;

namespace UI.Logic.Collection {
    public class CollectionToggleButton {
        public CollectionToggleButton() {

        }

        public event ToggleClickHandler OnToggle;

        public void ToggleClick(bool isOn, BallType type) {
            checkAndNotifyClick(isOn, type);
        }

        private void checkAndNotifyClick(bool isOn, BallType type) {
            if (OnToggle != null) {
                OnToggle(isOn, type);
            }
        }

        public delegate void ToggleClickHandler(bool isOn, BallType type);
    }
}
